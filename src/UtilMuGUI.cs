/*
 * GUILayout helpers for debug panels: a clamped integer field with step buttons, a plain integer
 * field, and a picker that steps through a sorted id list. The picker keeps its list and typed
 * text in static fields shared by every call, so initWheel, given a text or loading mst_wheels.txt
 * from streaming assets, must run before ButtonLRWheel draws anything, and dispose empties it
 * again.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public sealed class UtilMuGUI {
	private UtilMuGUI(){ }

	private static int[] wheelIds = null;
	private static string tmpValStr = null;
	
	public static int ButtonLR( int val, string text, int min = - 999999, int max = 999999, int hei = 18 ) {
		GUILayout.BeginHorizontal();
		GUILayout.Label( text, GUILayout.Width( 70 ), GUILayout.MinHeight( hei ) );
		// Text that is no number (a cleared field, a lone minus sign, a letter) leaves the value as it was.
		int typed;
		if( System.Int32.TryParse( GUILayout.TextField( val.ToString(), GUILayout.Width( 70 ), GUILayout.MinHeight( hei ) ), out typed ) ) val = typed;
		if( GUILayout.Button( "<", GUILayout.Width( 50 ), GUILayout.MinHeight( hei ) ) ) val -= 1;
		if( GUILayout.Button( ">", GUILayout.Width( 50 ), GUILayout.MinHeight( hei ) ) ) val += 1;


		// The buttons step by one before clamping; e.g. val 0 with min 0 and "<" gives -1, which
		// is clamped back to 0.
		val = Mathf.Clamp( val, min, max );
		GUILayout.Label( string.Empty, GUILayout.Width( 100 ), GUILayout.MinHeight( hei ) );
		GUILayout.EndHorizontal();
		return val;
	}

	public static int ButtonLRWheel( int val, string text, int hei = 18 ) {
		if (wheelIds == null)
		{
			return val;
		}
		
		GUILayout.BeginHorizontal();
		// Slot 0 of wheelIds holds the selected index, so cnt counts the ids after it, including
		// the -1 entry initWheel always adds.
		var cnt = wheelIds.Length - 1;
		var wheelId = wheelIds[0];
		int last = val;
		GUILayout.Label( text, GUILayout.Width( 70 ), GUILayout.MinHeight( hei ) );
		
		var str = tmpValStr == null ? val.ToString() : tmpValStr; //バッファに保持してある文字列があればそれを、なければ現在値をテキストボックスに表示します。
		var newStr = GUILayout.TextField( str, GUILayout.Width( 70 ), GUILayout.MinHeight( hei ) );

		// Text parsing to 0–999 stays buffered; a value outside that range clears the buffer so
		// the field shows val; non-numeric text stays buffered with val unchanged.
		if (newStr != str)
		{
			try
			{
				val = System.Int32.Parse(newStr);
				if (val >= 1000 || val < 0)
				{
					tmpValStr = null; //範囲外の値ならバッファをクリア
				}
				else
				{
					tmpValStr = newStr; //保持しておく文字列を更新
				}
			}
			catch (System.FormatException e)
			{
				tmpValStr = newStr; //全角、小数点入力時等はそのままバッファに保持
			}
		}

		GUI.enabled = (1 < cnt);
		bool bm = GUILayout.Button( "≪", GUILayout.Width( 40 ), GUILayout.MinHeight( hei ) );
		bool bl = GUILayout.Button( "＜", GUILayout.Width( 40 ), GUILayout.MinHeight( hei ) );
		bool br = GUILayout.Button( "＞", GUILayout.Width( 40 ), GUILayout.MinHeight( hei ) );
		bool bp = GUILayout.Button( "≫", GUILayout.Width( 40 ), GUILayout.MinHeight( hei ) );
		GUI.enabled = true;
		if (1 < cnt)
		{
			if (bm || bl || br || bp)
			{
				wheelId = wheelId + (bm ? -10 : 0) + (bl ? -1 : 0) + (br ? 1 : 0) + (bp ? 10 : 0);
				if (wheelId < 0)
				{
					// Indices wrap around: with cnt 5 and wheelId 2, "≫" gives 12, past the end,
					// so 0, while "≪" gives -8, so 4.
					wheelId = cnt - 1;
				}
				else if (cnt <= wheelId)
				{
					wheelId = 0;
				}

				wheelIds[0] = wheelId;
				val = wheelIds[wheelId + 1];
			}
			else
			{
				if (val != last)
				{
					// Only a typed value outside 0–999 is looked up in the id list, and its index
					// becomes the selection when found.
					if (val >= 1000 || val < 0)
					{
						var hasId = false;
						for (var i = 0; i < cnt; i ++)
						{
							if (val == wheelIds[i + 1])
							{
								wheelIds[0] = wheelId = i;
								hasId = true;
								break;
								}
						}
					}
				}
			}
		}

		// Index 0 reads "-" when val is -1, else "unknown"; other indices show index/(cnt-1), e.g.
		// 2/3 with four ids.
		var nowStr = (wheelId == 0 ? (val == -1 ? "-" : "unknown") : wheelId.ToString()) + "/" + (cnt - 1);
		GUILayout.Label(nowStr, GUILayout.Width(100), GUILayout.MinHeight(hei));
		GUILayout.EndHorizontal();
		return val;
	}

	public static void initWheel(string mst_wheels, params int[] paramIds)
	{
		tmpValStr = null; //mst_wheelsがしょっちゅう変わるので、再初期化で前の番号が記憶されないようにしておきます
		var lstWheelIds = new List<int>();
		int sel = 0;
		lstWheelIds.Add(-1000);
		lstWheelIds.Add(-1);
		if (mst_wheels != null)
		{
			var regex = new Regex("\"id\":(?<id>\\d+)");
			var i = 0;
			for (var m = regex.Match(mst_wheels); m.Success; m = m.NextMatch())
			{
				var val = System.Int32.Parse(m.Groups["id"].Value);
				lstWheelIds.Add(val);
				// paramIds[0] is read whenever mst_wheels is non-null, so at least one id must be
				// passed; later paramIds are appended as extra ids.
				if (val == paramIds[0])
				{
					sel = i + 1;
				}

				i++;
			}
			
			if (1 < paramIds.Length)
			{
				for (var j = 1; j < paramIds.Length; ++j)
				{
					lstWheelIds.Add(paramIds[j]);
				}
			}
		}

		lstWheelIds.Sort();
		// Sorting keeps the -1000 placeholder first, since regex ids are non-negative, unless an
		// extra paramId is smaller; that slot then stores sel.
		lstWheelIds[0] = sel;
		UtilMuGUI.wheelIds = lstWheelIds.ToArray();
	}

	public static System.Collections.IEnumerator initWheel(params int[] paramIds)
	{
		var urlBase = System.IO.Path.Combine(Application.streamingAssetsPath,"Debug/DebugResources");
		if (Application.platform != RuntimePlatform.Android)
		{
			urlBase = "file:///" + urlBase;
		}
		var url = System.IO.Path.Combine(urlBase,"mst_wheels.txt");
		var www = new WWW(url);
		yield return www;
		var mst_wheels = www.text.Trim();
		initWheel(mst_wheels,paramIds);
	}

	public static int IntField( string str, int val ) {
		GUILayout.Label( str, GUILayout.Width( 50 ) );
		int n;
		if( !int.TryParse( GUILayout.TextField( val.ToString(), GUILayout.Width( 70 ) ), out n ) ) n = val;
		return n;
	}
	
	public static void dispose()
	{
		if (wheelIds != null)
		{
			wheelIds = null;
		}
	}
}
