/*
 * Holds a JSON-serializable set of RenderSettings values and copies them into Unity's global
 * RenderSettings. Serialize and Deserialize go through JsonHelper on the Parameter object alone.
 */
using System;
using UnityEngine;

public class StageRenderSetting : MonoBehaviour, IMonoBehaviorJsonSerializable
{
	public Parameter parameter = new Parameter();

	[Serializable]
	public class Parameter
	{
		public int			id = 0;
	
		// インスペクタ非表示
		[HideInInspector]	public int			qualityLevel = 0;

		// RenderSettings
		public float		flareStrength = 0;
		public bool  		fog = false;
		public float 		fogDensity = 0;
		public float 		fogEndDistance = 0;
		public FogMode 		fogMode;
		public float 		fogStartDistance = 0;
		public float 		haloStrength = 0;
		public Color 		ambientLight = Color.white;
		public Color 		fogColor = Color.white;

		// カメラクリア色
		public Color 		CameraBgColor = Color.cyan;
	}

	public string Serialize()
	{
		return JsonHelper.Serialize(parameter, false);
	}

	public void Deserialize(string json)
	{
		// Replaces parameter without calling Apply, so scene settings change only on the next
		// Apply.
		parameter = JsonHelper.Deserialize<Parameter>(json);
	}

	public void Apply()
	{
		RenderSettings.ambientLight = parameter.ambientLight;
		RenderSettings.flareStrength = parameter.flareStrength;
		RenderSettings.fog = parameter.fog;
		RenderSettings.fogColor = parameter.fogColor;
		RenderSettings.fogDensity = parameter.fogDensity;
		RenderSettings.fogEndDistance = parameter.fogEndDistance;
		RenderSettings.fogMode = parameter.fogMode;
		RenderSettings.fogStartDistance = parameter.fogStartDistance;
		RenderSettings.haloStrength = parameter.haloStrength;
	}

	void Start()
	{
		// True in builds and in editor play mode; edit mode without play leaves the scene's
		// settings untouched.
		if (!Application.isEditor || Application.isPlaying){
			Apply();
		}
	}
}
