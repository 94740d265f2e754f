/*
 * At Start, fills the serialized font's fontNames and hands that font to a UIFont on the same
 * object. On iPhone it uses a fixed pair of names. Elsewhere it uses the comma-separated list from
 * GARRIREXRacing.instance.fontName, with Roboto first on Android, and does nothing when that
 * string is empty.
 */
using System;
using UnityEngine;

public class DynamicFontScript : MonoBehaviour {
	private const string defaultAndroidFontName = "Roboto";

	[SerializeField]
	private Font baseFont;
	
	// Use this for initialization
	void Start () {
		string fontname = GARRIREXRacing.instance.fontName;
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			baseFont.fontNames = new string[] { "Arial", "Hiragino Kaku Gothic ProN" };
			assignFont();
		} else if (!String.IsNullOrEmpty(fontname)){
			string[] split = fontname.Split(new char[]{','});
			createDynamicFont(split);
			assignFont();
		}
	}
	
	void createDynamicFont(string[] fontnames) {
		int num = fontnames.Length;

		// One extra slot is kept for Roboto; off Android it stays null at the end of the array.
		string[] names = new string[num + 1];
		int cnt = 0;
		if (Application.platform == RuntimePlatform.Android) {
			names[cnt++] = defaultAndroidFontName;
		}
		foreach (string name in fontnames) {
			names[cnt++] = name;
		}
		baseFont.fontNames = names;
	}
	
	void assignFont() {
		UIFont font = this.gameObject.GetComponent<UIFont>();
		if (font != null) {
			font.dynamicFont = baseFont;
		}
	}
}
