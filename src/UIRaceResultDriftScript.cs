/*
 * Fills a drift result panel with a title, five evaluation captions and their counts. It also
 * places the panel at one of two serialized positions, detail or basic, replacing only x and y.
 */
using UnityEngine;

public class UIRaceResultDriftScript : MonoBehaviour
{
	[SerializeField]
	private float detailY;     // 詳細ページの<ジャスト判定回数> <コース判定>のY値
	[SerializeField]
	private float detailX;     // 詳細ページの<ジャスト判定回数> のX値
	[SerializeField]
	private float basicY;      // 詳細ページ以外の<ジャスト判定回数> <コース判定>のY値
	[SerializeField]
	private float basicX;      // 詳細ページ以外の<ジャスト判定回数> のX値
	[SerializeField]
	private UILabel labelLATE;
	[SerializeField]
	private UILabel labelLATE_value;
	[SerializeField]
	private UILabel labelEARLY;
	[SerializeField]
	private UILabel labelEARLY_value;
	[SerializeField]
	private UILabel labelGOOD;
	[SerializeField]
	private UILabel labelGOOD_value;
	[SerializeField]
	private UILabel labelEXCELLENT;
	[SerializeField]
	private UILabel labelEXCELLENT_value;
	[SerializeField]
	private UILabel labelULTIMATE;
	[SerializeField]
	private UILabel labelULTIMATE_value;
	[SerializeField]
	private UILabel labalTitle;
		
	public void SetTitle(string title)
	{
		this.labalTitle.text = title;
	}

	public void SetEvalutionLabel(string textLate, string textEarly, string textGood, string textExcellent, string textUltimate)
	{
		this.labelLATE.text = textLate;
		this.labelEARLY.text = textEarly;
		this.labelEXCELLENT.text = textExcellent;
		this.labelGOOD.text = textGood;
		this.labelULTIMATE.text = textUltimate;
	}
	
	public void SetEvalutionValue(int late, int early, int good, int excellent, int ultimate)
	{
		// Counts are padded to at least two digits, so 7 shows as 07 and 123 stays 123.
		this.labelLATE_value.text = late.ToString("00");
		this.labelEARLY_value.text = early.ToString("00");
		this.labelEXCELLENT_value.text = excellent.ToString("00");
		this.labelGOOD_value.text = good.ToString("00");
		this.labelULTIMATE_value.text = ultimate.ToString("00");
	}
	
	/// <summary>
	/// Write-only property with no getter, so the current page cannot be read back.
	/// </summary>
	public bool DetailPage
	{
		set
		{
			Vector3 vec = this.transform.localPosition;
			if (value) {
				vec.y = detailY;    // 詳細のとき
				vec.x = detailX;
			} else {
				vec.y = basicY;    // それ以外のとき
				vec.x = basicX;
			}
			this.transform.localPosition = vec;
		}
	}	
	
	private void Start()
	{
		// Every panel starts at the basic position until a caller sets DetailPage.
		this.DetailPage = false;
	}
}
