/*
 * Holds voltage-interruption counts in an array of exactly ColumnsCount ints, read through named
 * properties by index constants, plus a separate Maximum value. Add merges another instance into
 * this one element by element and leaves Maximum unchanged.
 */
using System;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.RandomStatistics
{
	public class VoltageInterruptionData
	{
		public const int ColumnsCount = 8;

		public const int t_0_5_index = 0;
		public const int t_1_index   = 1;
		public const int t_5_index   = 2;
		public const int t_20_index  = 3;
		public const int t_60_index  = 4;
		public const int t_180_index = 5;
		public const int t_index     = 6;

		private readonly int[] _data;
		
		public VoltageInterruptionData(int[] data, int maximum)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			if (data.Length != ColumnsCount)
			{
				throw new ArgumentOutOfRangeException("data");
			}

			// Stored by reference, so Add also changes the array the caller passed in.
			_data = data;

			Maximum = maximum;
		}

		public int t_0_5
		{
			get { return _data[t_0_5_index]; }
		}

		public int t_1
		{
			get { return _data[t_1_index]; }
		}

		public int t_5
		{
			get { return _data[t_5_index]; }
		}

		public int t_20
		{
			get { return _data[t_20_index]; }
		}

		public int t_60
		{
			get { return _data[t_60_index]; }
		}

		public int t_180
		{
			get { return _data[t_180_index]; }
		}

		public int t
		{
			get { return _data[t_index]; }
		}

		/// <summary>
		/// Add does not touch this value, so code that merges instances has to combine maxima
		/// itself through the internal setter.
		/// </summary>
		public int Maximum { get; internal set; }

		internal void Add(VoltageInterruptionData right)
		{
			// Example: counts {2,0,1,0,0,0,0,0} plus {1,1,0,0,0,0,0,0} leave {3,1,1,0,0,0,0,0} in
			// this instance.
			for (int i = 0; i < _data.Length; i++)
			{
				_data[i] += right._data[i];
			}
		}
	}
}
