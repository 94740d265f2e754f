using UnityEngine;

/// <summary>
/// Base of the race phases (init, ready, running, goal). All phases sit on one object and only one
/// is enabled at a time: OnEnable and OnDisable are the phase's entry and exit, and ChangeNext
/// hands over to the next phase. The race state they share is db.
/// </summary>
public class RaceControllerComponent : MonoBehaviour
{
	protected static RaceDatabase db
	{
		get { return RaceDatabase.instance; }
	}

	/// [0] プレイヤー車, [1] 敵車
	protected static CarBoundingVolume[] carvols = new CarBoundingVolume[2];

	public virtual void OnEnable()
	{
	}

	public virtual void OnDisable()
	{
	}

	public virtual void Update()
	{
	}

	protected void ChangeNext<T>() where T : RaceControllerComponent
	{
		enabled = false;
		GetComponent<T>().enabled = true;
	}
}
