/*
 * Exposes a device byte-array parameter as a log of random power-quality events and folds those
 * events into summaries. Records decodes the stored table into RandomEvent items, and each summary
 * property re-reads all records on every access, so its cost grows with the log size. Parameter
 * changes surface through Changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grid;
using Valnevia.Swift.Model.Core;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.RandomStatistics
{
	public class RandomStatisticsEventLog : BaseObject
	{
		private TypedParameter<byte[]> _data;

		public RandomStatisticsEventLog(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
			: base(device.SourceObject)
		{
			Device = device;

			_data = AddParameter<byte[]>(device, properties["CID=7;LN=0.0.21.0.143.255;Att=2"]);
			_data.Changed += OnDataChanged;
		}

		/// <summary>
		/// Null or empty bytes yield an empty sequence; otherwise the table is deserialized anew on
		/// each enumeration, and nothing runs until enumeration starts.
		/// </summary>
		public IEnumerable<RandomEvent> Records()
		{
			if (_data.Value != null && _data.Value.Length > 0)
			{
				using (var ms = new System.IO.MemoryStream(_data.Value))
				{
					var biFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new global::VELRENIA.Model.DLMS.TableBinder() };

					var table = (global::VELRENIA.Model.DLMS.Table)biFormatter.Deserialize(ms);

					foreach (var r in table.Rows)
					{
						yield return new RandomEvent(r);
					}
				}
			}
		}

		public OvervoltageData OvervoltageSummary
		{
			get
			{
				// The four rows match the four overvoltage bands that Inc adds; with no records
				// the freshly created table is returned unchanged.
				var summary = new OvervoltageData(RandomEvent.CreateTable<int>(4, 6));

				var records = Records().ToArray();

				if (records.Length == 0)
				{
					return summary;
				}
				
				foreach (var record in records)
				{
					Inc(summary, record.Overvoltage);
				}

				return summary;
			}
		}

		public VoltageFallData VoltageFallSummary
		{
			get
			{
				// The five rows match the five voltage-fall bands added in Inc.
				var summary = new VoltageFallData(RandomEvent.CreateTable<int>(5, 6));

				var records = Records().ToArray();

				if (records.Length == 0)
				{
					return summary;
				}

				foreach (var record in records)
				{
					Inc(summary, record.VoltageFall);
				}

				return summary;
			}
		}

		public VoltageInterruptionData VoltageInterruptionSummary
		{
			get
			{
				var summary = new VoltageInterruptionData(new int[VoltageInterruptionData.ColumnsCount], 0);

				var records = Records().ToArray();

				if (records.Length == 0)
				{
					return summary;
				}

				foreach (var record in records)
				{
					// Accumulates this record's interruption counts into the running totals.
					summary.Add(record.VoltageInterruption);

					// Keeps the largest record maximum, so maxima 3, 7 and 5 leave 7, provided the
					// starting value is lower.
					if (summary.Maximum < record.VoltageInterruption.Maximum)
					{
						summary.Maximum = record.VoltageInterruption.Maximum;
					}

				}

				return summary;
			}
		}

		public Device Device { get; }

		public event EventHandler<TypedEventArgs<RandomStatisticsEventLog>> Changed;

		/// <summary>
		/// Forwards the parameter change only when someone has subscribed.
		/// </summary>
		private void OnDataChanged(object sender, ParameterChangedEventArgs e)
		{
			if (Changed != null)
			{
				new TypedEventArgs<RandomStatisticsEventLog>(this).Raise(this, ref Changed);
			}
		}

		/// <summary>
		/// Adds one record's per-band counts into the running summary, field by field.
		/// </summary>
		private void Inc(OvervoltageData summary, OvervoltageData overvoltage)
		{
			summary.U_120.Add(overvoltage.U_120);
			summary.U_140.Add(overvoltage.U_140);
			summary.U_160.Add(overvoltage.U_160);
			summary.U_180.Add(overvoltage.U_180);
		}

		private void Inc(VoltageFallData summary, VoltageFallData voltageFall)
		{
			summary.U_0.Add(voltageFall.U_0);
			summary.U_10.Add(voltageFall.U_10);
			summary.U_40.Add(voltageFall.U_40);
			summary.U_70.Add(voltageFall.U_70);
			summary.U_85.Add(voltageFall.U_85);
		}

		public Valnevia.Swift.Model.DLMS.ParameterAddress Address => _data.Address;
	}
}
