/*
 * Static helpers for degree and radian conversion and linear range mapping, used by the camera and
 * fade code.
 */
using UnityEngine;

namespace App.Enemies
{
	public class MathUtil
	{
		public MathUtil()
		{
		}
		
		// double角度をfloat角度に変換
		public static float DegreesToRadians(double degrees)
		{
			return (float)(degrees/180*System.Math.PI);
		}
		
		// float角度をdouble角度に変換
		public static double RadiansToDegrees(float radians)
		{
			return radians*180f/System.Math.PI;
		}
		
		// 線形補完関数
		public static float RemapRange(float inMin, float inMax, float outMin, float outMax, float value)
		{
			float range /*範囲*/, diff /*差*/;
			diff = outMax - outMin;
			range = inMax - inMin;
			// A zero or inverted input range returns outMin, so nothing is divided by zero.
			if (range < 0.00005f) {
				return outMin;
			}
			// Not clamped: RemapRange(0, 30, 1, 0, 15) gives 0.5, and a value past inMax goes
			// beyond outMax.
			return diff / range * (value - inMin) + outMin;
		}
	}
}
