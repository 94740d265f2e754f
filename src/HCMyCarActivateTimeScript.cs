using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The activation timer of each parts slot of the player's car: HCTuneUpScript sets a slot's
/// remaining seconds, and while enabled the count-down is sent to the page once a second.
/// </summary>
public class HCMyCarActivateTimeScript : htmlControllerBase
{
	private const float updateIntervalSec = 1.0f;

	private class Slot
	{
		public JalvoDex.Protocol.CarSlotType type;
		public float endTime;
		public int lastSent = -1;
	}

	private List<Slot> slots = new List<Slot>();
	private float nextUpdateTime;

	public void updatePartsSlot(JalvoDex.Protocol.CarSlotType type, int slotIndex, int activateTimeSec)
	{
		while (this.slots.Count <= slotIndex)
		{
			this.slots.Add(new Slot());
		}
		Slot slot = this.slots[slotIndex];
		slot.type = type;
		slot.endTime = Time.time + activateTimeSec;
		slot.lastSent = activateTimeSec;
	}

	private void Update()
	{
		if (Time.time < this.nextUpdateTime)
		{
			return;
		}
		this.nextUpdateTime = Time.time + updateIntervalSec;

		for (int i = 0; i < this.slots.Count; i++)
		{
			Slot slot = this.slots[i];
			int remain = Mathf.Max(0, Mathf.CeilToInt(slot.endTime - Time.time));
			// 残りがある間と0になった時だけ送る
			if (slot.lastSent > 0 && remain != slot.lastSent)
			{
				slot.lastSent = remain;
				webController.callJavaScript("System.updatePartsSlotActivateTime(\"" + slot.type + "\"," + i + "," + remain + ");");
			}
		}
	}
}
