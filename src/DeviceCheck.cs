/*
 * Reports a public static flag, true by default, that any caller may overwrite.
 */
using UnityEngine;

public class DeviceCheck {
	public static bool supportflag=true;

	public static bool isSupport() {
		return supportflag;
	}
}
