/*
 * Runs test-case objects found under this object one by one: Awake collects and deactivates them,
 * Start activates the first, and Update moves on when the active one reports finished. With a game
 * prefab set, the instance is destroyed and re-created between tests, waiting until the old one is
 * gone by name. A failed test stops the run.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class ValvanorTestSuite : MonoBehaviour {
	public bool useDummyServer = false;
	public GameObject garrirexRacing;
	public string useLoginId;
	public static string loginId = string.Empty;
	
	private bool rebootWait = false;
	string garrirexRacingInstanceName = string.Empty;
	
	/// <summary>
	/// if not empty. run filterd test by regex.
	/// </summary>
	public string runTestRegex = string.Empty;
	
	
	protected List<GameObject> testList = new List<GameObject>();
	/// <summary>
	/// int.MaxValue marks no test running, before Start and after a failure, so Update's bounds
	/// check skips all work.
	/// </summary>
	protected int nowTestIndex = int.MaxValue;

	protected void FindChildAddTestList(GameObject parent)
	{
		for (int i = 0; i < parent.transform.childCount; ++i) {
			var t = parent.transform.GetChild(i);
			var g = t.gameObject;
			if (g.activeSelf) {
				if (null != g.GetComponent<ValvanorTestCase>()) {
					if (this.runTestRegex.Length != 0) {
						if (Regex.IsMatch(g.name, this.runTestRegex)) {
							this.testList.Add(g);
						}
					}
					else {
						this.testList.Add(g);
					}
				}
			}
			
			// Every descendant is deactivated, selected or not, so no test starts on its own;
			// activeSelf of deeper children is their own flag, so recursion still finds them.
			g.SetActive(false);
			
			this.FindChildAddTestList(g);
		}
	}
	
	void Awake()
	{
		loginId = useLoginId;
		
		this.FindChildAddTestList(this.gameObject);
		
		if (garrirexRacing != null) {
			InstantiateGarrirexRacing();
		}
	}

	// Use this for initialization
	void Start ()
	{
		
		if (0 < this.testList.Count) {
			this.nowTestIndex = 0;
			this.testList[this.nowTestIndex].SetActive(true);
		}
	}
	

	
	void Update ()
	{
		if (rebootWait == false) {
			if (this.nowTestIndex < this.testList.Count) {
				var t = this.testList [this.nowTestIndex].GetComponent<ValvanorTestCase>();
				if (t.isFinished == true) {
					t.gameObject.SetActive (false);
					
					if (t.isFailed == true) {
						this.nowTestIndex = int.MaxValue;
						return;
					}
					
					this.nowTestIndex ++;
					if (this.nowTestIndex < this.testList.Count) {
						if (garrirexRacing != null) {
							// The instance is found by the name recorded at instantiation;
							// DestroyThis removes it and rebootWait holds back the next test until
							// Find returns null.
							GameObject gi_garrirexRacing = GameObject.Find(garrirexRacingInstanceName);
							GARRIREXRacing br = gi_garrirexRacing.GetComponent<GARRIREXRacing>();
							br.DestroyThis();
							rebootWait = true;
						}
						else {
							this.testList [this.nowTestIndex].SetActive (true);
						}
					}
				}
			}
		}
		else {
			if (this.nowTestIndex < this.testList.Count) {
				GameObject gi_garrirexRacing = GameObject.Find(garrirexRacingInstanceName);
				if (null == gi_garrirexRacing) {
					rebootWait = false;
					InstantiateGarrirexRacing();
					this.testList [this.nowTestIndex].SetActive (true);
				}
			}
		}
	}
	
	void InstantiateGarrirexRacing()
	{
		var GO_GARRIREXRacing = (GameObject)Instantiate(garrirexRacing);
		if (useDummyServer)
		{
			var dumService = GO_GARRIREXRacing.AddComponent<BsConnectionDummyService>();
			GARRIREXRacing.service.bsConnection = dumService;
		}
		
		garrirexRacingInstanceName = GO_GARRIREXRacing.name;
	}
}
