/*
 * Loads a GameObject named atlasName from Resources and, if it exists, sets its UIAtlas as the
 * replacement of this object's UIAtlas.
 */
using UnityEngine;

public class AtlasLoaderScript : MonoBehaviour {
	public string atlasName;

	// Use this for initialization
	void Start ()
	{
		UIAtlas replaceAtlas;
		GameObject atlasObj = Resources.Load(atlasName, typeof(GameObject)) as GameObject;
		if (atlasObj != null) {
			replaceAtlas = atlasObj.GetComponent<UIAtlas>();
			UIAtlas uiAtlas = GetComponent<UIAtlas>();
			uiAtlas.replacement = replaceAtlas;
		}
	}
}
