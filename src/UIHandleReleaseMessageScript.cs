/*
 * Shows or hides a message object, replaying its tween and sliding it from the origin down 80
 * units over 0.25 seconds.
 */
using UnityEngine;

public class UIHandleReleaseMessageScript : MonoBehaviour {
    public static Vector3 fromPos = new Vector3(0, 0, 0);
    public static Vector3 toPos = new Vector3(0, -80, 0);

    public bool display
    {
        get { return gameObject.activeSelf; }
        set
        {
            startDisplay(value);
        }
    }

    void startDisplay(bool value)
    {
        UITweener tweener = gameObject.GetComponent<UITweener>();
        tweener.ResetToBeginning();
        tweener.Play(true);

        gameObject.SetActive(value);

        TweenPosition tweenControl = gameObject.GetComponent("TweenPosition") as TweenPosition;
        if (tweenControl == null) return;
        tweenControl.from = fromPos; 
        tweenControl.to = toPos;
        // Snapping to fromPos first makes each slide start at the origin, not where a previous run
        // stopped.
        tweenControl.value = fromPos; 
        TweenPosition.Begin(gameObject, 0.25f, toPos);
    }

	/// <summary>
	/// Starts hidden until display is set.
	/// </summary>
	void Awake () {
	 	gameObject.SetActive(false);
    }
}
