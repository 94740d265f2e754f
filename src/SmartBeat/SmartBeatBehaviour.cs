/*
 * A Unity component that initializes SmartBeat on Awake, turns on screenshots and logging, and
 * forwards pause changes.
 */
using UnityEngine;

namespace SmartBeat {
public class SmartBeatBehaviour : MonoBehaviour {
	
	private const string APP_KEY = "YOUR_SMARTBEAT_APP_KEY";
	
	void Awake () {

		// enabled() always returns true here.
		SmartBeat.init( APP_KEY, enabled() );
		init();
	}

	private void init () {
		
		// スクリーンショット機能を有効化
		SmartBeat.enableScreenshot();
		
		// ログ機能を有効化
		SmartBeat.enableLog();
		
	}
	
	private bool enabled () {
		
		bool ret = true;
		
		return ret;
		
	}

	void OnApplicationPause (bool pauseStatus) {
		SmartBeat.onPause(pauseStatus);	
	}
	
}
}
