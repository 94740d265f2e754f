/*
 * Clones the go prefab on first request, keeps the clone inactive, and hands out that same clone
 * on later calls.
 */
using UnityEngine;

// for debug. obj
public class DebugObjHolder : MonoBehaviour {

    public GameObject go;
    GameObject go_clone;

    public GameObject GetObj()
    {
        if (go_clone == null && go != null)
        {
            go_clone = Instantiate( go ) as GameObject;
            go_clone.SetActive( false );
        }
        return go_clone;
    }
}
