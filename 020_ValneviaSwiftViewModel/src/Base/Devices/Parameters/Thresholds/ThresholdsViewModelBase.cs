/*
 * Base for per-model threshold groups: subclasses register ThresholdViewModel rows through Add,
 * and each row is keyed by the address of its measured value. When meter devices are added to or
 * removed from the group, each row looks up the device threshold with the same measure address and
 * attaches or detaches it as a source. Devices that are not meters, and meters lacking a threshold
 * with a given address, leave those rows unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Monitoring;
using Valnevia.Swift.ViewModel.Base.Devices.Parameters.PowerManagement;
using Valnevia.Swift.ViewModel.Command;
using DLMS_DATA_TYPE = VELRENIA.Model.DLMS.DataType;

namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters.Thresholds
{
    public class ThresholdsViewModelBase : ParametersGroupViewModel
    {
        private readonly List<ThresholdViewModel> _thresholds;
        /// <summary>
        /// Passed to every row created by Add, so it must be set before subclass constructors call
        /// Add; the base constructor ensures this.
        /// </summary>
        private readonly bool _onePhaseMeter;

        internal ThresholdsViewModelBase(MeterDevice device, CommandsViewModel commands, MainViewModel mainvm, bool onePhaseMeter)
            : base(commands, mainvm)
        {
            Name = global::Common.Strings.Properties.Resources.Thresholds;
            _thresholds = new List<ThresholdViewModel>();
            _onePhaseMeter = onePhaseMeter;
        }

        public IEnumerable<ThresholdViewModel> Thresholds
        {
            get { return _thresholds; }
        }

        internal override void AddDevices(IEnumerable<Device> devices)
        {
            base.AddDevices(devices);

            // The Where filter keeps only meter devices, so the cast in the foreach cannot fail.
            foreach (MeterDevice device in devices.Where(d => d is MeterDevice))
            {
                AddDevice(device);
            }
        }

        internal override void RemoveDevices(IEnumerable<Device> devices)
        {
            base.RemoveDevices(devices);

            foreach (MeterDevice device in devices.Where(d => d is MeterDevice))
            {
                RemoveDevice(device);
            }
        }

        protected ThresholdViewModel Add(ThresholdViewModel threshold)
        {
            _thresholds.Add(threshold);
            return threshold;
        }

        protected ThresholdViewModel Add(Threshold threshold)
        {
            // The row is keyed by the measured value's address; AddDevice and RemoveDevice later
            // use that key to find matching thresholds on each device.
            var vm = Add(new ThresholdViewModel(threshold.Measure.Value.Address, _onePhaseMeter));
            // Creates aggregated parameters for the threshold's measure (value, data type, dot
            // position) and its monitor's raw data blocks; the returned objects are not kept here.
            CreateAggregatedTypedParameter<double>(threshold.Measure.Value);
            CreateAggregatedTypedParameter<DLMS_DATA_TYPE>(threshold.Measure.ValueType);
            CreateAggregatedEncodedParameter<byte[], double>(threshold.Measure.DotPosition, null);
            CreateAggregatedTypedParameter<byte[]>(threshold.Monitor.ThresholdsData);
            CreateAggregatedTypedParameter<byte[]>(threshold.Monitor.ActionsData);
            CreateAggregatedTypedParameter<byte[]>(threshold.Monitor.MonitoredValueData);
            return vm;
        }

        private static Threshold GetSourceThreshold(MeterDevice device, ParameterAddress measureAddress)
        {
            // Returns null when the device has no threshold with this address; the first match
            // wins if several share it.
            return device.EventThresholds.AllThresholds.FirstOrDefault(t => t.Measure.Value.Address == measureAddress);
        }

        /// <summary>
        /// For each registered row, attaches the matching threshold of the device as a source; rows
        /// with no match get nothing from this device.
        /// </summary>
        private void AddDevice(MeterDevice device)
        {
            foreach (var threshold in _thresholds)
            {
                Threshold sourceThreshold = GetSourceThreshold(device, threshold.MeasureAddress);
                if (sourceThreshold != null)
                {
                    threshold.AddSource(sourceThreshold);
                }
            }
        }

        /// <summary>
        /// Mirrors AddDevice, using the same address lookup to find and detach the device's
        /// threshold from each row.
        /// </summary>
        private void RemoveDevice(MeterDevice device)
        {
            foreach (var threshold in _thresholds)
            {
                Threshold sourceThreshold = GetSourceThreshold(device, threshold.MeasureAddress);
                if (sourceThreshold != null)
                {
                    threshold.RemoveSource(sourceThreshold);
                }
            }
        }
    }
}
