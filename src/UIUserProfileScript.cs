/*
 * Fills a profile panel with the user's avatar, name, title and level, and with a car's name, RP
 * value and rarity. Awake looks up the child widgets by path under objectPanel and hides the
 * panel, so the setters must run after Awake. The display property shows or hides the panel.
 */
using UnityEngine;

public class UIUserProfileScript : MonoBehaviour{
	public bool display
	{
		set{
			objectPanel.SetActive(value);
		}
	}

	[SerializeField] private GameObject					objectPanel;		// Panel.

	private UITexture									textureAvatar;		// アバター.
	private UILabel										labelDriverLevel;	// ドライバーレベル..
	private UILabel										labelUserName;		// ユーザー名.
	private UILabel										labelAchievementName;	// 称号.
	private UILabel										labelCarName;			// 車名.
	private UILabel										labelRP;				// RP.
	private UILabel										labelBPtitle;			// バトルポイントタイトル.
	private UISprite									spriteRarityStar;		// レア度(星型).
	private UISprite									spriteRarityPlus1;
	private UISprite									spriteRarityPlus2;

	/// <summary>
	/// Keys looked up in the global text list for the localized label captions.
	/// </summary>
	private const string								textIdBattlePoint = "000002001";
	private const string								textIdLevel = "000002002";

	public void SetUserProfile(Texture2D avatarIcon, string name, string achievementName, int level){
		// A null avatar keeps whatever texture was shown before.
		if (avatarIcon != null)
		{
			textureAvatar.mainTexture = avatarIcon;
		}
		labelUserName.text = name;
		labelAchievementName.text = achievementName;
		string text = GARRIREXRacing.service.textList.GetText(textIdLevel);
		labelDriverLevel.text = text + ":" + level.ToString();
	}

	public void SetCarProfile(string name, int rarity, int rp){
		labelCarName.text = name;
		labelRP.text = rp.ToString();
		string text = GARRIREXRacing.service.textList.GetText(textIdBattlePoint);
		labelBPtitle.text = text + ":";
		setupCarRare(rarity);
	}

	/// <summary>
	/// Rarity runs in groups of three: star = (r-1)/3+1 and plus = (r-1)%3. For example, rarity 5
	/// gives RarityStar2 with the first plus on and the second off, and rarity 1 gives RarityStar1
	/// with both off.
	/// </summary>
	private void setupCarRare(int rarity)
	{
		int star = (rarity - 1) / 3 + 1;
		int plus = (rarity - 1) % 3;
		spriteRarityStar.spriteName = "RarityStar" + star.ToString();
		// Resizes the widget to the new star sprite's pixel size.
		spriteRarityStar.MakePixelPerfect();
		setRarityPlusSprite(spriteRarityPlus1, (plus >= 1));
		setRarityPlusSprite(spriteRarityPlus2, (plus >= 2));
	}

	private static void setRarityPlusSprite(UISprite sprite, bool on)
	{
		string name = on ? "RarityPlusOn" : "RarityPlusOff";
		sprite.spriteName = name;
	}

	private void Awake()
	{
		Transform panelTransform = objectPanel.transform;
		// Each path must exist under the panel; otherwise FindChild returns null and GetComponent
		// throws.
		textureAvatar = panelTransform.FindChild("Avatar").GetComponent<UITexture>();
		labelDriverLevel = panelTransform.FindChild("DriverLevel").GetComponent<UILabel>();
		labelUserName = panelTransform.FindChild("UserName").GetComponent<UILabel>();
		labelAchievementName = panelTransform.FindChild("AchievementName").GetComponent<UILabel>();
		labelCarName = panelTransform.FindChild("CarName").GetComponent<UILabel>();
		labelRP = panelTransform.FindChild("RP/Value").GetComponent<UILabel>();
		labelBPtitle = panelTransform.FindChild("RP/Title").GetComponent<UILabel>();
		spriteRarityStar = panelTransform.FindChild("Rarity/Star").GetComponent<UISprite>();
		spriteRarityPlus1 = panelTransform.FindChild("Rarity/Plus1").GetComponent<UISprite>();
		spriteRarityPlus2 = panelTransform.FindChild("Rarity/Plus2").GetComponent<UISprite>();
		objectPanel.SetActive(false);
	}
}
