using UnityEngine;

/// <summary>
/// The volume a race car takes, made for each car at load (carvols). Nothing in the race reads it.
/// </summary>
public class CarBoundingVolume
{
	public CarBoundingVolume(GameObject car)
	{
	}
}
