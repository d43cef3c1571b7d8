using System;
using System.Collections.Generic;
using Grid;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects.Devices.Measures.MonitorMeasures;
using VELRENIA.Model.DLMS;

namespace Valnevia.Swift.Model.Objects.Devices.Measures
{
    /// <summary>
    /// The measured values of a meter that thresholds and power management watch; each is
    /// attribute 2 of a register, looked up by its DLMS address in the device's properties.
    /// </summary>
    public class Measures : BaseObject
    {
        private readonly List<Measure> _all = new List<Measure>();

        internal Measures(MeterDevice device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device.DeviceObject)
        {
            Device = device ?? throw new ArgumentNullException(nameof(device));
            Ua = AddMeasure(properties, "CID=3;LN=1.0.32.7.0.255;Att=2");
            Ia = AddMeasure(properties, "CID=3;LN=1.0.31.7.0.255;Att=2");
            PowerPEInstant = AddMeasure(properties, "CID=3;LN=1.0.1.7.0.255;Att=2");
            PowerPE = AddMeasure(properties, "CID=3;LN=1.0.1.5.0.255;Att=2");
            T = AddMeasure(properties, "CID=3;LN=0.0.96.9.0.255;Att=2");
            MagneticField = AddMeasure(properties, "CID=3;LN=0.0.128.9.15.255;Att=2");
        }

        public MeterDevice Device { get; }

        public IReadOnlyList<Measure> All => _all;

        public Measure Ua { get; }

        public Measure Ia { get; }

        /// <summary>Instant active power.</summary>
        public Measure PowerPEInstant { get; }

        /// <summary>Active power averaged over the last period.</summary>
        public Measure PowerPE { get; }

        /// <summary>Temperature inside the meter.</summary>
        public Measure T { get; }

        /// <summary>Intensity of the magnetic field at the meter.</summary>
        public Measure MagneticField { get; }

        public Measure IntensityMagneticField => MagneticField;

        /// <summary>A measure's value is read with the scaler it is shown by.</summary>
        internal void TuneReadingList(HashSet<ParameterAddress> parameters)
        {
            foreach (var measure in _all.Where(m => parameters.Contains(m.Value.Address)))
                parameters.Add(measure.DotPosition.Address);
        }

        /// <summary>Adds the value, value type and scaler parameters of the register attribute <paramref name="key"/>.</summary>
        protected internal Measure AddMeasure(IReadOnlyDictionary<string, IPropertyBase> properties, string key)
        {
            var address = ParameterFactory.Create(key);
            var measure = new Measure(
                AddParameter<double>(Device, properties[key]),
                AddParameter<DataType>(Device, properties[Measure.ValueTypeKey(address)]),
                AddParameter<byte[], double>(Device, properties[Measure.ScalerKey(address)], Measure.DecodeScaler));
            _all.Add(measure);
            return measure;
        }
    }

    /// <summary>
    /// Measures of a three-phase meter: the values of phases B and C beside those of phase A.
    /// </summary>
    public class ThreePhaseMeasures : Measures
    {
        internal ThreePhaseMeasures(MeterDevice device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device, properties)
        {
            Ub = AddMeasure(properties, "CID=3;LN=1.0.52.7.0.255;Att=2");
            Uc = AddMeasure(properties, "CID=3;LN=1.0.72.7.0.255;Att=2");
            Ib = AddMeasure(properties, "CID=3;LN=1.0.51.7.0.255;Att=2");
            Ic = AddMeasure(properties, "CID=3;LN=1.0.71.7.0.255;Att=2");
            PowerPEaInstant = AddMeasure(properties, "CID=3;LN=1.0.21.7.0.255;Att=2");
            PowerPEbInstant = AddMeasure(properties, "CID=3;LN=1.0.41.7.0.255;Att=2");
            PowerPEcInstant = AddMeasure(properties, "CID=3;LN=1.0.61.7.0.255;Att=2");
            PowerPEa = AddMeasure(properties, "CID=3;LN=1.0.21.5.0.255;Att=2");
            PowerPEb = AddMeasure(properties, "CID=3;LN=1.0.41.5.0.255;Att=2");
            PowerPEc = AddMeasure(properties, "CID=3;LN=1.0.61.5.0.255;Att=2");
        }

        public Measure Ub { get; }
        public Measure Uc { get; }
        public Measure Ib { get; }
        public Measure Ic { get; }
        public Measure PowerPEaInstant { get; }
        public Measure PowerPEbInstant { get; }
        public Measure PowerPEcInstant { get; }
        public Measure PowerPEa { get; }
        public Measure PowerPEb { get; }
        public Measure PowerPEc { get; }
    }

    /// <summary>Measures of the C04 meter.</summary>
    public class ValneviaC04Measures : ThreePhaseMeasures
    {
        internal ValneviaC04Measures(ValneviaC04 device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device, properties)
        {
        }
    }

    /// <summary>Measures of the C07 meter.</summary>
    public class ValneviaC07Measures : ThreePhaseMeasures
    {
        internal ValneviaC07Measures(ValneviaC07 device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device, properties)
        {
        }
    }
}
