/*
 * Make copies the control points and measures each section into cumulative length tables.
 * GetAllRateToSectionRate inverts those tables, turning a 0..1 rate of the whole spline into a
 * section and a local parameter for GetPoint and GetSlope. Make must run before the rate-based
 * calls, because the tables start empty.
 */
using System;
using UnityEngine;

/// <summary>
/// Catmull-Rom spline through control points. One section per pair of neighbouring points; the
/// whole-spline rate (0..1) follows the arc length, so rate × Length is the distance along it.
/// </summary>
[Serializable]
public class MSplineScript
{
	/// 区間毎の長さ計算の分割数
	const int DIVISION = 16;

	public Vector3[] posTbl = new Vector3[0];
	public bool isMaked = false;

	float length;
	float[] sectionStart = new float[0];		// 区間開始までの長さ
	float[][] sectionTable = new float[0][];	// 区間内の分割点までの長さ

	public float Length
	{
		get { return length; }
	}

	public void Make(Vector3[] controlPoints)
	{
		posTbl = (Vector3[])controlPoints.Clone();
		int sections = posTbl.Length - 1;
		sectionStart = new float[sections + 1];
		sectionTable = new float[sections][];
		length = 0f;
		for (int s = 0; s < sections; ++s)
		{
			sectionStart[s] = length;
			float[] table = new float[DIVISION + 1];
			Vector3 prev = GetPoint(s, 0f);
			for (int i = 1; i <= DIVISION; ++i)
			{
				Vector3 p = GetPoint(s, (float)i / DIVISION);
				// Chord lengths between the 16 samples approximate the arc. table[i] is the
				// distance from the section start to sample i, and table[0] stays 0.
				table[i] = table[i - 1] + Vector3.Distance(prev, p);
				prev = p;
			}
			sectionTable[s] = table;
			length += table[DIVISION];
		}
		sectionStart[sections] = length;
		isMaked = true;
	}

	// 全体のレートを区間と区間内レートに変換する(範囲外は端に丸める)
	public void GetAllRateToSectionRate(float rate, out int section, out float sectionRate)
	{
		int sections = sectionTable.Length;
		if (sections == 0)
		{
			section = 0;
			sectionRate = 0f;
			return;
		}
		float dist = Mathf.Clamp01(rate) * length;
		section = 0;
		// Walks to the last section that starts at or before dist. E.g. sections of lengths 4 and
		// 6 with rate 0.5 give dist 5, section 1 and d 1.
		while (section < sections - 1 && sectionStart[section + 1] <= dist)
		{
			++section;
		}
		float[] table = sectionTable[section];
		float d = dist - sectionStart[section];
		int i = 1;
		while (i < DIVISION && table[i] < d)
		{
			++i;
		}
		float span = table[i] - table[i - 1];
		// Interpolates linearly between the two bracketing samples. A zero-length span from
		// repeated points gives t 0 instead of dividing by zero.
		float t = (span > 0f) ? Mathf.Clamp01((d - table[i - 1]) / span) : 0f;
		sectionRate = (i - 1 + t) / DIVISION;
	}

	public Vector3 GetPoint(float rate)
	{
		int section;
		float sectionRate;
		GetAllRateToSectionRate(rate, out section, out sectionRate);
		return GetPoint(section, sectionRate);
	}

	public Vector3 GetSlope(float rate)
	{
		int section;
		float sectionRate;
		GetAllRateToSectionRate(rate, out section, out sectionRate);
		return GetSlope(section, sectionRate);
	}

	public Vector3 GetPoint(int section, float t)
	{
		Vector3 p0, p1, p2, p3;
		GetControl(section, out p0, out p1, out p2, out p3);
		float t2 = t * t;
		float t3 = t2 * t;
		return (p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * t2 + (p1 * 3f - p0 - p2 * 3f + p3) * t3) * 0.5f;
	}

	// 接線(正規化していない)
	public Vector3 GetSlope(int section, float t)
	{
		Vector3 p0, p1, p2, p3;
		GetControl(section, out p0, out p1, out p2, out p3);
		return ((p2 - p0) + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (2f * t) + (p1 * 3f - p0 - p2 * 3f + p3) * (3f * t * t)) * 0.5f;
	}

	// 端の区間は端点を延長した仮想点を使う
	void GetControl(int section, out Vector3 p0, out Vector3 p1, out Vector3 p2, out Vector3 p3)
	{
		int last = posTbl.Length - 1;
		// Out-of-range sections are clamped to the first or last one. With a single point, p1 and
		// p2 are the same point.
		section = Mathf.Clamp(section, 0, Mathf.Max(last - 1, 0));
		p1 = posTbl[section];
		p2 = posTbl[Mathf.Min(section + 1, last)];
		p0 = (section > 0) ? posTbl[section - 1] : p1 * 2f - p2;
		p3 = (section + 2 <= last) ? posTbl[section + 2] : p2 * 2f - p1;
	}
}
