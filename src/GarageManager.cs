/*
 * Drives a garage scene. Start requests the garage model, collects the cameras inside it and takes
 * a camera controller from them. LoadCar requests a car from the car factory; when the car
 * arrives, the callback replays any part changes made during loading, swaps reflective shaders and
 * builds an upside-down mirror copy lit by a flipped clone of a garage light. Each Change method
 * applies its setup to both the normal and the mirror car, or stores it in a pending request while
 * no car exists. UnloadCar destroys the cars and the mirror light and cancels outstanding
 * requests; it runs before every load and on destroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class GarageManager : MonoBehaviour {
	public delegate void ErrorHandler(AsyncRequestError err);
	/// <summary>
	/// Raised with the error of a failed car, wheel, garage or asset-bundle version-check request.
	/// </summary>
	public event ErrorHandler onError;
	public const float floorOffset = 0.01f;
	/// <summary>
	/// Every transform of the mirror car is moved to this layer, and the mirror spotlight's culling
	/// mask is 1 &lt;&lt; 15, so that light reaches only the mirror car.
	/// </summary>
	public const int MirrorCarLayer = 15;

	/// <summary>
	/// Snapshot of the parameters passed to LoadCar. Change calls made while normalCar is null
	/// write into it, and the load callback replays each field that then differs from the original
	/// parameter.
	/// </summary>
	protected class CarLoadingChangeRequest
	{
		public CarLoadingChangeRequest(CarParameter carParam)
		{
			this.carType = carParam.carType;
			this.colorIndex = carParam.colorIndex;
			this.aeroIndex = carParam.aeroIndex;
			this.wingIndex = carParam.wingIndex;
			this.wheelIndex = carParam.wheelIndex;
			this.removeSticker = carParam.removeSticker;
		}
		public int carType;
		public int colorIndex;
		public int aeroIndex;
		public int wingIndex;
		public int wheelIndex;
		public bool removeSticker;
	}

	/// <summary>
	/// Minutes until the next version check: 60 after a success or at startup, 5 after a failure.
	/// </summary>
	private const int ASSET_BUNDLE_VERSION_CHECK_INTEVAL_MIN = 60;
	private const int ASSET_BUNDLE_VERSION_CHECK_FAIL_INTEVAL_MIN = 5;
	private const string glass_pat = "^(Glass|Glass1|Glass_Colored)$";

	private GameObject mirrorCar;
	private GameObject mirrorSpotlight_root;
	/// <summary>
	/// UTC time after which Update starts a version check.
	/// </summary>
	private DateTime nextAssetBundleVersionCheckDate;
	/// <summary>
	/// Set while a check is in flight so Update does not start a second one.
	/// </summary>
	private bool isAssetBundleVersionChecking;
	public CarWheels carWheels;
	public CarWheels mirrorWheels;

	private Camera awakeMainCamera;

	public bool enableMirrorFloor = true;

	private bool _enableDraw = false;
	/// <summary>
	/// Setting it shows or hides the normal car and every garage camera object, passes the flag to
	/// the camera controller, and turns the Awake main camera on only while drawing is off. Both
	/// loaders reassign the stored value to apply it to objects created after it was set.
	/// </summary>
	public bool enableDraw {
		get {
			return _enableDraw;
		}
		set {
			_enableDraw = value;
			if(normalCar != null) {
				normalCar.SetActive(_enableDraw);
			}
			if(garage != null) {
				if(cameraController != null) {
					cameraController.enableDraw = _enableDraw;
				}
				if(awakeMainCamera != null) {
					awakeMainCamera.gameObject.SetActive(!_enableDraw);
				}
			}
			if(grageCameraArray != null) {
				foreach(GameObject o in grageCameraArray) {
					o.SetActive(_enableDraw);
				}
			}
		}
	}

	public GameObject garage;
	
	private GarageCameraController cameraController;
	
	private GameObject normalCar;
	/// <summary>
	/// Every GameObject in the garage hierarchy that has a Camera, filled in Start.
	/// </summary>
	private GameObject[] grageCameraArray;
	
	public GameObject getNormalCar()
	{
		return normalCar;
	}
	public GameObject getMirrorCar()
	{
		return mirrorCar;
	}

	private CarHeadLight carHeadLight;

	/// <summary>
	/// Reports Default, and ignores assignments, until Start has found a camera controller.
	/// </summary>
	public GarageCameraController.CameraMode cameraMode {
		get {
			if(cameraController != null) {
				return cameraController.cameraMode;
			}
			return GarageCameraController.CameraMode.Default;
		}
		set {
			if(cameraController != null) {
				cameraController.cameraMode = value;
			}
		}
	}

	private CarParameter currentCarParameter;
		
	/// <summary>
	/// Held so that UnloadCar can cancel the request if it is still outstanding.
	/// </summary>
	private CarFactoryService.RequestContext currentCarRequest;
	private WheelFactoryService.RequestContext currentWheelRequest;
	
	private CarLoadingChangeRequest carLoadingChangeRequest;
	
	/// <summary>
	/// Any previous car is unloaded first. Changes requested while loading land in
	/// carLoadingChangeRequest and are replayed in the callback. Example: LoadCar with colorIndex
	/// 1, then ChangeColor(3) before the car arrives; the callback sees 1 != 3 and calls
	/// ChangeColor(Math.Min(3, maxColorNum)).
	/// </summary>
	public void LoadCar(CarParameter carParameter)
	{

		this.UnloadCar();
		this.carLoadingChangeRequest = new CarLoadingChangeRequest(carParameter);
		this.currentCarParameter = carParameter;
		this.currentCarRequest = new CarFactoryService.RequestContext();
		this.currentCarRequest.carParameter = this.currentCarParameter;
		this.currentCarRequest.effectType = CarFactoryService.EffectType.Garage;

		GARRIREXRacing.service.carFactory.Request(
			this.currentCarRequest,
			delegate(CarFactoryService.ResultContext result, AsyncRequestError err) {
				// Success falls through to the setup below; on failure the callback returns before
				// touching normalCar.
				if(err == AsyncRequestError.Success) {
				}
				else {
					this.nextAssetBundleVersionCheckDate = DateTime.UtcNow; // トップに戻ったときにバージョンチェックされるようにする
					this.onError(err);
					return;
				}
				// normalCar must be set before the replays, because every Change method only
				// stores its value while normalCar is null.
				this.normalCar = result.car;
				this.carWheels = this.normalCar.GetComponent<CarWheels>();
				GARRIREXRacing.service.carFactory.SetupMan(this.normalCar, false);
				if(carParameter.wheelIndex != this.carLoadingChangeRequest.wheelIndex) {
					this.ChangeWheel(this.carLoadingChangeRequest.wheelIndex);
				}
				if(carParameter.aeroIndex != this.carLoadingChangeRequest.aeroIndex) {
					// Math.Min caps the index at maxAeroNum, and ChangeAero then maps a value
					// equal to the maximum to 0. Example: maxAeroNum 3, pending 5 gives 3, which
					// ChangeAero turns into 0.
					int newAeroIndex = Math.Min(this.carLoadingChangeRequest.aeroIndex, carParameter.maxAeroNum);
					this.ChangeAero(newAeroIndex);
				}
				if(carParameter.wingIndex != this.carLoadingChangeRequest.wingIndex) {
					int newWingIndex = Math.Min(this.carLoadingChangeRequest.wingIndex, carParameter.maxWingNum);
					this.ChangeWing(newWingIndex);
				}
				if(carParameter.colorIndex != this.carLoadingChangeRequest.colorIndex) {
					int newColorIndex = Math.Min(this.carLoadingChangeRequest.colorIndex, carParameter.maxColorNum);
					this.ChangeColor(newColorIndex);
				}
				if(carParameter.removeSticker != this.carLoadingChangeRequest.removeSticker) {
					this.ChangeSticker(this.carLoadingChangeRequest.removeSticker);
				}
				// Runs last because ChangeCarType resets wheel, aero, wing and color to 0,
				// overriding the replays above.
				if(carParameter.carType != this.carLoadingChangeRequest.carType) {
					this.ChangeCarType(this.carLoadingChangeRequest.carType);
				}
				// Cleared so that later Change calls are no longer recorded as pending.
				this.carLoadingChangeRequest = null;
				// Applies the stored visibility to the car that has just been created.
				this.enableDraw = this._enableDraw;
				Resources.UnloadUnusedAssets();
				// z-fight対策　車体地面に微妙に埋める
				Vector3 pos = this.normalCar.transform.localPosition;
				pos.y += floorOffset;
				this.normalCar.transform.localPosition = pos;

				// Done before mirrorFloor clones the car, so the mirror copy carries the swapped
				// shaders.
				this.changeRefShaders();
				this.mirrorFloor();
				// mirrorCar is null here when enableMirrorFloor is false.
				CarFactoryService.setRenderQueues(this.normalCar, this.mirrorCar);
				if (this.garage != null) {
					// The garage part named "yuka" gets the floor render queue.
					RenderQueues.setRenderQueue(UtilValsarel.FindPartByName(this.garage, "yuka", false, false, false),RenderQueues.RQ_FLOOR);
				}
				this.carHeadLight = this.normalCar.GetComponent<CarHeadLight>();
			}
		);
	}
	
	/// <summary>
	/// Each step checks its field first, so calling this with nothing loaded only clears the
	/// pending request. currentCarParameter is cleared only when a car request exists.
	/// </summary>
	public void UnloadCar()
	{
		if(this.mirrorSpotlight_root != null) {
			UnityEngine.Object.Destroy(this.mirrorSpotlight_root);
			this.mirrorSpotlight_root = null;
		}
		if(this.mirrorCar != null) {
			UnityEngine.Object.Destroy(this.mirrorCar);
			this.mirrorCar = null;
			this.mirrorWheels = null;
		}
		if(this.normalCar != null) {
			UnityEngine.Object.Destroy(this.normalCar);
			this.normalCar = null;
			this.carWheels = null;
			this.carHeadLight = null;
		}
		if(this.currentWheelRequest != null) {
			GARRIREXRacing.service.wheelFactory.Cancel(this.currentWheelRequest);
			this.currentWheelRequest = null;
		}
		if(this.currentCarRequest != null) {
			if(GARRIREXRacing.service.carFactory != null) {
				GARRIREXRacing.service.carFactory.Cancel(this.currentCarRequest);
			}
			this.currentCarRequest = null;
			this.currentCarParameter = null;
		}
		this.carLoadingChangeRequest = null;
	}
	
	/// <summary>
	/// With no car, the id is stored in the pending request, or dropped if there is none. Any
	/// in-flight wheel request is cancelled first so that only the latest one stays outstanding. An
	/// id of 0 or below passes a null wheel to SetupWheel on both cars.
	/// </summary>
	public void ChangeWheel(int wheelId)
	{
		if(this.normalCar == null) {
			if(this.carLoadingChangeRequest != null) {
				this.carLoadingChangeRequest.wheelIndex = wheelId;
			}
			else {
			}
			return;
		}
		
		if(this.currentWheelRequest != null) {
			GARRIREXRacing.service.wheelFactory.Cancel(this.currentWheelRequest);
			this.currentWheelRequest = null;
		}
		if(wheelId <= 0) {
			GARRIREXRacing.service.carFactory.SetupWheel(this.normalCar, null, null);
			if(this.mirrorCar != null) {
				GARRIREXRacing.service.carFactory.SetupWheel(this.mirrorCar, null, null);
			}
			return;
		}
		
		this.currentWheelRequest = new WheelFactoryService.RequestContext();
		this.currentWheelRequest.wheelId = wheelId;
		GARRIREXRacing.service.wheelFactory.Request(
			this.currentWheelRequest,
			delegate(WheelFactoryService.ResultContext result, AsyncRequestError err) {
				// Cleared before the error check, so a failed request also counts as finished.
				this.currentWheelRequest = null;
				if(err == AsyncRequestError.Success) {
					GARRIREXRacing.service.carFactory.SetupWheel(this.normalCar, result.wheel, null);
					if(this.mirrorCar != null) {
						GARRIREXRacing.service.carFactory.SetupWheel(this.mirrorCar, result.wheel, null);
					}
					// The fetched wheel object is destroyed once both cars have been set up with
					// it.
					UnityEngine.Object.Destroy(result.wheel);
				}
				else {
					this.onError(err);
				}
			}
		);
	}
	
	/// <summary>
	/// Indexes at or above maxWingNum become 0; for example, maxWingNum 2 and index 2 gives 0.
	/// Negative indexes pass through unchanged. Nothing happens if currentCarParameter is null.
	/// </summary>
	public void ChangeWing(int wingIndex)
	{
		if(this.normalCar == null) {
			if(this.carLoadingChangeRequest != null) {
				this.carLoadingChangeRequest.wingIndex = wingIndex;
			}
			else {
			}
			return;
		}
		
		if(this.currentCarParameter != null) {
			wingIndex = (wingIndex < this.currentCarParameter.maxWingNum ? wingIndex : 0);
			GARRIREXRacing.service.carFactory.SetupWing(this.normalCar, wingIndex, this.currentCarParameter.carType);
			if(this.mirrorCar != null) {
				GARRIREXRacing.service.carFactory.SetupWing(this.mirrorCar, wingIndex, this.currentCarParameter.carType);
			}
		}
	}
	
	/// <summary>
	/// Same rule as ChangeWing, with maxAeroNum as the limit.
	/// </summary>
	public void ChangeAero(int aeroIndex)
	{
		if(this.normalCar == null) {
			if(this.carLoadingChangeRequest != null) {
				this.carLoadingChangeRequest.aeroIndex = aeroIndex;
			}
			else {
			}
			return;
		}
		
		if(this.currentCarParameter != null) {
			aeroIndex = (aeroIndex < this.currentCarParameter.maxAeroNum ? aeroIndex : 0);
			GARRIREXRacing.service.carFactory.SetupAero(this.normalCar, aeroIndex, this.currentCarParameter.carType);
			if(this.mirrorCar != null) {
				GARRIREXRacing.service.carFactory.SetupAero(this.mirrorCar, aeroIndex, this.currentCarParameter.carType);
			}
		}
	}
	
	/// <summary>
	/// Same rule as ChangeWing, with maxColorNum as the limit; SetupColor takes no car type.
	/// </summary>
	public void ChangeColor(int colorIndex)
	{
		if(this.normalCar == null) {
			if(this.carLoadingChangeRequest != null) {
				this.carLoadingChangeRequest.colorIndex = colorIndex;
			}
			else {
			}
			return;
		}
		
		if(this.currentCarParameter != null) {
			colorIndex = (colorIndex < this.currentCarParameter.maxColorNum ? colorIndex : 0);
			GARRIREXRacing.service.carFactory.SetupColor(this.normalCar, colorIndex);
			if(this.mirrorCar != null) {
				GARRIREXRacing.service.carFactory.SetupColor(this.mirrorCar, colorIndex);
			}
		}
	}
	
	/// <summary>
	/// SetupSticker receives the opposite flag, so remove = true passes false.
	/// </summary>
	public void ChangeSticker(bool remove)
	{
		if(this.normalCar == null) {
			if(this.carLoadingChangeRequest != null) {
				this.carLoadingChangeRequest.removeSticker = remove;
			}
			else {
			}
			return;
		}
		
		if(this.currentCarParameter != null) {
			GARRIREXRacing.service.carFactory.SetupSticker(this.normalCar, !remove);
			if(this.mirrorCar != null) {
				GARRIREXRacing.service.carFactory.SetupSticker(this.mirrorCar, !remove);
			}
		}
	}

	/// <summary>
	/// Writes the new values into currentCarParameter and compares currentDressupInfo.modelId
	/// before and after. If the model changed, it fully reloads through LoadCar; otherwise it
	/// reapplies parts in place. It returns at once when no parameter is loaded.
	/// </summary>
	public void ChangeDressupInfo(int dressUpCarId, int colorIndex, int wingAeroIndex, bool removeSticker)
	{
		int carType = 0;
		if(this.currentCarParameter != null) {
			// モデル変更の有無で読み込み方針を変える
			int lastModelId = this.currentCarParameter.currentDressupInfo.modelId;
			currentCarParameter.dressUpCarId = dressUpCarId;
			currentCarParameter.removeSticker = removeSticker;
			currentCarParameter.colorIndex = colorIndex;
			// 装備数の削減上、wingAero共通化。-1で +/- が両方無しの指定
			if( 0 <= wingAeroIndex ) {
				// One index drives both wing and aero. Example: wingAeroIndex 2 with maxWingNum 0
				// and maxAeroNum 3 gives wing 0 and aero 2.
				currentCarParameter.wingIndex    = currentCarParameter.maxWingNum > 0 ? wingAeroIndex : 0;
				currentCarParameter.aeroIndex    = currentCarParameter.maxAeroNum > 0 ? wingAeroIndex : 0;
			} else {
				currentCarParameter.wingIndex    = 0;
				currentCarParameter.aeroIndex    = 0;
			}
			if(lastModelId != currentCarParameter.currentDressupInfo.modelId) {
				this.LoadCar(currentCarParameter); //若干無駄だけど、そんなことやってたらリフレッシュコストがおかしくなるので
				return;
			}
			else {
				carType = currentCarParameter.currentDressupInfo.carType;
			}
		}
		else {
			return;
		}

		// Still loading: the pending request gets the new values so that the load callback replays
		// them.
		if(this.normalCar == null) {
			if(this.carLoadingChangeRequest != null) {
				this.carLoadingChangeRequest.carType = carType;
				this.carLoadingChangeRequest.colorIndex   = colorIndex;
				this.carLoadingChangeRequest.aeroIndex    = currentCarParameter.aeroIndex;
				this.carLoadingChangeRequest.wingIndex    = currentCarParameter.wingIndex;
				this.carLoadingChangeRequest.removeSticker = removeSticker;
			}
			else {
			}
		}
		else if(currentCarParameter != null) {
			// モデルが同じ場合はペイント変更に伴うあれこれだけ実行する
			GARRIREXRacing.service.carFactory.SetupAero(this.normalCar, currentCarParameter.aeroIndex, carType);
			GARRIREXRacing.service.carFactory.SetupWing(this.normalCar, currentCarParameter.wingIndex, carType);
			GARRIREXRacing.service.carFactory.SetupColor(this.normalCar, currentCarParameter.colorIndex);
			GARRIREXRacing.service.carFactory.SetupTexBlend(this.normalCar, carType, currentCarParameter.aeroIndex, currentCarParameter.colorIndex);
			GARRIREXRacing.service.carFactory.SetupSticker(this.normalCar, !currentCarParameter.removeSticker);
			if(this.mirrorCar != null) {
				GARRIREXRacing.service.carFactory.SetupAero(this.mirrorCar, currentCarParameter.aeroIndex, carType);
				GARRIREXRacing.service.carFactory.SetupWing(this.mirrorCar, currentCarParameter.wingIndex, carType);
				GARRIREXRacing.service.carFactory.SetupColor(this.mirrorCar, currentCarParameter.colorIndex);
				GARRIREXRacing.service.carFactory.SetupTexBlend(this.mirrorCar, carType, currentCarParameter.aeroIndex, currentCarParameter.colorIndex);
				GARRIREXRacing.service.carFactory.SetupSticker(this.mirrorCar, !currentCarParameter.removeSticker);
			}
		}
	}
	
	/// <summary>
	/// Resets the wheel (ChangeWheel(0) removes it), aero, wing, color and texture blend to index 0
	/// for the new type. The sticker is left as it is.
	/// </summary>
	private void ChangeCarType(int carType)
	{
		if(this.normalCar == null) {
			if(this.carLoadingChangeRequest != null) {
				this.carLoadingChangeRequest.carType = carType;
			}
			else {
			}
			return;
		}

		if(this.currentCarParameter != null) {
			this.ChangeWheel(0);
			GARRIREXRacing.service.carFactory.SetupAero(this.normalCar, 0, carType);
			GARRIREXRacing.service.carFactory.SetupWing(this.normalCar, 0, carType);
			GARRIREXRacing.service.carFactory.SetupColor(this.normalCar, 0);
			GARRIREXRacing.service.carFactory.SetupTexBlend(this.normalCar, carType, 0, 0);
			if(this.mirrorCar != null) {
				GARRIREXRacing.service.carFactory.SetupAero(this.mirrorCar, 0, carType);
				GARRIREXRacing.service.carFactory.SetupWing(this.mirrorCar, 0, carType);
				GARRIREXRacing.service.carFactory.SetupColor(this.mirrorCar, 0);
				GARRIREXRacing.service.carFactory.SetupTexBlend(this.mirrorCar, carType, 0, 0);
			}
		}
	}

	// ガレージ奥にキラキラ床を設置
	private void mirrorFloor() {
		// When mirror floors are off, mirrorCar stays null, and every mirror branch elsewhere is
		// skipped.
		if(this.enableMirrorFloor == false) {
			return;
		}
		// 鏡面からのライトを作る
		GameObject foundLight = null;
		// Takes the first GameObject with a Light found in the garage hierarchy, including the
		// garage root itself.
		Transform[] transforms = (this.garage != null) ? this.garage.GetComponentsInChildren<Transform>() : new Transform[0];
		foreach(Transform transform in transforms) {
			GameObject targetGameObject;
			if( (targetGameObject = transform.gameObject) != null) {
				Light light =  targetGameObject.GetComponent<Light>();
				if(light != null) {
					foundLight = targetGameObject;
					break;
				}
			}
		}
		if (foundLight != null) {
			// The new root sits under the light's parent at the light's local position, then its y
			// is negated to mirror it below the floor; for example, a light at local y 3 ends up
			// at y -3. The cloned light is turned 180° on x and the root 180° on y.
			mirrorSpotlight_root = new GameObject();
			mirrorSpotlight_root.name = "mirrorSpotlight_root";
			mirrorSpotlight_root.transform.parent = foundLight.transform.parent;
			UtilValsarel.resetTransform(mirrorSpotlight_root);
			mirrorSpotlight_root.transform.localPosition = foundLight.transform.localPosition;
			GameObject mirrorSpotlight = (Instantiate(foundLight) as GameObject);
			mirrorSpotlight.name = "mirrorSpotlight";
			mirrorSpotlight.light.cullingMask = 1 << MirrorCarLayer;
			mirrorSpotlight.transform.parent = mirrorSpotlight_root.transform;
			Transform rootTransform = mirrorSpotlight_root.transform;
			Vector3 localPos = rootTransform.localPosition; // コピー！
			localPos.y = -localPos.y;
			rootTransform.localPosition = localPos;
			mirrorSpotlight.transform.Rotate(180.0f, 0.0f, 0.0f);
			rootTransform.Rotate(0.0f, 180.0f, 0.0f);
		}

		// Cloned after the normal car has been fully set up, so the mirror starts with the same
		// parts and shaders.
		this.mirrorCar = (Instantiate(this.normalCar) as GameObject);
		this.mirrorCar.name = "mirrorCar";
		mirrorWheels = mirrorCar.GetComponent<CarWheels>();

		// Gives the clone negative y scale and position; a normal car at y 0.01 puts the mirror at
		// y -0.01.
		YFlipCar(this.mirrorCar,true);

		// Passing true includes inactive children, so they also move to the mirror layer.
		// Headlight effects are switched off on the copy.
		Transform[] carTransforms = this.mirrorCar.GetComponentsInChildren<Transform>(true);
		foreach(Transform transform in carTransforms)
		{
			GameObject gameObject;
			if( (gameObject = transform.gameObject) != null)
			{
				gameObject.layer = MirrorCarLayer;
				if(gameObject.tag == "CarEffect_HeadLight")
				{
					gameObject.SetActive(false);
				}
			}
		}
		GameObject offsetShadowGameObject = UtilValsarel.FindPartByName(this.mirrorCar, "OffsetShadow", false, false, false);
		if (offsetShadowGameObject != null) {
			offsetShadowGameObject.SetActive(false);
		}
		CarColor carColor;
		if( (carColor = this.mirrorCar.GetComponent<CarColor>()) != null) {
			// The mirror car's CarColor is pointed at the normal car.
			carColor.normalCar = this.normalCar;
		}
	}
	
	/// <summary>
	/// Only parts whose shared shader is Custom/RefRollingCubemap are changed. Reading
	/// renderer.material gives each renderer its own material instance, so the swap leaves the
	/// shared material untouched. _ReflectColor is set to a grey of 0.3125 where the shader has it.
	/// </summary>
	private void changeRefShaders() {
		Shader reflectiveDiffuseVertexColorShader = Shader.Find("Custom/ReflectiveDiffuseVertexColor");
		float reflectColor = 0.3125f;
		GameObject[] refParts = UtilValsarel.GetFineParts(this.normalCar, true);
		foreach (GameObject go in refParts) {
			if(go.renderer.sharedMaterial.shader.name == "Custom/RefRollingCubemap") {
				Material material = go.renderer.material;
				material.shader = reflectiveDiffuseVertexColorShader;
				if(material.HasProperty("_ReflectColor")) {
					material.SetColor("_ReflectColor", new Color(reflectColor, reflectColor, reflectColor));
				}
			}
		}
	}
	/// <summary>
	/// Works on absolute values, so repeated calls give the same result. Passing false makes the
	/// scale and the position y positive, even for a position that started out negative.
	/// </summary>
	public static void YFlipCar(GameObject mirrorCar, bool yflip) {
		Vector3 scale = mirrorCar.transform.localScale;
		float yfabs = Mathf.Abs(scale.y);
		scale.y = (yflip) ? -yfabs : yfabs;
		mirrorCar.transform.localScale = scale;
		Vector3 mpos = mirrorCar.transform.localPosition;
		float ypabs = Mathf.Abs(mpos.y);
		mpos.y = (yflip) ? -ypabs : ypabs;
		mirrorCar.transform.localPosition = mpos;
	}

	private void Awake()
	{
		// Captured before the garage loads so that enableDraw can switch it off while the garage
		// cameras draw.
		this.awakeMainCamera = Camera.main;
	}
	/// <summary>
	/// If several garage cameras carry a controller, the last one found is kept.
	/// </summary>
	private void Start()
	{
		GARRIREXRacing.service.garageFactory.Request(
			new GarageFactoryService.RequestContext(),
			delegate(GarageFactoryService.ResultContext result, AsyncRequestError err) {
				if(err != AsyncRequestError.Success) {
					this.onError(err);
				}
				else {
					this.garage = result.garage;
					this.grageCameraArray = this.FindGarageCameras(this.garage);
					foreach(GameObject go in this.grageCameraArray) {
						GarageCameraController controller = go.GetComponent<GarageCameraController>();
						if(controller != null) {
							this.cameraController = controller;
						}
					}
					this.enableDraw = this._enableDraw;
				}
			}
		);

		this.nextAssetBundleVersionCheckDate = DateTime.UtcNow.AddMinutes(ASSET_BUNDLE_VERSION_CHECK_INTEVAL_MIN);
	}
	
	private void Update()
	{
		// A check starts only when it is due and none is running. A failed car load sets the due
		// time to now, so the check runs on the next frame.
		if(this.nextAssetBundleVersionCheckDate < DateTime.UtcNow && !this.isAssetBundleVersionChecking) {
			this.isAssetBundleVersionChecking = true;
			GARRIREXRacing.service.assetBundleVersionCheck.Request(
				new object(),
				delegate(object o, AsyncRequestError err) {
					this.isAssetBundleVersionChecking = false;
					if(err == AsyncRequestError.Success) {
						this.nextAssetBundleVersionCheckDate = DateTime.UtcNow.AddMinutes(ASSET_BUNDLE_VERSION_CHECK_INTEVAL_MIN);
					}
					else {
						this.nextAssetBundleVersionCheckDate = DateTime.UtcNow.AddMinutes(ASSET_BUNDLE_VERSION_CHECK_FAIL_INTEVAL_MIN);
						this.onError(err);
					}
				}
			);
		}
		// ミラーカーを出現させるタイミング問題への暫定対応
		if(this.normalCar != null && this.mirrorCar != null && this.normalCar.activeSelf != this.mirrorCar.activeSelf) {
			this.mirrorCar.SetActive(this.normalCar.activeSelf);
		}
	}
	
	private void OnDestroy()
	{
		this.UnloadCar();
	}
	
	/// <summary>
	/// Depth-first: a parent comes before its children, and each level returns its own array, which
	/// the caller merges.
	/// </summary>
	private GameObject[] FindGarageCameras(GameObject parent)
	{
		List<GameObject> list = new List<GameObject>();
		if (parent != null) {
			Camera camera = parent.GetComponent<Camera>();
			if(camera != null) {
				list.Add(parent);
			}
			for(int i = 0; i < parent.transform.childCount; ++i) {
				GameObject go = parent.transform.GetChild(i).gameObject;
				list.AddRange(this.FindGarageCameras(go));
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// Has no effect until a loaded car provides a CarHeadLight.
	/// </summary>
	public void SetLensflareEnable(bool enable) {
		if(this.carHeadLight != null) {
			this.carHeadLight.SetLensflareEnable(enable);
		}
	}
}
