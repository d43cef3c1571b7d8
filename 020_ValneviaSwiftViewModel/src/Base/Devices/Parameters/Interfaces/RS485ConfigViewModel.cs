/*
 * Exposes the data-bits, stop-bits and parity fields of one encoded RS485 configuration value as
 * integer indexes for binding. Each setter reads the current config, changes one field and assigns
 * the whole config back through Value. Any change to the underlying parameter re-raises all three
 * index properties. Cleanup detaches from the parameter.
 */
using System;
using Valnevia.Swift.Model.Objects.Devices.Interfaces;

namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters.Interfaces
{
    public class RS485ConfigViewModel : CompositedParameterViewModel
    {
        private readonly AggregatedEncodedParameterViewModel<int, RS485Config> _config;

        internal RS485ConfigViewModel(AggregatedEncodedParameterViewModel<int, RS485Config> parameter) : base(parameter)
        {
            _config = parameter;
            _config.ValueChanged += OnConfigChanged;
        }

        /// <summary>
        /// Removes the ValueChanged subscription made in the constructor, so the parameter no
        /// longer calls into this view model.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            _config.ValueChanged -= OnConfigChanged;
        }

        public int DataBitsIndex
        {
            get { return (int) _config.TypedValue.DataBits; }
            // The index is cast straight to the enum, so index 0 maps to the enum member whose
            // numeric value is 0. The same holds for the other two indexes.
            set
            {
                var config = _config.TypedValue;
                config.DataBits = (DataBits) value;
                _config.Value = config;
                RaisePropertyChanged();
            }
        }

        public int StopBitsIndex
        {
            get { return (int) _config.TypedValue.StopBits; }
            set
            {
                var config = _config.TypedValue;
                config.StopBits = (StopBits) value;
                _config.Value = config;
                RaisePropertyChanged();
            }
        }

        public int ParityIndex
        {
            get { return (int) _config.TypedValue.Parity; }
            set
            {
                var config = _config.TypedValue;
                config.Parity = (Parity) value;
                _config.Value = config;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Any change to the config may alter any of its fields, so all three indexes are refreshed
        /// together.
        /// </summary>
        private void OnConfigChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(DataBitsIndex));
            RaisePropertyChanged(nameof(StopBitsIndex));
            RaisePropertyChanged(nameof(ParityIndex));
        }
    }
}
