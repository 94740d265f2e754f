/*
 * Shows a goal sprite chosen by a RaceUIScript.Goal value and drives its tween. Awake caches the
 * UISprite and hides the sprite object. displaySprite shows it again and resets the sprite name
 * only when the index changed, and Start applies the initial index.
 */
using UnityEngine;

public class UIGoalPanelScript : MonoBehaviour
{
	[SerializeField]
	private GameObject objectSprite;
	private UISprite   uiSprite;
	[SerializeField]
	private UITweenerControlScript tweenController;
	
	[SerializeField]
	private string[] spriteNames;
	private RaceUIScript.Goal spriteIndex;
	private RaceUIScript.Goal spriteIndexOld;
	
	private bool displayFlag
	{
		set
		{
			this.objectSprite.SetActive(value);
		}
	}
	
	private void SetupSprite()
	{
		if (this.uiSprite != null) {
			// The enum value indexes spriteNames directly, so the array has to follow the enum's
			// order.
			this.uiSprite.spriteName = this.spriteNames[(int)this.spriteIndex];
			this.uiSprite.MakePixelPerfect();
			this.spriteIndexOld = this.spriteIndex;
		}
	}
	
	public void displaySprite(RaceUIScript.Goal sprite)
	{
		this.spriteIndex = sprite;
		this.displayFlag = true;
		
		if (this.spriteIndex != this.spriteIndexOld) {
			this.SetupSprite();
		}
	}
	
	public void StartTween()
	{
		this.tweenController.StartTween();
	}
	
	public bool isTween()
	{
		return ! this.tweenController.isDone;
	}
	
	private void Start()
	{
		this.SetupSprite();
	}
	
	private void Awake()
	{
		this.uiSprite = this.objectSprite.GetComponent<UISprite>();
		this.displayFlag = false;
	}
}
