/*
 * Parses one table row of random statistics into a timestamp and three data blocks. Column 0 is
 * converted to a date. Columns 1 and 2 each hold an XML-serialised DlmsArrayItem that is flattened
 * into a rows-by-columns table of ints. Column 3 holds a flat array of interruption counts and
 * column 4 a single maximum. A row without column 3 gets an all-zero interruption block.
 */
using System;
using System.Xml.Serialization;
using VELRENIA.Model.DLMS;
using VELRENIA.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.RandomStatistics
{
	public class RandomEvent
	{
		private const int TimestampIndex = 0;
		private const int OvervoltageIndex = 1;
		private const int VoltageFallIndex = 2;
		private const int VoltageInterruptionIndex = 3;
		private const int VoltageInterruptionMaxDurationIndex = 4;

		public RandomEvent(global::VELRENIA.Model.DLMS.Table.Row r)
		{
			Timestamp = ExtractTimestamp(r);
			Overvoltage = ExtractOvervoltageData(r);
			VoltageFall = ExtractVoltageFallData(r);
			VoltageInterruption = ExtractVoltageInterruptionData(r);
		}

		public DateTime Timestamp { get; }

		public OvervoltageData Overvoltage { get; }

		public VoltageFallData VoltageFall { get; }
		public VoltageInterruptionData VoltageInterruption { get; }

		/// <summary>
		/// Allocates every inner array so callers can assign cells directly;
		/// CreateTable&lt;int&gt;(2, 3) gives two zero-filled arrays of length 3.
		/// </summary>
		internal static T[][] CreateTable<T>(int rowsCount, int columnsCount)
		{
			var t = new T[rowsCount][];

			for (var i = 0; i < rowsCount; i++)
			{
				t[i] = new T[columnsCount];
			}

			return t;
		}

		private DateTime ExtractTimestamp(global::VELRENIA.Model.DLMS.Table.Row r)
		{
			var v = r[TimestampIndex];
			v.TryToDateTime(out var r1);
			return r1;
		}

		private OvervoltageData ExtractOvervoltageData(global::VELRENIA.Model.DLMS.Table.Row r)
		{
			var v = r[OvervoltageIndex];
			var xs = new XmlSerializer(typeof(DlmsArrayItem));
			var sr = new System.IO.StringReader(v);
			var a = (DlmsArrayItem)xs.Deserialize(sr);

			var rows = a.Items.Count;
			// The column count comes from the first row only and is used for every row; each row's
			// values sit one level down, under its first child item.
			var columns = a.Items[0].Items[0].Items.Count;

			var values = CreateTable<int>(rows, columns);

			for (var i = 0; i < rows; i++)
			{
				for (var j = 0; j < columns; j++)
				{
					// int.Parse throws FormatException on a non-numeric value, so one bad cell
					// stops the whole event from being built.
					values[i][j] = int.Parse(a.Items[i].Items[0].Items[j].Value);
				}
			}

			return new OvervoltageData(values);
		}

		private VoltageFallData ExtractVoltageFallData(global::VELRENIA.Model.DLMS.Table.Row r)
		{
			var v = r[VoltageFallIndex];
			var xs = new XmlSerializer(typeof(DlmsArrayItem));
			var sr = new System.IO.StringReader(v);
			var a = (DlmsArrayItem)xs.Deserialize(sr);

			var rows = a.Items.Count;
			var columns = a.Items[0].Items[0].Items.Count;

			var values = CreateTable<int>(rows, columns);

			for (var i = 0; i < rows; i++)
			{
				for (var j = 0; j < columns; j++)
				{
					values[i][j] = int.Parse(a.Items[i].Items[0].Items[j].Value);
				}
			}

			return new VoltageFallData(values);
		}

		private VoltageInterruptionData ExtractVoltageInterruptionData(global::VELRENIA.Model.DLMS.Table.Row r)
		{
			// Rows with three or fewer columns have no interruption data; a zero-filled array of
			// ColumnsCount items and a maximum of 0 are returned instead, so callers never get
			// null.
			if (r.Count <= VoltageInterruptionIndex)
			{
				return new VoltageInterruptionData(new int[VoltageInterruptionData.ColumnsCount], 0);
			}

			var v = r[VoltageInterruptionIndex];
			var xs = new XmlSerializer(typeof(DlmsArrayItem));
			var sr = new System.IO.StringReader(v);
			var a = (DlmsArrayItem)xs.Deserialize(sr);

			// Unlike the other two blocks, this array is flat: each item's Value is one count, and
			// the VoltageInterruptionData constructor rejects any item count other than its
			// ColumnsCount.
			var columns = a.Items.Count;

			var values = new int[columns];

			for (var j = 0; j < columns; j++)
			{
				values[j] = int.Parse(a.Items[j].Value);
			}

			var maximum = int.Parse(r[VoltageInterruptionMaxDurationIndex]);

			return new VoltageInterruptionData(values, maximum);
		}
	}
}
