/*
 * Top-level view model that builds the shared Core and the four panel view models around it, and
 * exposes the window title, the modem type and the adapter status. The tree view model is also
 * handed to the work area and the top menu. Adapter presence starts from the enumerator and then
 * follows core events and modem changes. The title is raised again whenever the modem type or the
 * MB03 port changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Valnevia.Swift.RCD.BLE.CrutchMessages;
using Valnevia.Swift.RCD.BLE.Extensions;
using Valnevia.Swift.RCD.BLE.Model;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03;
using Valnevia.Swift.RCD.BLE.Model.Commands;
using Valnevia.Swift.RCD.BLE.Model.Hope;
using Valnevia.Swift.RCD.BLE.Model.HopeSql;
using Valnevia.Swift.RCD.BLE.Properties;
using Valnevia.Swift.RCD.BLE.ViewModel.FactoryMode;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Valnevia.Swift.RCD.BLE.ViewModel
{
    public class MainViewModel : ObservableObject, IMainViewModel
    {
        private bool _isBLEAdapterExist;

        public MainViewModel(bool isFactoryMode, IStoredProcExecuter storedProcExecuter, IBleEnumerator bleEnumerator, IDpConfigurer dpConfigurer, IMb03Scanner mb03Scanner)
        {
            // The modem type is read from settings once here; later changes reach this class only
            // through ModemChanged.
            _core = new Core(isFactoryMode, storedProcExecuter, bleEnumerator, dpConfigurer, mb03Scanner, MySettings.Instance.SelectedModemType);
            Tree = new LeftTreeViewModel(_core);
            Commands = new RightCommandsViewModel(_core);
            WorkArea = new WorkAreaViewModel(_core, Tree);
            TopMenu = new TopMenuViewModel(Tree);
            // The initial value comes from BleEnumerator.
            // Later values come from core events and BleEnumerator.
            IsBLEAdapterPresent = _core.BleEnumerator.IsAdapterAvailable;
            ModemType = MySettings.Instance.SelectedModemType;

            _core.BleAvailableChanged += _core_BleAvailableChanged;
            MySettings.Instance.ModemChanged += Instance_ModemChanged;
            MySettings.Instance.Mb03ComPortNameChanged += Instance_Mb03ComPortNameChanged;
        }



        /// <summary>
        /// The title is the app name, the modem name in parentheses, and in factory mode the
        /// factory label in square brackets.
        /// </summary>
        public string Title => $"{Resources.Title_AppName} ({GetModemName()}) {(HopeMode.IsFactoryMode ? " [" + Resources.FactoryMode + "]" : "")}";
        public TopMenuViewModel TopMenu { get; }
        public LeftTreeViewModel Tree { get; }
        public RightCommandsViewModel Commands { get; }
        public WorkAreaViewModel WorkArea { get; }
        public bool IsBLEAdapterPresent
        {
            get => _isBLEAdapterExist;
            private set => SetProperty(ref _isBLEAdapterExist, value);
        }
        public ModemType ModemType { get; private set; }

        private void _core_BleAvailableChanged(object sender, bool e)
        {
            IsBLEAdapterPresent = e;
        }

        private void Instance_ModemChanged(object sender, ModemType e)
        {
            // ModemType has a plain setter, so its notification is raised by hand.
            ModemType = e;
            OnPropertyChanged(nameof(ModemType));
            // After a modem switch, adapter presence is read again from the enumerator rather than
            // waiting for a core event.
            IsBLEAdapterPresent = _core.BleEnumerator.IsAdapterAvailable;
            OnPropertyChanged(nameof(Title));
        }

        private void Instance_Mb03ComPortNameChanged(object sender, string e)
        {
            OnPropertyChanged(nameof(Title));
        }

        private string GetModemName()
        {
            // The MB03 entry also shows the configured COM port; any other modem type is shown as
            // three dashes.
            return MySettings.Instance.SelectedModemType switch
            {
                ModemType.WinRt => "Windows Driver",
                ModemType.Mb03 => $"{Resources.MB03} {MySettings.Instance.Mb03ComPortName}",
                _ => "---",
            };
        }

        /// <summary>
        /// A private property named like a field that holds the core every panel shares.
        /// </summary>
        private Core _core { get; }
    }
}
