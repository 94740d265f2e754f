/*
 * Builds a dressed race car from its model's asset bundle and returns it through a callback.
 * Request validates the parameter, fills a load request from the version table via MakeLoadRequest
 * and records the job in requestList. When the bundle arrives it instantiates the main asset,
 * shows the chosen dress-up variants and copies the performance into CarScript. If a custom wheel
 * id is set, it then loads and fits that wheel before Finish runs. requestList is the shared
 * state: Cancel drops a job so its pending load callback returns early, and Finish drops the job
 * and destroys a half-built car on failure.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// 車ファクトリサービス。
/// Builds a car from the bundle of its current dress-up model ("Car{modelId}.unity3d", main asset
/// the car) and dresses it from the CarParameter. Dress-up parts are children picked by name:
/// "Man..." (driver), "Wing_{carType}_{index}", "Aero_{carType}_{index}", "Color{index}",
/// "Sticker...", and the wheel slots "Wheel_FL/FR/RL/RR".
/// </summary>
[RequireComponent(typeof(AssetBundleLoadService))]
public class CarFactoryService : MonoBehaviour, IAsyncRequest<CarFactoryService.RequestContext, CarFactoryService.ResultContext>
{
	/// レースは既定値
	public enum EffectType
	{
		/// <summary>
		/// Race is the first member, so a RequestContext whose effectType is never set gets Race.
		/// </summary>
		Race,
		Garage,
	}

	public class RequestContext
	{
		public CarParameter carParameter;
		public RaceParameter raceParameter;
		public EffectType effectType;
	}

	public class ResultContext
	{
		public GameObject car;
	}

	/// <summary>
	/// One job's state; its result object is the one passed to the callback, and its car field is
	/// what Cancel and Finish destroy.
	/// </summary>
	protected class WorkContext
	{
		public RequestContext request;
		public AssetBundleLoadService.RequestContext assetBundleRequest;
		public WheelFactoryService.RequestContext wheelRequest;
		public ResultContext result = new ResultContext();
	}

	/// ナンバー、デカール
	public static readonly Regex NumberPlateRegex = new Regex("^NumberPlate");
	/// アルファベット、数字シート
	public static readonly Regex AlphaitaRegex = new Regex("^Alphaita");
	/// 追加パーツ
	public static readonly Regex AdditaRegex = new Regex("^Addita");

	/// <summary>
	/// Anchored at both ends, so only these three exact names count as glass, and a name like
	/// Glass2 does not.
	/// </summary>
	private static readonly Regex GlassRegex = new Regex("^(Glass|Glass1|Glass_Colored)$");
	private static readonly Regex ManRegex = new Regex("^Man");
	private static readonly Regex WingRegex = new Regex(@"^Wing_(?<type>\d+)_(?<index>\d+)$");
	private static readonly Regex AeroRegex = new Regex(@"^Aero_(?<type>\d+)_(?<index>\d+)$");
	/// <summary>
	/// Colour names have no type group, which is why SetupColor passes -1 so that SetupVariant
	/// skips the type test.
	/// </summary>
	private static readonly Regex ColorRegex = new Regex(@"^Color(?<index>\d+)$");
	private static readonly Regex StickerRegex = new Regex("^Sticker");
	/// <summary>
	/// Only these four exact names are slots; each slot's existing children are the stock wheel
	/// that SetupWheel hides or shows.
	/// </summary>
	private static readonly Regex WheelSlotRegex = new Regex("^Wheel_(FL|FR|RL|RR)$");
	private const string shadowName = "OffsetShadow";
	private const string customWheelName = "CustomWheel";

	/// <summary>
	/// Holds a job from just before its bundle load until Finish or Cancel; the load callback
	/// checks it with Contains to tell whether the job was cancelled.
	/// </summary>
	private List<WorkContext> requestList = new List<WorkContext>();

	public void Request(RequestContext req, AsyncCallback<ResultContext> callback)
	{
		// Both early failures here call back synchronously, before Request returns, and nothing is
		// added to requestList.
		if (req == null || req.carParameter == null) {
			if (callback != null) {
				callback(new ResultContext(), AsyncRequestError.CarFactoryRequestNull);
			}
			return;
		}

		var work = new WorkContext();
		work.request = req;
		work.assetBundleRequest = new AssetBundleLoadService.RequestContext();
		// Only the current dress-up picks the bundle: modelId 12 loads Car12.unity3d. Its carType
		// is captured for the variant matching after the load.
		var info = req.carParameter.currentDressupInfo;
		var err = MakeLoadRequest(gameObject, MakeFileName(info.modelId), work.assetBundleRequest);
		if (err != AsyncRequestError.Success) {
			if (callback != null) {
				callback(work.result, err);
			}
			return;
		}

		// The job must be listed before the load call, because a load callback that runs
		// immediately checks Contains and would otherwise treat the job as cancelled.
		requestList.Add(work);
		GetComponent<AssetBundleLoadService>().Request(work.assetBundleRequest, (ret, loadErr) => {
			// キャンセル済み
			if (!requestList.Contains(work)) {
				return;
			}
			if (loadErr != AsyncRequestError.Success) {
				Finish(work, loadErr, callback);
				return;
			}
			var prefab = ret.assetBundle.mainAsset;
			work.result.car = (GameObject)Instantiate(prefab);
			// Instantiate adds "(Clone)" to the name, so the prefab's name is set back and the
			// car's name matches its asset.
			work.result.car.name = prefab.name;
			SetupDressup(work.result.car, req.carParameter, info.carType);
			// SetupPerformance returns at once when the prefab has no CarScript, so such a car
			// still completes.
			SetupPerformance(work.result.car, req.carParameter);
			RequestWheel(work, callback);
		});
	}

	/// <summary>
	/// Always true. A cancelled request never calls back, and a car already built for it is
	/// destroyed.
	/// </summary>
	public bool Cancel(RequestContext req)
	{
		// Matches the RequestContext by reference, so a different object with equal fields finds
		// nothing; an unknown or finished request falls through and still returns true.
		WorkContext workToCancel = requestList.Find(w => w.request == req);
		if (workToCancel != null) {
			GetComponent<AssetBundleLoadService>().Cancel(workToCancel.assetBundleRequest);
			if (workToCancel.wheelRequest != null) {
				GetComponent<WheelFactoryService>().Cancel(workToCancel.wheelRequest);
			}
			// A car exists only after the bundle has loaded, that is while the wheel is loading;
			// destroying it here keeps a cancelled job from leaving a car in the scene.
			if (workToCancel.result.car != null) {
				Destroy(workToCancel.result.car);
			}
			requestList.Remove(workToCancel);
		}
		return true;
	}

	// 装着ホイールは読み込んでから付ける
	private void RequestWheel(WorkContext work, AsyncCallback<ResultContext> callback)
	{
		int wheelId = work.request.carParameter.wheelIndex;
		// A wheelIndex of 0 or below means the stock wheel, so the job finishes with Success
		// without asking WheelFactoryService.
		if (wheelId <= 0) {
			Finish(work, AsyncRequestError.Success, callback);
			return;
		}
		work.wheelRequest = new WheelFactoryService.RequestContext();
		work.wheelRequest.wheelId = wheelId;
		GetComponent<WheelFactoryService>().Request(work.wheelRequest, (wheelResult, wheelErr) => {
			work.wheelRequest = null;
			if (wheelErr == AsyncRequestError.Success) {
				SetupWheel(work.result.car, wheelResult.wheel, null);
				// SetupWheel puts copies into the slots, so the loaded wheel is only a template
				// and is destroyed once it has been copied.
				Destroy(wheelResult.wheel);
			}
			// A wheel load error goes to Finish, which destroys the car already built, so the
			// caller never receives a car without its wheel.
			Finish(work, wheelErr, callback);
		});
	}

	private void Finish(WorkContext work, AsyncRequestError err, AsyncCallback<ResultContext> callback)
	{
		// The job is removed before the callback runs, so a Cancel made from inside the callback
		// finds nothing to destroy.
		requestList.Remove(work);
		// On any error the car is destroyed and nulled, so result.car is null in the callback
		// whenever err is not Success.
		if (err != AsyncRequestError.Success && work.result.car != null) {
			Destroy(work.result.car);
			work.result.car = null;
		}
		if (callback != null) {
			callback(work.result, err);
		}
	}

	private void SetupDressup(GameObject car, CarParameter param, int carType)
	{
		// Aero and wing are filtered by carType and index, colour by index only, and stickers are
		// shown when removeSticker is false.
		SetupAero(car, param.aeroIndex, carType);
		SetupWing(car, param.wingIndex, carType);
		SetupColor(car, param.colorIndex);
		SetupTexBlend(car, carType, param.aeroIndex, param.colorIndex);
		SetupSticker(car, !param.removeSticker);
	}

	/// <summary>
	/// The car's CarScript gets the levels and the performance of the CarParameter; a value of 0
	/// (a dummy part) keeps the prefab's.
	/// </summary>
	private static void SetupPerformance(GameObject car, CarParameter param)
	{
		var carScript = car.GetComponent<CarScript>();
		if (carScript == null) {
			return;
		}
		carScript.id = param.id;
		carScript.powerLevel = param.powerLevel;
		carScript.corneringLevel = param.corneringLevel;
		carScript.dashLevel = param.dashLevel;
		carScript.nitroLevel = param.nitroLevel;
		if (param.mass > 0f) carScript.mass = param.mass;
		if (param.dragCoefficient > 0f) carScript.dragCoefficient = param.dragCoefficient;
		if (param.engineResponse > 0f) carScript.engineResponse = param.engineResponse;
		if (param.rocketStartMinRpm > 0f) carScript.rocketStartMinRpm = param.rocketStartMinRpm;
		if (param.rocketStartMaxRpm > 0f) carScript.rocketStartMaxRpm = param.rocketStartMaxRpm;
		carScript.engine.performance.Setup(param.torqueTable, param.gear, param.gearNum, param.finalGear);
	}

	/// ドライバーの表示切替
	public void SetupMan(GameObject car, bool visible)
	{
		// Passing true includes inactive objects, so drivers hidden earlier can be shown again;
		// the car root's own name is tested too.
		foreach (Transform t in car.GetComponentsInChildren<Transform>(true)) {
			if (ManRegex.IsMatch(t.name)) {
				t.gameObject.SetActive(visible);
			}
		}
	}

	/// <summary>
	/// Puts a copy of wheel into every wheel slot in place of the stock wheel; a null wheel brings
	/// the stock wheel back. A material, when given, is set on the copies.
	/// </summary>
	public void SetupWheel(GameObject car, GameObject wheel, Material material)
	{
		foreach (Transform slot in car.GetComponentsInChildren<Transform>(true)) {
			if (!WheelSlotRegex.IsMatch(slot.name)) {
				continue;
			}
			// Children are copied to a list first, because DestroyImmediate inside a loop over
			// slot would change the child list while it is being walked.
			var children = new List<Transform>();
			foreach (Transform child in slot) {
				children.Add(child);
			}
			foreach (Transform child in children) {
				// A custom wheel from an earlier call is destroyed at once, so repeated calls
				// replace the copy instead of stacking copies, and stock children become visible
				// only for a null wheel.
				if (child.name == customWheelName) {
					DestroyImmediate(child.gameObject);
				}
				else {
					child.gameObject.SetActive(wheel == null);
				}
			}
			if (wheel == null) {
				continue;
			}
			// The copy is placed at the slot's origin with no rotation and unit scale, and every
			// descendant takes the slot's layer, so layer-based culling and lighting treat it like
			// the rest of the car.
			var copy = (GameObject)Instantiate(wheel);
			copy.name = customWheelName;
			copy.transform.parent = slot;
			copy.transform.localPosition = Vector3.zero;
			copy.transform.localRotation = Quaternion.identity;
			copy.transform.localScale = Vector3.one;
			copy.SetActive(true);
			foreach (Transform t in copy.GetComponentsInChildren<Transform>(true)) {
				t.gameObject.layer = slot.gameObject.layer;
			}
			if (material != null) {
				foreach (Renderer r in copy.GetComponentsInChildren<Renderer>(true)) {
					r.material = material;
				}
			}
		}
	}

	/// リヤウイング: 車種(carType)とindexが一致する物だけ表示
	public void SetupWing(GameObject car, int wingIndex, int carType)
	{
		SetupVariant(car, WingRegex, wingIndex, carType);
	}

	/// エアロ: 車種(carType)とindexが一致する物だけ表示
	public void SetupAero(GameObject car, int aeroIndex, int carType)
	{
		SetupVariant(car, AeroRegex, aeroIndex, carType);
	}

	/// カラー: "Color{index}"だけ表示
	public void SetupColor(GameObject car, int colorIndex)
	{
		SetupVariant(car, ColorRegex, colorIndex, -1);
	}

	/// <summary>
	/// Texture blending bakes paint and sticker into the body textures; it is rendering only, and
	/// the parts it uses are chosen by SetupAero and SetupColor.
	/// </summary>
	public void SetupTexBlend(GameObject car, int carType, int aeroIndex, int colorIndex)
	{
	}

	/// ステッカーの表示切替
	public void SetupSticker(GameObject car, bool visible)
	{
		foreach (Transform t in car.GetComponentsInChildren<Transform>(true)) {
			if (StickerRegex.IsMatch(t.name)) {
				t.gameObject.SetActive(visible);
			}
		}
	}

	// carTypeが負なら車種を見ない
	private static void SetupVariant(GameObject car, Regex regex, int index, int carType)
	{
		foreach (Transform t in car.GetComponentsInChildren<Transform>(true)) {
			Match m = regex.Match(t.name);
			if (!m.Success) {
				continue;
			}
			// A negative carType skips the type group. Every matching child is switched on or off,
			// so only exact matches stay visible and all are hidden if none match. Example: with
			// carType 3 and index 2, Wing_3_2 shows while Wing_4_2 and Wing_3_1 are hidden;
			// SetupColor with index 2 shows Color2 and hides Color1.
			bool typeMatch = carType < 0 || int.Parse(m.Groups["type"].Value) == carType;
			t.gameObject.SetActive(typeMatch && int.Parse(m.Groups["index"].Value) == index);
		}
	}

	/// <summary>
	/// Sets the render queues of the sheet, glass and shadow parts; the mirror car gets the reverse
	/// queues, drawn before the car's.
	/// </summary>
	public static void setRenderQueues(GameObject car, GameObject mirrorCar)
	{
		setRenderQueues(car, false);
		if (mirrorCar != null) {
			setRenderQueues(mirrorCar, true);
		}
	}

	private static void setRenderQueues(GameObject car, bool reverse)
	{
		foreach (Renderer r in car.GetComponentsInChildren<Renderer>(true)) {
			string name = r.gameObject.name;
			int rq;
			// The patterns are tried in this order, so a name matching several gets the first
			// queue; the shadow gets the same queue on the mirror car as on the car.
			if (NumberPlateRegex.IsMatch(name) || AlphaitaRegex.IsMatch(name)) {
				rq = reverse ? RenderQueues.RQ_REVERSEALPHAITA : RenderQueues.RQ_ALPHAITA;
			}
			else if (AdditaRegex.IsMatch(name)) {
				rq = reverse ? RenderQueues.RQ_REVERSEADDITA : RenderQueues.RQ_ADDITA;
			}
			else if (GlassRegex.IsMatch(name)) {
				rq = reverse ? RenderQueues.RQ_REVERSEGLASS : RenderQueues.RQ_GLASS;
			}
			else if (name == shadowName) {
				rq = RenderQueues.RQ_SHADOW;
			}
			else {
				continue;
			}
			// Reading Renderer.material gives the renderer its own material instance, so the queue
			// change affects this renderer only and not others sharing the asset.
			if (r.material != null) {
				r.material.renderQueue = rq;
			}
		}
	}

	/// アセットバンドルのファイル名
	public static string MakeFileName(int modelId)
	{
		return "Car" + modelId + ".unity3d";
	}

	/// <summary>
	/// Fills a load request for a bundle of the version table, as EffectFactoryService does; the
	/// debug path skips the version check.
	/// </summary>
	internal static AsyncRequestError MakeLoadRequest(GameObject services, string fileName, AssetBundleLoadService.RequestContext loadRequest)
	{
		var pathService = services.GetComponent<AssetBundlePathService>();
		var versionCheck = services.GetComponent<AssetBundleVersionCheckService>();
		if (pathService == null) {
			return AsyncRequestError.AssetBundlePathServiceNotFound;
		}
		// With the debug path the table is not consulted, so assetVersion and crc keep whatever
		// values the RequestContext already held.
		if (!pathService.isDebugPathUsed) {
			if (versionCheck == null) {
				return AsyncRequestError.AssetBundleVersionCheckServiceNotFound;
			}
			if (versionCheck.version == null) {
				return AsyncRequestError.AssetBundleVersionCheckFaild;
			}
			if (!versionCheck.version.table.ContainsKey(fileName)) {
				// The whole table is logged before failing, so the log shows which file names the
				// table does contain.
				versionCheck.version.PrintVersion();
				return AsyncRequestError.AssetBundleVersionCheckNotFound;
			}
			loadRequest.assetVersion = versionCheck.version.table[fileName].version;
			// A crc string that is not a valid uint leaves loadRequest.crc at 0, because TryParse
			// sets its out value to 0 on failure; the string "0" gives the same value.
			uint.TryParse(versionCheck.version.table[fileName].crc, out loadRequest.crc);
		}
		loadRequest.url = pathService.GetAssetBundleURL(fileName);
		return AsyncRequestError.Success;
	}
}
