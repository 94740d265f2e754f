/*
 * Shows a web page inset by half the screen height and, for a hex code typed in the field, shows
 * that character in labelText and passes it to the page's setText script.
 */
using UnityEngine;

public class cyrerenTest2 : MonoBehaviour {

	[SerializeField]
	private UILabel labelText;
	private string stringToEdit = "00";
	
	// Use this for initialization
	void Start () {
		UIWebViewScript.Instance.LoadURL("https://content.example/mojicode/test.html");
		UIWebViewScript.Instance.SetTransparent(true);
		UIWebViewScript.Instance.SetMargins(0, Screen.height / 2, 0, 0);
	}
	
	void OnGUI(){
		GUILayoutOption[] opts = 
		{
			GUILayout.MinHeight (48),
			GUILayout.MinWidth (160)
		};
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Unicode Character Code:");
		stringToEdit = GUILayout.TextField(stringToEdit, 16, opts);
		
		if (GUILayout.Button ("show", opts)) {
			try
			{
				int code = System.Convert.ToInt32(stringToEdit, 16);
				char charactor = System.Convert.ToChar(code);
				
				this.labelText.text = charactor.ToString();
				var sendText = "setText('\\u" + code.ToString("X4") + "');";		
				
				UIWebViewScript.Instance.CallJavaScript(sendText);
			}
			catch(System.Exception ex)
			{
			}
		}
		
		GUILayout.EndHorizontal();
	}
}
