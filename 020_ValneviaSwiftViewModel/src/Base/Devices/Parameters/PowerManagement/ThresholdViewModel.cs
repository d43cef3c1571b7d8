/*
 * Presents one monitored measure's threshold settings across several devices at once, holding one
 * Threshold source per device for the same measure address. Reads come from the first source and
 * writes go to every source, scaled between display and stored units by Coefficient. AddSource and
 * RemoveSource subscribe to and unsubscribe from each source's monitor and measure change events.
 * Any such change re-raises the bound properties, while edits made through the setters also raise
 * ChangedByUser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices.Monitoring;
using Thread.Utils;

namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters.PowerManagement
{
    public class ThresholdViewModel : ViewModelBase
    {
        private readonly List<Threshold> _thresholdSources;
        private readonly bool _onePhaseMeter;

        internal ThresholdViewModel(ParameterAddress measureAddress, bool onePhaseMeter)
        {
            MeasureAddress = measureAddress ?? throw new ArgumentNullException(nameof(measureAddress));
            _thresholdSources = new List<Threshold>();
            _onePhaseMeter = onePhaseMeter;
            // A coefficient of 1 shows stored values unchanged until a caller sets another scale.
            Coefficient = 1;
        }

        public ParameterAddress MeasureAddress { get; }
        public string MeasureName => GetMeasureName();
        public string Units => GetMeasureUnits();
        /// <summary>
        /// The displayed value is the first source's raw measure times Coefficient, or 0 when no
        /// source is attached.
        /// </summary>
        public double Value => GetCurrentValue() * Coefficient;
        public double Coefficient { get; set; }

        public double HiThreshold
        {
            get => GetHiThreshold();
            set
            {
                // Negative input is clamped to 0 before scaling. For example, with Coefficient
                // 1000 an entry of 5 stores 0.005 in each source, and the getter shows 0.005 ×
                // 1000 = 5.
                SetHiThreshold((value >= 0) ? value : 0);
                NotifyChangedByUser();
            }
        }

        public double LoThreshold
        {
            get => GetLoThreshold();
            set
            {
                SetLoThreshold((value >= 0) ? value : 0);
                NotifyChangedByUser();
            }
        }

        public bool? IsEnabled
        {
            get => GetIsEnabled();
            set
            {
                // Assigning null throws InvalidOperationException from Nullable.Value. The getter
                // itself never yields null.
                SetIsEnabled(value.Value);
                NotifyChangedByUser();
            }
        }

        public bool CanEditThresholds => GetCanEditThresholds();

        public event EventHandler<TypedEventArgs<ThresholdViewModel>> ChangedByUser;

        internal void AddSource(Threshold threshold)
        {
            if (threshold == null) throw new ArgumentNullException(nameof(threshold));
            threshold.Monitor.Changed += OnThresholdChanged;
            threshold.Measure.Value.Changed += OnValueChanged;
            // Both handlers are attached before the source joins the list, and RemoveSource must
            // receive the same instance to detach them.
            _thresholdSources.Add(threshold);
            NotifyChanges();
        }

        internal void RemoveSource(Threshold threshold)
        {
            threshold.Monitor.Changed -= OnThresholdChanged;
            threshold.Measure.Value.Changed -= OnValueChanged;
            _thresholdSources.Remove(threshold);
            NotifyChanges();
        }

        private void OnValueChanged(object sender, ParameterChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Value));
        }

        private bool GetCanEditThresholds()
        {
            // Returns false with no sources. Otherwise every source's measure must be neither bad
            // nor uncertain.
            return _thresholdSources.Count > 0
                ? _thresholdSources.All(t => t.Measure.ValueType.IsBadValue == false &&
                                             t.Measure.ValueType.IsUncertainValue == false)
                : false;
        }

        private void NotifyChangedByUser()
        {
            // Raised only from the property setters, so changes arriving from the model refresh
            // bindings without reporting a user edit.
            if (ChangedByUser != null)
            {
                new TypedEventArgs<ThresholdViewModel>(this).Raise(this, ref ChangedByUser);
            }
        }

        private bool GetIsEnabled()
        {
            // With no sources the group reads as disabled. With several devices, only the first
            // source's flag is shown.
            if (!_thresholdSources.Any()) {
                return false;
            }

            return _thresholdSources[0].IsEnabled;
        }

        private void SetIsEnabled(bool value)
        {
            foreach (var threshold in _thresholdSources)
            {
                threshold.IsEnabled = value;
            }
        }

        private void SetLoThreshold(double value)
        {
            foreach (var threshold in _thresholdSources)
            {
                threshold.Lo = value / Coefficient;
            }
        }

        private double GetLoThreshold()
        {
            if (!_thresholdSources.Any()) {
                return 0;
            }

            return _thresholdSources[0].Lo * Coefficient;
        }

        private void SetHiThreshold(double value)
        {
            foreach (var threshold in _thresholdSources)
            {
                threshold.Hi = value / Coefficient;
            }
        }

        private double GetHiThreshold()
        {
            if (!_thresholdSources.Any()) {
                return 0;
            }

            return _thresholdSources[0].Hi * Coefficient;
        }

        private void OnThresholdChanged(object sender, ParameterChangedEventArgs e)
        {
            NotifyChanges();
        }

        /// <summary>
        /// Any source change can alter what the first source reports or whether editing is allowed,
        /// so every derived property is refreshed together.
        /// </summary>
        private void NotifyChanges()
        {
            RaisePropertyChanged(nameof(Value));
            RaisePropertyChanged(nameof(IsEnabled));
            RaisePropertyChanged(nameof(HiThreshold));
            RaisePropertyChanged(nameof(LoThreshold));
            RaisePropertyChanged(nameof(CanEditThresholds));
        }

        private string GetMeasureName()
        {
            return MeasureAddress.
                ToMeasure().
                GetFullName(_onePhaseMeter);
        }

        private string GetMeasureUnits()
        {
            return MeasureAddress.ToMeasure().GetUnits();
        }

        private double GetCurrentValue()
        {
            return _thresholdSources.Any() ? _thresholdSources[0].Measure.Value.Value : 0;
        }
    }


}
