/*
 * A car-viewing overlay whose visibility is the enabled state of a child Camera found in Awake.
 * The on-screen back button, wired in Awake, and the Escape key while the overlay is visible both
 * lead to releaseBackButton. That method plays the cancel sound and asks the WebController to
 * leave view-car mode.
 */
using UnityEngine;

public class ViewCarUIScript : MonoBehaviour
{
	[HideInInspector] public WebController webController;
	[SerializeField] private GameObject buttonObject;
	[SerializeField] private GameObject carNameLabelObject;

    private Camera	cameraUI;

	public bool display {
		// Reads false before Awake or when no child Camera exists. The setter, by contrast, needs
		// cameraUI to be non-null.
		get { if(cameraUI != null) return cameraUI.enabled; else return false; }
		set { cameraUI.enabled = value; }
	}

	public int screenHeight {
		get { UIRoot root = gameObject.GetComponent<UIRoot>(); return root.activeHeight; }
		// Pins the UIRoot to one height with a one-pixel margin either side; for example, 720
		// gives a minimum of 719 and a maximum of 1081 → no, a maximum of 721.
		set { UIRoot root = gameObject.GetComponent<UIRoot>(); root.manualHeight = value; root.minimumHeight = value -1; root.maximumHeight = value +1; }
	}

	public string carName {
		get { UILabel label = carNameLabelObject.GetComponent<UILabel>(); if(label != null) return label.text; return string.Empty; }
		set { UILabel label = carNameLabelObject.GetComponent<UILabel>(); if(label != null) label.text = value; }
	}

	private void releaseBackButton()
	{
		if(display)
		{
			// Without a WebController the back press does nothing, not even the sound.
			if(webController != null)
			{
				webController.PlaySE(WebController.SE.Cancel);
				webController.changeViewCarMode(false);
			}
		}
	}

	#region MonoBehaviour methods

	private void Update()
	{
		if(display && Input.GetKeyDown(KeyCode.Escape))
		{
			releaseBackButton();
		}
	}

	private void Awake()
	{
		cameraUI = gameObject.GetComponentInChildren<Camera>();
		if (buttonObject != null)
		{
			var button = buttonObject.AddComponent<UIButtonMessage>();
			button.target = gameObject;
			// The message is sent by method name, so this string must stay equal to
			// releaseBackButton's name.
			button.functionName = "releaseBackButton";
			button.trigger = UIButtonMessage.Trigger.OnRelease;
		}
	}
	#endregion
}
