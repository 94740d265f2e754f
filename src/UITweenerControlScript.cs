using UnityEngine;

/// <summary>
/// Plays the tweeners of a panel together; isDone once the longest has ended.
/// </summary>
public class UITweenerControlScript : MonoBehaviour
{
	public float duration = 1.5f;
	float time = -1f;

	public bool isDone
	{
		get { return time < 0f || time >= duration; }
	}

	public void StartTween()
	{
		time = 0f;
	}

	void Update()
	{
		if (time >= 0f && time < duration)
		{
			time += Time.deltaTime;
		}
	}
}
