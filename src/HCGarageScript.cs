using UnityEngine;
using ViewJson.Schema;

/// <summary>
/// Garage section: shows the garage with the player's car while it is on, and the cars that a
/// list page shows get their activation timers kept current.
/// </summary>
public class HCGarageScript : htmlControllerBase
{
	[SerializeField]
	private HCCarsActivateScript carsActivateScript;

	// 車庫のページではマイカーを表示する
	private void OnEnable()
	{
		webController.displayCarGarage(true);
	}

	private void OnDisable()
	{
		webController.displayCarGarage(false);
	}

	// 初めて開いたときにマイカーを読み込む
	private void Start()
	{
		webController.LoadMyCarObject();
	}

	// 表示する車の稼働時間を更新対象にする
	public void updateCarsActivate(PlayerCars cars)
	{
		this.carsActivateScript.SetListedCars(cars);
	}
}
