using System;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Core.Config.PowerUser;
using Valnevia.Swift.ViewModel.Base.Devices;
using CommonStrings = Common.Strings.Properties.Resources;

namespace Valnevia.Swift.ViewModel.Base.ConfigProfiles
{
    /// <summary>
    /// The power user's view profiles of the device configuration: the default one (free filter)
    /// and the saved ones of the core's profiles manager, each keeping the groups it shows.
    /// </summary>
    public class PowerUserProfilesViewModel : ViewModelBase
    {
        private readonly ISwiftCore _core;
        private readonly PowerUserProfileViewModel _default;
        private PowerUserProfileViewModel _selectedProfile;

        internal PowerUserProfilesViewModel(MainViewModel mainvm, ISwiftCore core)
        {
            _core = core ?? throw new ArgumentNullException(nameof(core));
            _default = new PowerUserProfileViewModel(CommonStrings.All, null);
            Profiles = new ObservableCollection<PowerUserProfileViewModel>(
                new[] { _default }.Concat(_core.PowerUserProfiles.Profiles.Select(p => new PowerUserProfileViewModel(p.Name, p))));
            _selectedProfile = _default;
        }

        public ObservableCollection<PowerUserProfileViewModel> Profiles { get; }

        public PowerUserProfileViewModel SelectedProfile
        {
            get => _selectedProfile;
            set
            {
                if (Set(ref _selectedProfile, value ?? _default))
                    RaisePropertyChanged(nameof(IsDefault));
            }
        }

        public bool IsDefault => ReferenceEquals(_selectedProfile, _default);

        /// <summary>The saved profiles hold no device type: the same list serves every model.</summary>
        internal void SelectDeviceType(DeviceWorkItemViewModel deviceType)
        {
        }
    }

    /// <summary>
    /// A view profile of the list; the default one has no saved profile.
    /// </summary>
    public class PowerUserProfileViewModel
    {
        internal PowerUserProfileViewModel(string name, Profile profile)
        {
            Name = name;
            Profile = profile;
        }

        public string Name { get; }

        public Profile Profile { get; }
    }
}
