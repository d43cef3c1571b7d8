/*
 * Holds the host and port for the remote connection and checks them in the background each time
 * either one changes. Each new check cancels the one before it, so only the latest check can set
 * the state. The state gives the text in ConnectionState, and CanConfirm is true only when the
 * connection works. Config carries the name of the CanConfirm property. Disposing cancels any
 * pending check.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Dialogs;
using DASClient.PollingService;
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model;
using NLog;

namespace Valnevia.Swift.Wpf.ViewModel
{
	/// <summary>
	/// Конфигурация подключения к ПК ЗАРЯ.
	/// </summary>
	/// <seealso cref="GalaSoft.MvvmLight.ViewModelBase" />
	/// <seealso cref="System.IDisposable" />
	public class SunriseConnectionConfigViewModel : ViewModelBase, IDisposable
	{
		private int _port;
		private string _host;

		private ConnectionState _connectionState;
		private CancellationTokenSource _cancellation;
		private bool _disposed;
		private bool _canConfirm;

        public SunriseConnectionConfigViewModel()
		{
			// Config is given the CanConfirm property name through nameof, so renaming the
			// property keeps the two in step.
			Config = new Config()
			{
				CanConfirmPropertyName = nameof(CanConfirm),
			};

			if (IsInDesignMode)
			{
				_host = "localhost";
				_port = 7070;
			}
			else
			{
				// An empty stored host becomes "localhost" and a stored port of 0 becomes 7070. No
				// check runs here, so the state stays Unknown and CanConfirm stays false until a
				// setter or StartConnectionStateCheck runs one.
				_host = string.IsNullOrEmpty(Settings.Sunrise.Host) ? "localhost" : Settings.Sunrise.Host;
				_port = Settings.Sunrise.Port == 0 ? 7070 : Settings.Sunrise.Port;
			}
		}

		/// <summary>
		/// Выполняет задачи, определяемые приложением, связанные с высвобождением или сбросом неуправляемых ресурсов.
		/// </summary>
		public override void Cleanup()
		{
			base.Cleanup();
			Dispose();
		}

		/// <summary>
		/// Выполняет определяемые приложением задачи, связанные с удалением, высвобождением или сбросом неуправляемых ресурсов.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		public string Title => Valnevia.Swift.Strings.Properties.Resources.SunriseConnectionParameters;

		public string Host
		{
			get => _host;
			set
			{
				// Assigning the same value does nothing, so it starts no new check.
				if (_host != value)
				{
					_host = value;
					RaisePropertyChanged(nameof(Host));
					StartConnectionStateCheck();
				}
			}
		}

		public Config Config { get; }

		public int Port
		{
			get => _port;
			set
			{
				if (_port != value)
				{
					_port = value;
					RaisePropertyChanged(nameof(Port));
					StartConnectionStateCheck();
				}
			}
		}

		/// <summary>
		/// The text is rebuilt on each read; SetConnectionState raises the change notification for
		/// it.
		/// </summary>
		public string ConnectionState { get => GetConnectionStateText(); }

		public bool CanConfirm
		{
			get => _canConfirm;
			set
			{
				if (_canConfirm != value)
				{
					_canConfirm = value;
					RaisePropertyChanged(nameof(CanConfirm));
				}
			}
		}

		internal void StartConnectionStateCheck()
		{
			// Cancelling the earlier source makes its check skip the state update, so a slow,
			// stale result can't overwrite a newer one.
			_cancellation?.Cancel();
			_cancellation = new CancellationTokenSource();
			
			SetConnectionState(Valnevia.Swift.Wpf.ViewModel.ConnectionState.Detecting);

			// Passing the token to StartNew also stops the task from starting at all if it is
			// cancelled before it runs.
			Task.Factory.StartNew(() => CheckConnectionState(Host, Port, _cancellation.Token), _cancellation.Token);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The _disposed flag makes later calls do nothing, for example Cleanup followed by a
			// direct Dispose.
			if (!_disposed)
			{
				if (disposing)
				{
					if (_cancellation != null)
					{
						_cancellation.Cancel();
						_cancellation.Dispose();
					}
				}

				_disposed = true;
			}
		}

		private void CheckConnectionState(string host, int port, CancellationToken token)
		{
			try
			{
				if (token.IsCancellationRequested)
				{
					return;
				}

				var storageClient = new DASClient.AddressSpaceStorage2Client();
				storageClient.SetTcpServiceAddress(host, port);

				// Установка соединения
				storageClient.RootObjects();

				if (token.IsCancellationRequested)
				{
					return;
				}

				SetConnectionState(Valnevia.Swift.Wpf.ViewModel.ConnectionState.Good);
			}
			catch (Exception ex)
			{
				LogManager.GetCurrentClassLogger().Error(ex, "Сбой при попытке подключения к ПК ЗАРЯ");
				// The failure is logged even for a cancelled check, but a cancelled check never
				// changes the state.
				if (token.IsCancellationRequested)
				{
					return;
				}

				SetConnectionState(Valnevia.Swift.Wpf.ViewModel.ConnectionState.Bad);
			}
		}

		private void SetConnectionState(ConnectionState state)
		{
			_connectionState = state;
			RaisePropertyChanged(nameof(ConnectionState));
			// Detecting and Bad both clear CanConfirm, so confirming is only possible after a
			// check succeeds.
			CanConfirm = state == Valnevia.Swift.Wpf.ViewModel.ConnectionState.Good;
		}

		private string GetConnectionStateText()
		{
			switch (_connectionState)
			{
				case Valnevia.Swift.Wpf.ViewModel.ConnectionState.Unknown:
					return Common.Strings.Properties.Resources.NoData;
				case Valnevia.Swift.Wpf.ViewModel.ConnectionState.Detecting:
					return Common.Strings.Properties.Resources.Checking;
				case Valnevia.Swift.Wpf.ViewModel.ConnectionState.Good:
					return Common.Strings.Properties.Resources.Ok;
				case Valnevia.Swift.Wpf.ViewModel.ConnectionState.Bad:
					return Common.Strings.Properties.Resources.Error;
				default:
					// Any value outside the four named states gives an empty string.
					return string.Empty;
			}
		}

	}
}
