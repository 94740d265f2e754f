/*
 * Loads the TitleLogo scene as soon as this component starts.
 */
using UnityEngine;

public class BootScript : MonoBehaviour {
        void Start()
        {
                Application.LoadLevel("TitleLogo");
        }
}
