/*
 * Holds two sets of message numbers that change the error dialog layout: those shown without a
 * title, and those offered with Retry and Cancel. Both lookups use Array.BinarySearch, so each
 * array must stay in ascending order. Every entry is a nine-digit string, so string order matches
 * numeric order.
 */
using UnityEngine;


// Errorダイアログのメッセージ以外のデータスクリプト
[System.Serializable]
public class ErrorDialogResourceScript : ScriptableObject
{
    [SerializeField]
    private string[] NoTitleMessageNo = new string[]
    {
		"900000904",
		"900001124",
		"900011502",
		"900021002",
		"900021003",
		"900021004",
		"900021005",
		"900022200",
		"900022201",
		"900022202",
		"900026002",
		"900027003",
		"900027004",
		"900027005",
		"900027012",
		"900027013",
		"900027014",
		"900027015",
	};

	[SerializeField]
	private string[] RetryMessageNo = new string[]
	{
		//Network.xml
		"900000096",
		"900000101",
		"900000103",
		"900000104",
		"900000105",
		"900000305",
		"900000306",
		"900000700",
		"900000701",
		"900001100",
		
		//IAP.xml
		"900001147",
		"900001148",
		"900001149",
		"900001151",
		"900001152",
		"900001153",
		"900001154",
		"900001155",
		"900001156",
		"900001157",
		"900001158",
		"900001159",
		"900001160",
		"900001161",
		"900001162",
		"900001163",
		"900001165",
		"900001166",
		"900001167",
		"900001168",
		
		//State.xml
		"900028000",
		"900028001",
	};

	/// <summary>
	/// True only for an exact match of the full number string.
	/// </summary>
	public bool IsNonTitleMessageNo(string no)
	{
		return System.Array.BinarySearch(NoTitleMessageNo, no) >= 0;
	}

	public bool IsRetryMessageNo(string no)
	{
		return System.Array.BinarySearch(RetryMessageNo, no) >= 0;
	}
}
