using System.Collections.Generic;
using ViewJson.Schema;

/// <summary>
/// The activation timer of each parts slot of the player's car: HCTuneUpScript hands over the slots
/// that the page shows with their remaining seconds, and while enabled each frame sends a slot whose
/// remaining seconds changed, until it reaches 0.
/// </summary>
public class HCMyCarActivateTimeScript : htmlControllerBase
{
	private class Slot
	{
		public JalvoDex.Protocol.CarSlotType type;
		public int activateTime;
	}

	// スロット位置ごとの最後に送った残り秒数
	private List<Slot> slots = new List<Slot>();

	public void updatePartsSlot(JalvoDex.Protocol.CarSlotType type, int slotIndex, int activateTimeSec)
	{
		while (this.slots.Count <= slotIndex)
		{
			this.slots.Add(new Slot());
		}
		this.slots[slotIndex].type = type;
		this.slots[slotIndex].activateTime = activateTimeSec;
	}

	private void Update()
	{
		// 残りのあるスロットがなければ計算しない
		if (!this.slots.Exists(s => s.activateTime > 0))
		{
			return;
		}
		MyCarPartsActivateTimes times = ViewJson.Converter.GetMyCarPartsActivateTimes(GARRIREXRacing.instance.playerData);
		if (times == null)
		{
			return;
		}
		for (int i = 0; i < this.slots.Count && i < times.partsSlot.Length; i++)
		{
			Slot slot = this.slots[i];
			int time = times.partsSlot[i].activateTime;
			// 残りがある間と0になった時だけ送る
			if (slot.activateTime > 0 && time != slot.activateTime)
			{
				slot.activateTime = time;
				webController.callJavaScript("System.updatePartsSlot(\"" + slot.type + "\"," + i + "," + time + ");");
			}
		}
	}
}
