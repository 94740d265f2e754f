/*
 * Shows one corner's result: a corner number label plus an IN block and an OUT block, each with
 * title, evaluation and difference labels. Awake looks up those labels by child name, so
 * SetCornerNo and SetupResult only work after Awake has run.
 */
using UnityEngine;

public class UIRaceResultDriftCornerScript : MonoBehaviour
{
	/// <summary>
	/// Kept as mutable struct fields, so calls on labelItemIn and labelItemOut act on the fields
	/// themselves and Awake's lookups persist.
	/// </summary>
	private struct ResultLabelItem
	{
		private UILabel labelTitle;
		private UILabel labelEval;
		private UILabel labelDiff;

		public string Title {
			get {
				return labelTitle.text;
			}
			set {
				labelTitle.text = value;
			}
		}

		public string Evalution{
			get{
				return labelEval.text;
			}
			set{
				labelEval.text = value;
			}
		}

		public string Diff{
			get{
				return labelDiff.text;
			}
			set{
				labelDiff.text = value;
			}
		}
		
		public void SetupGameObject(GameObject obj)
		{
			// The given object needs children named Title, Eval and Diff, each with a UILabel.
			labelTitle = obj.transform.FindChild("Title").GetComponent<UILabel>();
			labelEval  = obj.transform.FindChild("Eval").GetComponent<UILabel>();
			labelDiff  = obj.transform.FindChild("Diff").GetComponent<UILabel>();
		}
	}
	
	
	[SerializeField]
	private UILabel labelCornerNo;
	[SerializeField]
	private GameObject objectIn;
	[SerializeField]
	private GameObject objectOut;
	private ResultLabelItem labelItemIn;
	private ResultLabelItem labelItemOut;
	
	public static string textCorner = "コーナー";
	public static string textIn = "IN";
	public static string textOut = "OUT";
	
	public static string GetGameObjectName(int no) {
		// UIRaceResultDetailScript creates and finds rows by this name; 3 gives "Corner3".
		return "Corner" + no;
	}

	public void SetCornerNo(int no)
	{
		this.labelCornerNo.text = UIRaceResultDriftCornerScript.textCorner + no;
		this.labelItemIn.Title  = UIRaceResultDriftCornerScript.textIn;
		this.labelItemOut.Title = UIRaceResultDriftCornerScript.textOut;		
	}

	public void SetupResult(string inEval, string inDiff, string outEval, string outDiff)
	{
		this.labelItemIn.Evalution = inEval;
		this.labelItemIn.Diff = inDiff;
		this.labelItemOut.Evalution = outEval;
		this.labelItemOut.Diff = outDiff;
	}

	private void Awake()
	{
		this.labelItemIn.SetupGameObject(this.objectIn);
		this.labelItemOut.SetupGameObject(this.objectOut);
	}
}
