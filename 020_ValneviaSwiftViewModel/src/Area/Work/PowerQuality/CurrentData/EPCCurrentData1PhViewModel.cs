/*
 * Keeps a bindable collection of per-device current-data record view models in step with a device
 * selection. SelectedItems cleans up and removes records for deselected devices, adds records for
 * newly selected ones, then points First at the head of the list. Addresses holds a fixed list of
 * five parameter addresses built at construction. Cleanup cascades to every held record before the
 * base cleanup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects.Devices;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;

namespace Valnevia.Swift.ViewModel.Area.Work.PowerQuality.CurrentData
{
    public class EPCCurrentData1PhViewModel : ViewModelBase
    {
        private ObservableCollection<EPCCurrentData1PhRecordViewModel> _items;

        # region Implements Properties
        public ObservableCollection<EPCCurrentData1PhRecordViewModel> Items
        {
            get => _items;
            set
            {
                // Skips the change notification when the same collection is assigned again.
                if (_items == value)
                {
                    return;
                }

                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        public IEnumerable<ParameterAddress> Addresses => _addresses;

        private EPCCurrentData1PhRecordViewModel _first;
        public EPCCurrentData1PhRecordViewModel First
        {
            get => _first;
            set
            {
                // Skips the change notification when the same record is assigned again.
                if (_first == value)
                {
                    return;
                }

                _first = value;
                RaisePropertyChanged(() => First);
            }
        }
        # endregion

        public override void Cleanup()
        {
            // Each record's own cleanup runs before the base cleanup.
            foreach (var item in _items)
            {
                item.Cleanup();
            }
            base.Cleanup();
        }

        private readonly IEnumerable<ParameterAddress> _addresses;

        #region .ctors

        internal EPCCurrentData1PhViewModel()
        {
            _items = new ObservableCollection<EPCCurrentData1PhRecordViewModel>();

            // Built once in the constructor and never replaced, so Addresses returns the same
            // sequence every time.
            _addresses = new List<ParameterAddress>
            {
                ParameterFactory.Create("CID=1;LN=1.0.128.59.1.255;Att=2"),
                ParameterFactory.Create("CID=1;LN=1.0.128.60.1.255;Att=2"),
                ParameterFactory.Create("CID=1;LN=1.0.128.61.1.255;Att=2"),
                ParameterFactory.Create("CID=1;LN=1.0.128.62.1.255;Att=2"),
                ParameterFactory.Create("CID=1;LN=1.0.128.63.1.255;Att=2"),
            };
        }
        #endregion

        internal void SelectedItems(IEnumerable<ValneviaC05> newDevices, IEnumerable<ValneviaC05> oldDevices)
        {
            foreach (var device in oldDevices)
            {
                // Records are matched through Device.Equals, and the first match is the one
                // removed.
                var item = _items.FirstOrDefault(i => i.Device.Equals(device));
                item?.Cleanup();
                // Changes to the collection run on the UI dispatcher because the
                // ObservableCollection raises change events to bound UI.
                DispatcherHelper.UIDispatcher.Invoke(() => _items.Remove(item));
            }

            foreach (var device in newDevices)
                DispatcherHelper.UIDispatcher.Invoke(() => _items.Add(new EPCCurrentData1PhRecordViewModel(device, device.PowerQualityIndices.CurrentData)));

            // First changes only when records remain. After every record is removed, First keeps
            // its previous value.
            if (_items.Any())
                First = _items.FirstOrDefault();
        }
    }
}
