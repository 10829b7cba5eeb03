using UnityEngine;

namespace GARRAREX.AppiumSupport
{
	/// <summary>
	/// A point on the display, in pixels from the top-left, as an automation driver reports it.
	/// </summary>
	public struct Point
	{
		public float X;
		public float Y;

		public Point(float x, float y)
		{
			X = x;
			Y = y;
		}

		public static explicit operator Point(Vector2 vector)
		{
			return new Point(vector.x, vector.y);
		}

		public override string ToString()
		{
			return "(" + X + ", " + Y + ")";
		}
	}
}
