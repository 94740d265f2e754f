/*
 * Unity component that calls Partytrack.start once, from Start, with fixed arguments.
 */
using UnityEngine;

public class launch : MonoBehaviour {
    void Start () {
        Partytrack.start (1, "sample");
	}

    void Update () {
    }
}
