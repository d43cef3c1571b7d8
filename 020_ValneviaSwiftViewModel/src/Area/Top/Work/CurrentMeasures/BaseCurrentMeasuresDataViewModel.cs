/*
 * Holds the current-measurement rows for one meter. Derived classes register typed parameter view
 * models, which go into one flat parameter list and are grouped into Records rows. The read
 * command sends the addresses of every registered parameter to the shared commands. The group
 * header joins the device name with the time stamp of the first parameter in the list, refreshed
 * when that parameter's value changes.
 */
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.ViewModel.Area.Work.CurrentMeasures;
using Valnevia.Swift.ViewModel.Base.Devices;
using Valnevia.Swift.ViewModel.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Valnevia.Swift.ViewModel.Base.Devices.Parameters;
using Valnevia.Swift.ViewModel.Command;

namespace Valnevia.Swift.ViewModel.Area.Top.Work.CurrentMeasures
{
    public class BaseCurrentMeasuresDataViewModel : ViewModelBase
    {
        protected MeterDevice _device;
        /// <summary>
        /// Every parameter added through either helper goes here; its order sets which one supplies
        /// the time stamp and the order of the addresses read.
        /// </summary>
        private readonly ICollection<ParameterViewModel> _parameters;
        private RelayCommand _readCommand;
        private CommandsViewModel _commands;

        internal BaseCurrentMeasuresDataViewModel(MeterDevice device, CommandsViewModel commands)
        {
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
            _device = device ?? throw new ArgumentNullException(nameof(device));
            _parameters = new Collection<ParameterViewModel>();
            
            Records = new ObservableCollection<RecordCurrentMeasures>();
            Name = $"{_device.Channel.Name} - {_device.NameOrAddress()}";
        }

        public MeterDevice Device => _device;
        /// <summary>
        /// GroupName has no backing field and TimeStamp raises no change notification, so
        /// TimeStampValueChanged raises the GroupName change to make bindings read it again.
        /// </summary>
        public string GroupName => $"{Name} : {TimeStamp}";
        public string Name { get; private set; }
        public string TimeStamp { get; private set; }
        
        public ObservableCollection<RecordCurrentMeasures> Records { get; }

        public ICommand ReadCommand => _readCommand ?? (_readCommand = new RelayCommand(Read));

        private void Read()
        {
            // Includes addresses from CreateTypedParameterViewModel as well as those added through
            // AddRecordCurrentMeasures.
            _commands.ReadParameters(_device, GetParameterAddress());
        }

        protected void AddRecordCurrentMeasures(string parameterName, params TypedParameterViewModel<double>[] values)
        {
            foreach (var value in values.Where(x => x != null))
            {
                // Only a value added while the list is empty is subscribed and sets TimeStamp;
                // later values never update it.
                if (_parameters.Count == 0)
                {
                    value.ValueChanged += TimeStampValueChanged;
                    TimeStamp = value.TimeStamp.ToLocalTime().ToString("dd/MM/yyyy HH:mm:ss", 
                        System.Globalization.CultureInfo.CurrentCulture);
                }
                _parameters.Add(value);
            }

            // Null entries were skipped above but the full array, nulls included, is passed to the
            // row.
            Records.Add(new RecordCurrentMeasures(parameterName, values));
        }

        void TimeStampValueChanged(object sender, EventArgs e)
        {
            // Reads the first parameter in the list, whichever parameter raised the event.
            TimeStamp = _parameters.FirstOrDefault().TimeStamp.ToLocalTime().ToString("dd/MM/yyyy HH:mm:ss", 
                System.Globalization.CultureInfo.CurrentCulture);

            RaisePropertyChanged(nameof(GroupName));
        }

        protected void AddRecordCurrentMeasures(params TypedParameterViewModel<double>[] values)
        {
            foreach (var value in values.Where(x => x != null))
            {
                if (_parameters.Count == 0)
                {
                    value.ValueChanged += TimeStampValueChanged;
                    TimeStamp = value.TimeStamp.ToLocalTime().ToString("dd/MM/yyyy HH:mm:ss", 
                        System.Globalization.CultureInfo.CurrentCulture);
                }
                _parameters.Add(value);
            }

            // The row name is the NameWithUnits of the first non-null value, or null when every
            // value is null.
            Records.Add(new RecordCurrentMeasures(values.FirstOrDefault(x => x != null)?.NameWithUnits, values));
        }

        protected TypedParameterViewModel<T> CreateTypedParameterViewModel<T>(TypedParameter<T> parameter)
        {
            // Registering here makes the parameter part of the read request without creating a row
            // for it.
            var pvm = parameter.CreateTypedParameter();
            _parameters.Add(pvm);
            return pvm;
        }

        internal IEnumerable<ParameterAddress> GetParameterAddress()
        {
            // The query is deferred, so it reflects the parameter list at the time the caller
            // enumerates it.
            return _parameters.Select(x => x.ParameterAddress);
        }
    }
}
