using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// リンクプレハブ
/// </summary>
public class LinkPrefabScript : MonoBehaviour {

	public List<GameObject> linkObjects;
	
	/// <summary>
	/// ゲーム開始
	/// </summary>
	void Start () {
		// リフェレンスをインスタンス化する
		if( linkObjects != null){
			foreach(GameObject go in linkObjects){
				// Each listed prefab is instantiated once, at the root of the scene, on Start.
				Instantiate(go);
			}
		}
	}
	
}
