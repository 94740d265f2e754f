/*
 * Evaluates a cubic Bezier curve at t, using the first four points of the array as its control
 * points.
 */
using UnityEngine;

public static class BezierExtension
{
	/// 4点の3次ベジェ曲線上の点
	public static Vector2 CubicBezier2(this Vector2[] p, float t)
	{
		float u = 1f - t;
		float a = u * u * u, b = 3f * u * u * t, c = 3f * u * t * t, d = t * t * t;
		return new Vector2(a * p[0].x + b * p[1].x + c * p[2].x + d * p[3].x, a * p[0].y + b * p[1].y + c * p[2].y + d * p[3].y);
	}
}
