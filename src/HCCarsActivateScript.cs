using System.Collections.Generic;
using ViewJson.Schema;

/// <summary>
/// Parts activation of the owned cars: while enabled, each frame sends the remaining time of a car on
/// the page when it changed, and a car whose parts finished activating opens the result window while
/// enableWindow is set (otherwise it waits in WaitingCarsService).
/// </summary>
public class HCCarsActivateScript : htmlControllerBase
{
	public bool enableWindow = true;

	// have_id -> 最後に送った残り秒数
	private Dictionary<int, int> listedCars = new Dictionary<int, int>();

	// ページに表示中の車を設定する
	public void SetListedCars(PlayerCars cars)
	{
		this.listedCars.Clear();
		foreach (PlayerCars.Car car in cars.cars)
		{
			this.listedCars[car.have_id] = ToSeconds(car.activate_time);
		}
	}

	private void Update()
	{
		int haveId;
		if (this.enableWindow && GARRIREXRacing.service.waitingCars.TryGetNotifyHaveID(out haveId))
		{
			GARRIREXRacing.service.waitingCars.RemoveNotified();
			webController.callJavaScript("System.openCarPartsResultWindow(" + haveId + ");");
		}

		if (this.listedCars.Count == 0)
		{
			return;
		}
		foreach (CarPartsActivateTime time in ViewJson.Converter.GetCarPartsActivateTimes(GARRIREXRacing.instance.playerData))
		{
			int last;
			if (this.listedCars.TryGetValue(time.haveId, out last) && last != time.allActivateTime)
			{
				this.listedCars[time.haveId] = time.allActivateTime;
				PlayerCars.Car.ActivateTime activateTime = new PlayerCars.Car.ActivateTime();
				activateTime.h = time.allActivateTime / 3600;
				activateTime.m = time.allActivateTime / 60 % 60;
				activateTime.s = time.allActivateTime % 60;
				webController.callJavaScript("System.updateCarActivateTime(" + time.haveId + "," + ViewJson.Converter.ToUserCarActivateTime(activateTime) + ");");
			}
		}
	}

	private static int ToSeconds(PlayerCars.Car.ActivateTime time)
	{
		return (time == null) ? 0 : time.h * 3600 + time.m * 60 + time.s;
	}
}
