/*
 * Each frame builds the next major.minor.revision string, revision 0 to 999; on the wrap frame
 * minor advances, resetting after 1000, and major passing 1000 ends it.
 */
using UnityEngine;

public class ValvanorTest2Script : MonoBehaviour {

	
	// Use this for initialization
	void Start () {
	
	}
	
	private int major;
	private int minor;
	private int revision = -1;
	bool end = false;
	// Update is called once per frame
	void Update ()
	{
		if (!end) {
			string ver;
			if (++revision < 1000) {
				ver = major.ToString() + "." + minor.ToString() + "." + revision.ToString();
			}
			else {
				revision = -1;
				if (minor++ >= 1000) {
					minor = 0;
					if (major++ >= 1000) {
						end = true;
					}
				}
			}
		}
	}
}
