/*
 * Loads the communication channels of a Sunrise server on a background task so the user can pick
 * one in a modal dialog. The constructor builds both clients, the storage strategy and the address
 * space from the Sunrise host and port in Settings, then starts LoadChannelList, whose
 * continuation disposes the space and disconnects. Progress and errors reach the view through
 * State, the result through Channels, and a selection drives CanConfirm.
 */
namespace Valnevia.Swift.Wpf.ViewModel
{
	using System;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Windows;
	using System.Linq;
	using System.Collections.Generic;
	using System.Collections.Concurrent;
	using GalaSoft.MvvmLight;
	using GalaSoft.MvvmLight.CommandWpf;
	using Model;
	using DASClient;
	using DASClient.Space;
	using Common.Strings.Properties;
	using Dialogs;
	using Grid;
	using Valnevia.Space.Dictionary;
	using NLog;
	using System.Windows.Interop;

	public class SelectSunriseChannelViewModel : ViewModelBase, IDisposable
	{
		private readonly AddressSpaceManagerClient _manager;
		private readonly AddressSpaceStorage2Client _storage;
		private readonly BufferedStorageStrategy _storageStrategy;
		private readonly AddressSpace _space;

		/// <summary>
		/// Shared by the load task and Cleanup. The load checks it only before starting and after
		/// reading the server dictionary, so a cancel after that point lets the load run to its
		/// end.
		/// </summary>
		private readonly CancellationTokenSource _cancellation;

		private SunriseChannelViewModel[] _channels;
		private string _state;

		private bool _disposed = false;
		private SunriseChannelViewModel _selectedChannel;
		private bool _canConfirm;

		public SelectSunriseChannelViewModel()
		{
			Config = new Config { CanConfirmPropertyName = "CanConfirm" };

			_storage = new AddressSpaceStorage2Client();
			_storage.SetTcpServiceAddress(Settings.Sunrise.Host, Settings.Sunrise.Port);

			_manager = new AddressSpaceManagerClient();
			_manager.SetTcpServiceAddress(Settings.Sunrise.Host, Settings.Sunrise.Port);

			_storageStrategy = new BufferedStorageStrategy(_storage, _manager);
			_space = new AddressSpace(_storageStrategy, Settings.Sunrise.Host, Settings.Sunrise.Port);

			_cancellation = new CancellationTokenSource();

			_state = Common.Strings.Properties.Resources.LoadingDictionary;

			// The continuation has no options, so it runs whether the load finished, threw or was
			// cancelled, and any error while closing the connections is dropped.
			Task.Factory.StartNew(() => LoadChannelList(_cancellation.Token), _cancellation.Token)
				.ContinueWith(t =>
				{
					try
					{
						_space.Dispose();
						_manager.Disconnect();
						_storage.Disconnect();
					}
					catch (Exception)
					{ }
				});
		}

		public override void Cleanup()
		{
			_cancellation.Cancel();
			base.Cleanup();
		}

		public void Dispose()
		{
			Dispose(true);
		}

		public Config Config { get; }

		public bool CanConfirm
		{
			get { return _canConfirm; }
			set
			{
				if (_canConfirm != value)
				{
					_canConfirm = value;
					RaisePropertyChanged("CanConfirm");
				}
			}
		}

		public string State
		{
			get { return _state; }
			set
			{
				_state = value;
				RaisePropertyChanged("State");
			}
		}

		public string Title
		{
			get { return Strings.Properties.Resources.SelectSunriseChannelTitle; }
		}

		public bool ChannelsListRecieved => _channels != null;

		/// <summary>
		/// Yields an empty sequence until the load has set _channels, so bindings never see null.
		/// </summary>
		public IEnumerable<SunriseChannelViewModel> Channels => _channels ?? new SunriseChannelViewModel[0];

		public SunriseChannelViewModel SelectedChannel
		{
			get { return _selectedChannel; }
			set
			{
				if (_selectedChannel != value)
				{
					_selectedChannel = value;
					RaisePropertyChanged("SelectedChannel");
					// Any non-null selection enables confirmation, and clearing the selection
					// disables it again.
					CanConfirm = SelectedChannel != null;
				}
			}
		}

		/// <summary>
		/// _disposed makes repeat calls do nothing, so this path runs Cleanup and its cancel at
		/// most once per instance.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					Cleanup();
				}

				_disposed = true;
			}
		}

		private void LoadChannelList(CancellationToken token)
		{
			if (token.IsCancellationRequested)
				return;

			try
			{
				var dictionary = _space.Dictionary;

				if (token.IsCancellationRequested)
					return;

				string exchangeSchemaPath;
				string dictionaryPath;
				string swiftPath;
				StartViewModel.GetPath(out exchangeSchemaPath, out dictionaryPath, out swiftPath);

				var loadedDictionary = DictionaryDatabase.Load(dictionaryPath);

				var dictionaryObject = loadedDictionary.GetObjectByID(-2);

				// Both sides read the version from the object with ID -2. If the server's version
				// is lower than the local file's, for example 3 against 4, State reports the
				// unsupported version 4 and no channels are read; an equal or higher server
				// version passes.
				var sunriseVersion = dictionary.GetObjectByID(-2).Get<int>(PropertyType.DictionaryVersion);
				var dictinoaryVersion = dictionaryObject.Get<int>(PropertyType.DictionaryVersion);
				if (sunriseVersion < dictinoaryVersion)
				{
					State = string.Format(Strings.Properties.Resources.UnsupportedSunriseDictionaryVersion, dictinoaryVersion);
					return;
				}

				State = Strings.Properties.Resources.ReadingChannelsList;

				var channels = _space.Root(ObjectConsts.CommunicationsRoot).Children();

				SetChannelsList(channels.Select(c => new SunriseChannelViewModel(c)));
			}
			catch (Exception ex)
			{
				// Any failure in connecting, reading or comparing ends up here as the message in
				// State, and Channels stays empty.
				State = string.Format(Strings.Properties.Resources.SunriseConnectionFailed, ex.Message);
			}
		}

		/// <summary>
		/// Runs on the background thread. ToArray materializes the sequence once, so each channel
		/// view model is built a single time.
		/// </summary>
		private void SetChannelsList(IEnumerable<SunriseChannelViewModel> channels)
		{
			_channels = channels.ToArray();
			RaisePropertyChanged("ChannelsListRecieved");
			RaisePropertyChanged("Channels");
		}
	}
}
