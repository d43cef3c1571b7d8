/*
 * Wraps a set of device records in item view models ordered by serial number and exposes them as a
 * read-only sequence for binding.
 */
using System.Collections.Generic;
using System.Linq;
using Valnevia.Swift.Model.Objects.Devices.NetMap;
using GalaSoft.MvvmLight;

namespace Valnevia.Swift.ViewModel.Area.Work.NetMap
{
    public class NetMapDuplicatesViewModel : ViewModelBase
    {
        private NetMapDuplicateItemViewModel[] _duplicates;

        public NetMapDuplicatesViewModel(IEnumerable<DeviceRecord> duplicates)
        {
            // The array is a one-time snapshot, so later changes to the source sequence are not
            // reflected.
            _duplicates = duplicates.OrderBy(d => d.SerialNumber)
                .Select(d => new NetMapDuplicateItemViewModel(d))
                .ToArray();
        }

        public IEnumerable<NetMapDuplicateItemViewModel> Duplicates => _duplicates;
    }
}
