using UnityEngine;
using ViewJson.Schema;

/// <summary>
/// Garage section: the cars that a list page shows get their activation timers kept current.
/// </summary>
public class HCGarageScript : htmlControllerBase
{
	[SerializeField]
	private HCCarsActivateScript carsActivateScript;

	// 表示する車の稼働時間を更新対象にする
	public void updateCarsActivate(PlayerCars cars)
	{
		this.carsActivateScript.SetListedCars(cars);
	}
}
