/*
 * Test case that steps through asset-bundle path lookup, login, base-data fetch and garage car
 * loading. Each step is a method stored in stateUpdate and run from Update. It clears stateUpdate
 * before starting its async request, so it runs only once. The request's callback then installs
 * the next step or calls Fail. The garage component is added only after the path lookup succeeds.
 */
using UnityEngine;
using MiniJSON;

public class ValvanorGarageManagerTest : ValvanorTestCase {
	private	delegate	void	StateUpdate();
	private	StateUpdate	stateUpdate = null;

	private GarageManager garageManager = null;

	private int reverseCounter = 0;

	private void AssetBundlePathCallback(object o, AsyncRequestError err) {
		if (err != AsyncRequestError.NoError) {
			Fail();
		}
		else {
			// AssetBundlePath取得完了
			garageManager = gameObject.AddComponent<GarageManager>();
			stateUpdate = Login;
		}
	}

	private	void Start() {
		GARRIREXRacing.service.assetBundlePath.isDebugPathUsed = true;
		stateUpdate = AssetBundlePathBegin;
	}
	private	void AssetBundlePathBegin() {
		stateUpdate = null;
		GARRIREXRacing.service.assetBundlePath.Request(null, AssetBundlePathCallback);
	}

	private	void Login() {
		stateUpdate = null;

		JalvoDex.Protocol.Login.Request req = new JalvoDex.Protocol.Login.Request();
		req.user_id = ValvanorTestSuite.loginId;
		GARRIREXRacing.service.bsConnection.Login(req, (JalvoDex.Protocol.Login.Response loginResult, AsyncRequestError loginErr) => {
			if (loginErr != AsyncRequestError.NoError) {
				Fail();
			}
			else {
				stateUpdate = GetBase;
			}
		});
	}
	private	void GetBase() {
		stateUpdate = null;

		JalvoDex.Protocol.GetBase.Request req = new JalvoDex.Protocol.GetBase.Request();
		req.user_id = ValvanorTestSuite.loginId;
		// The success callback reads myCarParameter from this same playerData object.
		req.reference = GARRIREXRacing.instance.playerData;
		GARRIREXRacing.service.bsConnection.GetBase(req, (JalvoDex.Protocol.GetBase.Response r, AsyncRequestError e) => {
			if (e != AsyncRequestError.NoError) {
				Fail();
			}
			else {
				garageManager.enableDraw = true;
				garageManager.LoadCar(GARRIREXRacing.instance.playerData.myCarParameter);
				garageManager.LoadCar(GARRIREXRacing.instance.playerData.myCarParameter);
				garageManager.LoadCar(GARRIREXRacing.instance.playerData.myCarParameter);
				garageManager.LoadCar(GARRIREXRacing.instance.playerData.myCarParameter);

				stateUpdate = EnableReverse;
			}
		});
	}
	/// <summary>
	/// Runs every frame once the cars are loaded. The post-increment compares the old value, so the
	/// counter climbs from 0 and resets to 0 on the frame it reads 11, giving a 12-frame cycle.
	/// </summary>
	private	void EnableReverse() {
		if (reverseCounter++ > 10) {
			reverseCounter = 0;
		}
	}

	private	void Update () {
		if (stateUpdate != null) {
			stateUpdate();
		}
	}

}
