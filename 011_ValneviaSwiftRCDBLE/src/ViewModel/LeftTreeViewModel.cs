/*
 * Maintains the device list shown in the tree: one DeviceViewModel per device reported by the
 * core, plus a filtered subset that matches the search text. Devices holds every view model and
 * FilteredDevices is the bound subset. An addition updates both at once, while a removal goes
 * through the CollectionChanged handler of Devices, which also drops the item from the filtered
 * list and calls Cleanup. Changing SearchString updates the filtered list by difference instead of
 * clearing it. Selection changes are passed on through SelectionChanged, and a removed device that
 * was selected is deselected.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Valnevia.Swift.RCD.BLE.CrutchMessages;
using Valnevia.Swift.RCD.BLE.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Valnevia.Swift.RCD.BLE.ViewModel
{
    public class LeftTreeViewModel : ObservableObject
    {
        private readonly ICore _core;
        private DeviceViewModel _selectedItem;
        private string _searchString;

        /// <summary>
        /// Items added by a search change are appended at the end, so this order can differ from
        /// Devices.
        /// </summary>
        public ObservableCollection<DeviceViewModel> FilteredDevices { get; } = new();

        public LeftTreeViewModel(ICore core)
        {
            _core = core;
            Devices = new ObservableCollection<DeviceViewModel>();
            Devices.CollectionChanged += OnDevicesCollectionChanged;

            _core.DeviceAdded += OnDeviceAdded;
            _core.DeviceRemoved += OnDeviceRemoved;
        }

        private ObservableCollection<DeviceViewModel> Devices { get; }

        internal event EventHandler<DeviceViewModel> SelectionChanged;

        public DeviceViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                // SetProperty returns false for an unchanged value, so SelectionChanged fires only
                // on a real change; the value may be null.
                if (SetProperty(ref _selectedItem, value))
                    SelectionChanged?.Invoke(this, value);
            }
        }

        public string SearchString
        {
            get => _searchString;
            set
            {
                SetProperty(ref _searchString, value);
                // The filter is reapplied even when the text did not change.
                ApplySearchString();
            }
        }

        internal bool TryGetSelectedItem(out DeviceViewModel device)
        {
            device = SelectedItem;
            return device != null;
        }

        internal Task ClearList()
        {
            return DispatcherHelper.Instance.RunAsync(() =>
            {
                // Items are removed one at a time from a snapshot instead of with Clear, because a
                // Reset notification throws in OnDevicesCollectionChanged, while each Remove also
                // cleans up the view model and drops it from the filtered list.
                var devices = Devices.ToArray();
                foreach (var vm in devices)
                    Devices.Remove(vm);
            });
        }

        private void OnDeviceAdded(object sender, Device e)
        {
            //NOTICE(2025-11-01): Устройство добавляется в список
            //асинхронно с задержкой ~3с.
            //Это требует размещать здесь событие вызова диалога
            //пользователю, в том числе диалога ошибки заполнения
            //регистров перед записью.
            //Поэтому здесь должен быть вызов без асинхронного диспетчера
            //через метод .Invoke.
            //Если это не так, то сообщение с регистром придёт пользователю в 3с после событий
            //которые вызвали нажатие пользователем кнопки записи параметров приборов. 

            DispatcherHelper.Instance.Invoke(() =>
            {
                // The filter test uses the search text current at the moment the device arrives.
                var deviceVm = new DeviceViewModel(e, _core, MySettings.Instance);
                Devices.Add(deviceVm);

                if (IsSearched(e))
                    FilteredDevices.Add(deviceVm);
            });
        }

        private void OnDeviceRemoved(object sender, Device e)
        {
            DispatcherHelper.Instance.RunAsync(() =>
            {
                // Looks the view model up by Device equality; a device that is not in the list is
                // ignored.
                var targetVm = Devices.FirstOrDefault(x => x.BaseDevice.Equals(e));
                if (targetVm is null)
                    return;

                Devices.Remove(targetVm);

                // Clearing the selection raises SelectionChanged with null.
                if (SelectedItem is not null && SelectedItem.Equals(targetVm))
                    SelectedItem = null;
            });
        }

        private void OnDevicesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
                throw new NotImplementedException();
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                var removedItems = e.OldItems;
                if (removedItems is null)
                    return;

                // This removal path is the only one that takes an item out of FilteredDevices and
                // calls Cleanup on it.
                removedItems.Cast<DeviceViewModel>()
                    .ToList()
                    .ForEach(x =>
                    {
                        FilteredDevices.Remove(x);
                        x.Cleanup();
                    });

            }
        }

        /// <summary>
        /// A null or empty search matches every device. Otherwise the text is searched, ignoring
        /// case under the current culture, as a substring of the Name and then of the Mac.
        /// </summary>
        private bool IsSearched(Device device)
        {
            if (string.IsNullOrEmpty(SearchString))
                return true;

            if (device.Identity.Name.Contains(SearchString, StringComparison.CurrentCultureIgnoreCase))
                return true;

            if (device.Identity.Mac.Contains(SearchString, StringComparison.CurrentCultureIgnoreCase))
                return true;

            return false;
        }

        private void ApplySearchString()
        {
            // Example: Devices holds A, B and C, the filtered list holds A, and the new text
            // matches B and C. Then A is removed, and B and C are added.
            var devicesToAdd = Devices.Where(x => IsSearched(x.BaseDevice)).ToArray();
            var devicesToRemove = Devices.Except(devicesToAdd).ToArray();
            // Devices already shown are skipped, so they keep their place and are not duplicated.
            var devicesToAddWithCycleOptimization = devicesToAdd.Except(FilteredDevices).ToArray();

            foreach (var deviceVm in devicesToRemove)
                FilteredDevices.Remove(deviceVm);

            foreach (var deviceVm in devicesToAddWithCycleOptimization)
                FilteredDevices.Add(deviceVm);
        }
    }
}
