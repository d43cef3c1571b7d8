/*
 * Base for a set of threshold view models, one per measure address, which derived classes register
 * through Add. Devices are then attached or detached as a whole. For each registered measure, the
 * device's threshold with the same address becomes, or stops being, a source of that view model.
 * User edits on any child are forwarded through this class's ChangedByUser, with the child as
 * sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects.Devices;
using Thread.Utils;

namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters.PowerManagement
{
    public class ThresholdsViewModelBase : ViewModelBase
    {
        private bool _isVisible;
        private readonly List<ThresholdViewModel> _thresholds;
        private readonly bool _onePhaseMeter;

        internal ThresholdsViewModelBase(bool onePhaseMeter)
        {
            _thresholds = new List<ThresholdViewModel>();
            _onePhaseMeter = onePhaseMeter;
        }

        public IEnumerable<ThresholdViewModel> Thresholds => _thresholds;

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                // Raises PropertyChanged only when the value actually changes.
                if (_isVisible != value)
                {
                    _isVisible = value;
                    RaisePropertyChanged();
                }
            }
        }

        public event EventHandler<TypedEventArgs<ThresholdViewModel>> ChangedByUser;

        internal void AddDevice(MeterDevice device)
        {
            // Only view models registered before this call receive the device's thresholds. A
            // measure the device lacks is skipped.
            foreach (var viewmodel in _thresholds)
            {
                var treshold = GetSourceThreshold(device, viewmodel.MeasureAddress);
                if (treshold != null)
                {
                    viewmodel.AddSource(treshold);
                }
            }
        }

        internal void RemoveDevice(MeterDevice device)
        {
            foreach (var viewmodel in _thresholds)
            {
                // Uses the same address lookup as AddDevice to find the source to detach.
                var treshold = GetSourceThreshold(device, viewmodel.MeasureAddress);
                if (treshold != null)
                {
                    viewmodel.RemoveSource(treshold);
                }
            }
        }

        protected ThresholdViewModel Add(ThresholdViewModel threshold)
        {
            _thresholds.Add(threshold);
            threshold.ChangedByUser += OnThesholdChangedByUser;
            return threshold;
        }

        protected ThresholdViewModel Add(ParameterAddress measureAddress)
        {
            return Add(new ThresholdViewModel(measureAddress, _onePhaseMeter));
        }

        private static Model.Objects.Devices.Monitoring.Threshold GetSourceThreshold(MeterDevice device, ParameterAddress measureAddress)
        {
            // Matches on the measure value's address and takes the first hit. Returns null when
            // the device has no threshold for that measure.
            return device.PowerManagement.Thresholds.AllThresholds.
                FirstOrDefault(t => t.Measure.Value.Address == measureAddress);
        }

        private void OnThesholdChangedByUser(object sender, TypedEventArgs<ThresholdViewModel> e)
        {
            if (ChangedByUser != null)
            {
                e.Raise(sender, ref ChangedByUser);
            }
        }
    }

}
