/*
 * Exposes one device byte-array parameter as a log of prolonged power-quality events,
 * deserializing the stored table into ProlongedEvent records on demand. The constructor registers
 * the parameter and subscribes to its changes, then builds six child objects that each receive
 * this log. A change of the parameter is forwarded as this object's own Changed event.
 */
using System;
using System.Collections.Generic;
using Grid;
using Valnevia.Swift.Model.Core;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.ThreePhase
{
	public class ProlongedStatisticsEventLog : BaseObject
	{
		private TypedParameter<byte[]> _data;

		public ProlongedStatisticsEventLog(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
			: base(device.SourceObject)
		{
			Device = device;

			// The properties dictionary must contain this exact key, and the registered parameter
			// supplies both the raw bytes and Address.
			_data = AddParameter<byte[]>(device, properties["CID=7;LN=0.0.21.0.142.255;Att=2"]);
			_data.Changed += OnDataChanged;

			VoltageDeviations = new VoltageDeviations(this);
			FrequencyDeviations = new FrequencyDeviations(this);
			K2 = new K2(this);
			K0 = new K0(this);
			VoltageSteadyDeviations = new VoltageSteadyDeviations(this);
			Durations = new Durations(this);
		}

		/// <summary>
		/// This is a lazy iterator, so nothing is deserialized until enumeration starts, and each
		/// new enumeration decodes the bytes again; null or empty data yields no records.
		/// </summary>
		public IEnumerable<ProlongedEvent> Records()
		{
			if (_data.Value != null && _data.Value.Length > 0)
			{
				using (var ms = new System.IO.MemoryStream(_data.Value))
				{
					var biFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new global::VELRENIA.Model.DLMS.TableBinder() };

					var table = (global::VELRENIA.Model.DLMS.Table)biFormatter.Deserialize(ms);

					foreach (var r in table.Rows)
					{
						yield return new ProlongedEvent(r);
					}
				}
			}
		}

		public Device Device { get; }
		public Valnevia.Swift.Model.DLMS.ParameterAddress Address => _data.Address;

		public VoltageDeviations VoltageDeviations { get; }

		public FrequencyDeviations FrequencyDeviations { get; }

		public K2 K2 { get; }

		public K0 K0 { get; }

		public VoltageSteadyDeviations VoltageSteadyDeviations { get; }

		public Durations Durations { get; }

		public event EventHandler<TypedEventArgs<ProlongedStatisticsEventLog>> Changed;

		private void OnDataChanged(object sender, ParameterChangedEventArgs e)
		{
			if (Changed != null)
			{
				new TypedEventArgs<ProlongedStatisticsEventLog>(this).Raise(this, ref Changed);
			}
		}
	}
}
