using System;

namespace SYTAREX.UI.Misc
{
	/// <summary>
	/// An angle in radians.
	/// </summary>
	public struct Angle
	{
		private double _radians;

		public static explicit operator double(Angle angle)
		{
			return angle._radians;
		}

		public static explicit operator Angle(double radians)
		{
			Angle angle;
			angle._radians = radians;
			return angle;
		}

		/// <summary>
		/// Rounds to the nearest multiple of π/4, e.g. 0.5 gives π/4.
		/// </summary>
		public static double GetNearestEigth(double radians)
		{
			return Math.Round(radians / (Math.PI / 4)) * (Math.PI / 4);
		}
	}
}
