using System;
using System.Drawing;

namespace SYTAREX.UI.Misc
{
	/// <summary>
	/// A three-dimensional rotation: the direction it tilts towards and how far, up to π/2.
	/// </summary>
	public struct Roll
	{
		public static readonly Roll Empty = new Roll();

		private Angle _direction;
		private Angle _amount;

		public Roll(Angle direction, Angle amount)
		{
			_direction = direction;
			_amount = amount;
		}

		public Angle RollDirection
		{
			get { return _direction; }
			set { _direction = value; }
		}

		public Angle RollAmount
		{
			get { return _amount; }
			set { _amount = value; }
		}

		public static double Square(double value)
		{
			return value * value;
		}

		/// <summary>
		/// The point on a dial of the given radius centred at (radius, radius): the amount π/2
		/// lies on the rim, in the roll direction.
		/// </summary>
		public Point MapToCircle(double radius)
		{
			double distance = radius * (double)_amount / (Math.PI / 2);
			return new Point((int)Math.Round(radius + distance * Math.Cos((double)_direction)), (int)Math.Round(radius + distance * Math.Sin((double)_direction)));
		}

		public static bool operator ==(Roll a, Roll b)
		{
			return (double)a._direction == (double)b._direction && (double)a._amount == (double)b._amount;
		}

		public static bool operator !=(Roll a, Roll b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return obj is Roll && this == (Roll)obj;
		}

		public override int GetHashCode()
		{
			return ((double)_direction).GetHashCode() ^ ((double)_amount).GetHashCode();
		}
	}
}
