/*
 * Binds each threshold of a measure to a register monitor and converts between measure units and
 * the monitor's raw values. ThresholdsBase.Add looks up the threshold actions entry for the
 * measure's value definition, takes the monitor number from it, and then takes that monitor from
 * the device. Meter-specific subclasses call Add in their constructors to build their fixed set of
 * thresholds. Threshold reads its low and high values from the monitor's thresholds array, scales
 * them by the measure's DotPosition, and writes both back on every change. IsEnabled points the
 * monitor at the measure and either installs or clears its action sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Swift.Model.Objects.Devices.Measures.MonitorMeasures;
using VELRENIA.Model.DLMS;
using static Valnevia.Swift.Model.Objects.Devices.Utils.Actions;

namespace Valnevia.Swift.Model.Objects.Devices.Monitoring
{
    /// <summary>
    /// Low and high threshold of a measure, kept in the register monitor that the threshold actions
    /// file assigns to the measure. Values are in the measure's units (the raw value times its
    /// scaler); the defaults stand until the monitor's thresholds are read.
    /// </summary>
    public class Threshold
    {
        /// <summary>
        /// Lo and Hi return these until the monitor holds more threshold values than the requested
        /// index.
        /// </summary>
        private readonly double _defaultLo;
        private readonly double _defaultHi;

        internal Threshold(Measure measure, RegisterMonitor monitor, double defaultLo = 0, double defaultHi = 0)
        {
            Measure = measure ?? throw new ArgumentNullException(nameof(measure));
            Monitor = monitor ?? throw new ArgumentNullException(nameof(monitor));
            _defaultLo = defaultLo;
            _defaultHi = defaultHi;
        }

        public Measure Measure { get; }

        public RegisterMonitor Monitor { get; }

        public double Lo
        {
            get => Get(0, _defaultLo);
            // The other bound is read back first and rewritten too, because the array holds both.
            // Before the monitor is read, Hi here is the default.
            set => Monitor.SetThresholdValues(ValueType, ToRaw(value), ToRaw(Hi));
        }

        public double Hi
        {
            get => Get(1, _defaultHi);
            set => Monitor.SetThresholdValues(ValueType, ToRaw(Lo), ToRaw(value));
        }

        /// <summary>The monitor watches the measure and runs actions when it crosses a threshold.</summary>
        public bool IsEnabled
        {
            get
            {
                var actions = Monitor.Actions;
                // Enabled needs two things: the monitor watches this measure's value address, and
                // at least one of its two action sets is defined.
                return Monitor.MonitoredValue == Measure.Value.Address && !(actions.LoActions.Undefined && actions.HiActions.Undefined);
            }
            set
            {
                // Setting false still points the monitor at this measure. Only the action sets are
                // cleared, to empty ones.
                Monitor.MonitoredValue = Measure.Value.Address;
                var expected = value ? MeasureThresholdActions.FindActions(Measure.Value.Address.ToValueDefinition()) : null;
                Monitor.Actions = expected == null
                    ? new RegisterMonitorActions(new ActionSet(), new ActionSet())
                    : new RegisterMonitorActions(expected.LoActions, expected.HiActions);
            }
        }

        /// <summary>
        /// A value type that is still Null, because it has not been read, is treated as double-long
        /// when thresholds are written.
        /// </summary>
        private DataType ValueType => Measure.ValueType.Value == DataType.Null ? DataType.DoubleLong : Measure.ValueType.Value;

        private double Get(int index, double defaultValue)
        {
            var values = Monitor.ThresholdValues;
            // The raw value is multiplied by the scaler multiplier. With a scaler of -1
            // (DotPosition 0.1), a raw 2200 reads as 220.
            return values.Count > index ? values[index] * Measure.DotPosition.Value : defaultValue;
        }

        /// <summary>
        /// This is the inverse of Get, rounded to the nearest integer. For example, 220.04 with
        /// DotPosition 0.1 gives 2200.4, stored as 2200.
        /// </summary>
        private long ToRaw(double value) => (long)Math.Round(value / Measure.DotPosition.Value);
    }

    /// <summary>
    /// Thresholds of a meter, each bound to the register monitor of its measure.
    /// </summary>
    public abstract class ThresholdsBase : BaseObject
    {
        /// <summary>
        /// Filled only by Add, in the order the subclass constructors call it.
        /// </summary>
        private readonly List<Threshold> _thresholds = new List<Threshold>();

        protected ThresholdsBase(MeterDevice device) : base(device.DeviceObject)
        {
            Device = device;
        }

        public MeterDevice Device { get; }

        public IReadOnlyList<Threshold> AllThresholds => _thresholds;

        protected Threshold Add(Measure measure) => Add(measure, 0, 0);

        protected Threshold Add(Measure measure, double lo, double hi)
        {
            // A measure cannot be bound, and NotSupportedException is thrown, if it has no entry
            // in the threshold actions table or if its monitor number is not among the device's
            // register monitors.
            var actions = MeasureThresholdActions.FindActions(measure.Value.Address.ToValueDefinition())
                ?? throw new NotSupportedException($"Не найдено соответствие для измерения '{measure.Value.Address}'");
            var monitor = Device.RegisterMonitors.FirstOrDefault(m => m.Number == actions.ValueDefinition.LoadControlMonitorNum)
                ?? throw new NotSupportedException($"Нет монитора {actions.ValueDefinition.LoadControlMonitorNum} для измерения '{measure.Value.Address}'");
            var threshold = new Threshold(measure, monitor, lo, hi);
            _thresholds.Add(threshold);
            return threshold;
        }
    }

    /// <summary>Thresholds of the meter's event log.</summary>
    public abstract class EventThresholds : ThresholdsBase
    {
        protected EventThresholds(MeterDevice device) : base(device)
        {
        }
    }

    /// <summary>Event thresholds of the C05 meter.</summary>
    public class C05EventThresholds : EventThresholds
    {
        internal C05EventThresholds(ValneviaC05 device) : base(device)
        {
            // Only the event thresholds take defaults, from the C05 default table. The relay
            // thresholds below use 0 for both bounds.
            var defaults = Utils.DefaultThresholdValues.ValneviaC05;
            U = Add(device.Measures.Ua, defaults.U.Lo, defaults.U.Hi);
            I = Add(device.Measures.Ia, defaults.I.Lo, defaults.I.Hi);
            PowerPEInstant = Add(device.Measures.PowerPEInstant, defaults.PowerPEInstant.Lo, defaults.PowerPEInstant.Hi);
            Idiff = Add(device.Measures.Idiff, defaults.IDiff.Lo, defaults.IDiff.Hi);
            T = Add(device.Measures.T, defaults.T.Lo, defaults.T.Hi);
        }

        public readonly Threshold U;
        public readonly Threshold I;
        public readonly Threshold PowerPEInstant;
        public readonly Threshold Idiff;
        public readonly Threshold T;
    }

    /// <summary>Power management thresholds of a three-phase meter.</summary>
    public abstract class ThreePhaseRelayThresholds : ThresholdsBase
    {
        /// <summary>
        /// Both three-phase meters share this set. The measures are passed separately so that each
        /// subclass supplies its own measures object.
        /// </summary>
        protected ThreePhaseRelayThresholds(ThreePhaseMeterDevice device, Measures.ThreePhaseMeasures measures) : base(device)
        {
            // Each Add throws if the device has no monitor for its measure, so construction fails
            // as a whole for a meter that lacks any one of these.
            Ua = Add(measures.Ua);
            Ub = Add(measures.Ub);
            Uc = Add(measures.Uc);
            MagneticField = Add(measures.MagneticField);
            PowerPEInstant = Add(measures.PowerPEInstant);
            PowerPEaInstant = Add(measures.PowerPEaInstant);
            PowerPEbInstant = Add(measures.PowerPEbInstant);
            PowerPEcInstant = Add(measures.PowerPEcInstant);
            PowerPE = Add(measures.PowerPE);
            PowerPEa = Add(measures.PowerPEa);
            PowerPEb = Add(measures.PowerPEb);
            PowerPEc = Add(measures.PowerPEc);
        }

        public Threshold Ua { get; }
        public Threshold Ub { get; }
        public Threshold Uc { get; }
        public Threshold MagneticField { get; }
        public Threshold PowerPEInstant { get; }
        public Threshold PowerPEaInstant { get; }
        public Threshold PowerPEbInstant { get; }
        public Threshold PowerPEcInstant { get; }
        public Threshold PowerPE { get; }
        public Threshold PowerPEa { get; }
        public Threshold PowerPEb { get; }
        public Threshold PowerPEc { get; }
    }

    /// <summary>Power management thresholds of the C04 meter.</summary>
    public class C04RelayThresholds : ThreePhaseRelayThresholds
    {
        internal C04RelayThresholds(ValneviaC04 device) : base(device, device.Measures)
        {
        }
    }

    /// <summary>Power management thresholds of the C07 meter.</summary>
    public class C07RelayThresholds : ThreePhaseRelayThresholds
    {
        internal C07RelayThresholds(ValneviaC07 device) : base(device, device.Measures)
        {
        }
    }

    /// <summary>Power management thresholds of the C05 meter.</summary>
    public class C05RelayThresholds : ThresholdsBase
    {
        /// <summary>
        /// This is a smaller set than the three-phase meters use: it has Idiff and no per-phase
        /// power thresholds.
        /// </summary>
        internal C05RelayThresholds(ValneviaC05 device) : base(device)
        {
            Ua = Add(device.Measures.Ua);
            PowerPE = Add(device.Measures.PowerPE);
            PowerPEInstant = Add(device.Measures.PowerPEInstant);
            MagneticField = Add(device.Measures.MagneticField);
            Idiff = Add(device.Measures.Idiff);
        }

        public Threshold Ua { get; }
        public Threshold PowerPE { get; }
        public Threshold PowerPEInstant { get; }
        public Threshold MagneticField { get; }
        public Threshold Idiff { get; }
    }
}
