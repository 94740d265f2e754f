using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The asset bundle version table: bundle file name to its version and CRC.
/// </summary>
public class AssetBundleVersionScript
{
	public class Version
	{
		public int version;
		/// <summary>
		/// The bundle's CRC32 as a decimal uint string; "0" skips the CRC check.
		/// </summary>
		public string crc;
	}

	public Dictionary<string, Version> table = new Dictionary<string, Version>();

	public void PrintVersion()
	{
		foreach (var pair in table)
		{
			Debug.Log(pair.Key + " version:" + pair.Value.version + " crc:" + pair.Value.crc);
		}
	}
}
