/*
 * Shows or hides a hold message by toggling its game object and, on each set of display, sliding
 * it from fromPos to toPos (80 units down) over 0.25 seconds.
 */
using UnityEngine;

public class UIHandleHoldMessageScript : MonoBehaviour {
	public static Vector3 fromPos = new Vector3(0, 0, 0);
	public static Vector3 toPos = new Vector3(0, -80, 0);
	
	public bool display {
		get {
			return this.gameObject.activeSelf;
		}
		set {
			startDisplay(value);	
		}
	}
	
	private void startDisplay(bool value) {
		var tweener = this.gameObject.GetComponent<UITweener>();
		tweener.ResetToBeginning();
		tweener.Play(true);
		this.gameObject.SetActive(value);
		var tween = this.gameObject.GetComponent("TweenPosition") as TweenPosition;
		if (tween == null) {
			return;
		}
		tween.from = fromPos;
		tween.to = toPos;
		// Snaps back to fromPos so every slide restarts from the top.
		tween.value = fromPos;
		TweenPosition.Begin(this.gameObject, 0.25f, toPos);
	}
	
	private void Awake() {
		// Starts hidden, so display reads false until it is set.
		this.gameObject.SetActive(false);
	}
	
}
