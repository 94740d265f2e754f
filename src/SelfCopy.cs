/*
 * At start clones this object under the same parent, removes this component from the clone, flips
 * its Y scale to -1 and sets its local Y to a small offset.
 */
using UnityEngine;

public class SelfCopy : MonoBehaviour {
    void Start() {
        GameObject o = Instantiate( this.gameObject ) as GameObject;
        Destroy( o.GetComponent( typeof( SelfCopy ) ) );
        o.transform.parent = this.transform.parent;
        Vector3 scl = o.transform.localScale;
        scl.y = -1.0f;
        o.transform.localScale = scl;
        Vector3 pos = o.transform.localPosition;
        pos.y = 0.000345f; // チラチラを抑止するため.
        o.transform.localPosition = pos;
    }

    void Update() {
    }

}
