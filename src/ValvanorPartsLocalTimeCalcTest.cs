/*
 * Test case component with a nested class A whose _a declares DefaultValue(0).
 */
using UnityEngine;
using System.ComponentModel;

[System.Serializable]
public class ValvanorPartsLocalTimeCalcTest : ValvanorTestCase
{
	public class A
	{
		[DefaultValue(0)]
		public int _a;
		public int b;
	}
	// Use this for initialization
	void Start ()
	{
		
	}
}
