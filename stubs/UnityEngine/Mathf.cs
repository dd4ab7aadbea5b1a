// Stand-in for the Unity engine's Mathf and Matrix4x4. It is not the Unity engine: only the members
// the projector scripts use.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180;

		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
	}

	/// <summary>A 4x4 matrix; m{row}{column}.</summary>
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;
	}
}
