/*
 * Lets the user choose between a local address-space file and a remote Sunrise server, then opens
 * the start window for that choice. The path, the mode and the server details are kept in
 * Settings, which also seed the fields at construction. Run saves the choice and shows StartView
 * with a StartViewModel built from either the file path or the Sunrise settings. It then sets
 * Visible false, which raises NeedClose as well.
 */
namespace Valnevia.Swift.Wpf.ViewModel
{
	using System.IO;
	using GalaSoft.MvvmLight;
	using GalaSoft.MvvmLight.CommandWpf;
	using System.Windows;
	using System.Windows.Input;
	using Common.Strings.Properties;
	using Model;
	using Dialogs;
	using Valnevia.Swift.Strings.Properties;
	using Valnevia.Swift.Wpf.View;
	using Grid;

	public class SelectWorkModeViewModel : ViewModelBase
	{
		private string _addressSpacePath;
		private bool _visible;
		private StartView _startView;
		private RelayCommand _runCommand;
		private RelayCommand _selectDatabaseCommand;
		private RelayCommand _setRemoteAddressCommand;
		private RelayCommand _closeCommand;
		private bool _localMode;

		public SelectWorkModeViewModel()
		{
			_addressSpacePath = Settings.LastAddressSpacePath;
			_localMode = Settings.LocalMode;
			_visible = true;
		}

		public string AddressSpacePath
		{
			get
			{
				if (IsInDesignMode) return @"C:\Users\Public\Documents\Valnevia\Swift\AddressSpace.xml";
				return _addressSpacePath;
			}
			set
			{
				if (_addressSpacePath != value)
				{
					_addressSpacePath = value;
					RaisePropertyChanged("AddressSpacePath");
				}
			}
		}

		/// <summary>
		/// Shows a no-data text while the host is blank or the port is zero. Otherwise it shows
		/// host, port and the saved channel name: host h and port 5000 give "h:5000" followed by
		/// the channel.
		/// </summary>
		public string RemoteAddressSpacePath =>
			string.IsNullOrWhiteSpace(Settings.Sunrise.Host) || Settings.Sunrise.Port == 0
				? Common.Strings.Properties.Resources.NoData
				: $"{Settings.Sunrise.Host}:{Settings.Sunrise.Port}, канал '{Settings.Sunrise.ChannelName}'";

		public bool LocalMode
		{
			get { return _localMode; }
			set
			{
				if (_localMode != value)
				{
					_localMode = value;
					RaisePropertyChanged("LocalMode");
				}
			}
		}

		public bool Visible
		{
			get { return _visible; }
			set
			{
				if (_visible != value)
				{
					_visible = value;
					RaisePropertyChanged("Visible");
					RaisePropertyChanged("NeedClose");
				}
			}
		}

		public bool NeedClose => !Visible;

		/// <summary>
		/// Each command is created on first access and then reused.
		/// </summary>
		public ICommand SelectDatabaseCommand => _selectDatabaseCommand
												 ?? (_selectDatabaseCommand = new RelayCommand(SelectDatabase));

		public ICommand SetRemoteAddressCommand => _setRemoteAddressCommand
												 ?? (_setRemoteAddressCommand = new RelayCommand(SetRemoteAddress));

		public ICommand RunCommand => _runCommand ?? (_runCommand = new RelayCommand(Run, CanRun));

		public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new RelayCommand(Close));

		internal void Run()
		{
			Settings.LocalMode = LocalMode;
			Settings.LastAddressSpacePath = AddressSpacePath;

			_startView = new StartView();

			if (LocalMode)
				_startView.DataContext = new StartViewModel(AddressSpacePath);
			else
				_startView.DataContext = new StartViewModel(Settings.Sunrise);

			_startView.Show();
			Visible = false;
		}

		/// <summary>
		/// Local mode needs a path to an existing file. Remote mode needs a non-blank host and a
		/// non-zero port, and the channel is not checked.
		/// </summary>
		private bool CanRun()
		{
			return LocalMode
				? (!string.IsNullOrWhiteSpace(AddressSpacePath) && File.Exists(AddressSpacePath))
				: (!string.IsNullOrWhiteSpace(Settings.Sunrise.Host) && Settings.Sunrise.Port != 0);
		}

		private void Close()
		{
			Visible = false;
		}

		/// <summary>
		/// Host and port are saved as soon as the connection dialog is confirmed, even if the
		/// channel dialog is then cancelled. Only a chosen channel switches the mode to remote.
		/// </summary>
		private void SetRemoteAddress()
		{
			using (var vm = new SunriseConnectionConfigViewModel())
			{
				vm.StartConnectionStateCheck();
				if (Service.ShowModal(null, vm, vm.Title, MessageBoxButton.OKCancel, vm.Config) == MessageBoxResult.OK)
				{
					Settings.Sunrise.Host = vm.Host;
					Settings.Sunrise.Port = vm.Port;

					var sunriseChannel = SelectChannel();
					if (sunriseChannel != null)
					{
						LocalMode = false;
						Settings.Sunrise.ChannelId = sunriseChannel.Id;
						Settings.Sunrise.ChannelName = sunriseChannel.Name;
					}
				}
				// Raised on every path, since Settings may have changed even when no channel was
				// chosen.
				RaisePropertyChanged("RemoteAddressSpacePath");
			}
		}

		private SunriseChannelViewModel SelectChannel()
		{
			using (var vm = new SelectSunriseChannelViewModel())
			{
				// The selection is read before the using block disposes the dialog's view model.
				return Service.ShowModal(null, vm, vm.Title, MessageBoxButton.OKCancel, vm.Config) == MessageBoxResult.OK
					? vm.SelectedChannel
					: null;
			}
		}

		private void SelectDatabase()
		{
			var fileDialogResult = Service.OpenFileDialogService(
				Strings.Properties.Resources.AddressSpaceFileFilter,
				true,
				true,
				null,
				false,
				Strings.Properties.Resources.SelectAddressSpaceFile,
				null);

			// A cancelled dialog leaves both the path and the mode unchanged.
			if (!fileDialogResult.Confirmed)
			{
				return;
			}

			AddressSpacePath = fileDialogResult.FileName;
			LocalMode = true;
		}
	}
}
