using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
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
        private readonly MainViewModel _mainvm;
        private readonly ISwiftCore _core;
        private readonly PowerUserProfileViewModel _default;
        private PowerUserProfileViewModel _selectedProfile;
        private DeviceWorkItemViewModel _deviceType;
        private RelayCommand<string> _saveProfileCommand;
        private RelayCommand _removeProfileCommand;

        internal PowerUserProfilesViewModel(MainViewModel mainvm, ISwiftCore core)
        {
            _mainvm = mainvm ?? throw new ArgumentNullException(nameof(mainvm));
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

        /// <summary>The parameter is the new profile's name; it keeps the groups shown now.</summary>
        public ICommand SaveProfileCommand => _saveProfileCommand ??
            (_saveProfileCommand = new RelayCommand<string>(SaveProfile, name => _deviceType != null && !string.IsNullOrWhiteSpace(name)));

        public ICommand RemoveProfileCommand => _removeProfileCommand ??
            (_removeProfileCommand = new RelayCommand(RemoveProfile, () => !IsDefault));

        internal void SelectDeviceType(DeviceWorkItemViewModel deviceType)
        {
            _deviceType = deviceType;
        }

        internal void SaveProfile(string name)
        {
            // The search terms of the shown groups ('!' key), as the configuration's filter takes them.
            var filter = _deviceType.GroupsParameters.Where(g => g.IsVisible).Select(g => "!" + g.Name).ToArray();
            var profile = new PowerUserProfileViewModel(name, _core.PowerUserProfiles.Add(name, filter));
            Profiles.Add(profile);
            SelectedProfile = profile;
        }

        private void RemoveProfile()
        {
            var profile = _selectedProfile;
            _core.PowerUserProfiles.Remove(profile.Profile);
            SelectedProfile = _default;
            Profiles.Remove(profile);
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
