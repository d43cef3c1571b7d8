using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DASClient;
using DASClient.CommandService;
using DASClient.PollingService;
using DASClient.Space;
using DASClient.SunriseSet;
using Dialogs;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Grid;
using Valnevia.Space.Dictionary;
using Valnevia.Swift.Model;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Strings.Properties;
using Valnevia.Swift.ViewModel;
using Valnevia.Swift.ViewModel.Dialogs.Common;
using Valnevia.Swift.Wpf.Properties;
using Valnevia.Swift.Wpf.View;
using NLog;
using RightLogic;
using Microsoft.Extensions.Logging.Abstractions;
using Valnevia.Services.Space.Extensions;
using Valnevia.Services.Space.StorageLite;
using AddressSpace = Valnevia.Services.Space.AddressSpace;
using NullLogger = Microsoft.Extensions.Logging.Abstractions.NullLogger;
using ModelSettings = Valnevia.Swift.Model.Settings;
using WpfSettings = Valnevia.Swift.Wpf.Properties.Settings;

namespace Valnevia.Swift.Wpf.ViewModel
{
	/// <summary>
	/// Start-up view model: loads the model on a worker task from either a local XML file or a
	/// remote server, then opens the main window and saves the model when that window closes.
	/// </summary>
	public class StartViewModel : ViewModelBase
	{
		#region Fields

		private ICommand _showMainViewCommand;

		private bool _loading;

		private string _statusText;

		private Progress<ProgressStep> _progressListener;

		private ISwiftCore _core;

		private IAddressSpaceStorage _storage;

		private MainViewModel _mainvm;

		private string _addressSpaceXmlPath;

		// Путь к файлу, выбранному в параметрах запуска.
		private string _pathAddressSpace;

		/// <summary>
		/// Получение данных при удаленной работе для подключения к ПК ЗАРЯ.
		/// </summary>
		private SunriseConnectionSettings _sunrise;

		private string _exePath;

		#endregion

		#region Constructors

		public StartViewModel(string pathAddressSpace)
		{
			_pathAddressSpace = pathAddressSpace;
			_loading = true;
			// Load runs off the UI thread; Loading stays true until it finishes, whether it
			// succeeds or fails.
			Task.Factory.StartNew(Load);
		}

		public StartViewModel(SunriseConnectionSettings sunrise)
		{
			_loading = true;
			_sunrise = sunrise;
			Task.Factory.StartNew(RemoteLoad);
		}

		#endregion

		public ICommand ShowMainViewCommand
		{
			get
			{
				if (IsInDesignMode)
				{
					return new RelayCommand(() => { });
				}

				// The command is created once and cached. It does nothing while _core is null,
				// which is the case while loading is still running or after it has failed.
				return _showMainViewCommand ?? (_showMainViewCommand = new RelayCommand(() =>
				{
					if (_core == null)
						return;
					MainWindow win = new MainWindow();
					
					_mainvm = new MainViewModel(_core, ModelSettings.SearchHistory, ModelSettings.RecentFiles);
					_mainvm.PathAddressSpace = _addressSpaceXmlPath;
					_mainvm.PathExeFile = _exePath;

					win.DataContext = _mainvm;
					// Closing is hooked so the core is shut down and the storage closed before the
					// window goes away.
					win.Closing += mainView_Closing;
					win.Show();
				}));
			}
		}

		public bool Loading
		{
			get { return _loading; }
			set
			{
				if (_loading == value)
					return;

				_loading = value;
				RaisePropertyChanged("Loading");
			}
		}

		public string ProductName
		{
			get { return Valnevia.Swift.Strings.Properties.Resources.AppName; }
		}

		public string StatusText
		{
			get { return _statusText; }
			set
			{
				if (_statusText == value)
					return;

				_statusText = value;
				RaisePropertyChanged("StatusText");
			}
		}

		/// <summary>
		/// Получение версии, записанной в атрибут AssemblyVersion.
		/// </summary>
		public string Version
		{
			get
			{
				Version ver = Assembly.GetExecutingAssembly().GetName().Version;
				return ver.ToString();
			}
		}

		/// <summary>
		/// Для вызова из других классов, порядок нельзя менять.
		/// </summary>
		internal static void GetPath(out string exePath, out string dictionaryBase, out string _addressSpaceXmlPath)
		{
			GetPath(out exePath, out dictionaryBase);

			// миграция из настроек в каталог swift\x.x
			if (SettingsMigrator.IsNeedMigrateSettings())
			{
				SettingsMigrator.MigrateSettingsToNewDirectory();
			}

			// чтение самого последнего файла
			if (!string.IsNullOrEmpty(ModelSettings.LastAddressSpacePath))
			{
				_addressSpaceXmlPath = ModelSettings.LastAddressSpacePath;
				return;
			}

			// если ни файлы не были открыты, ни в новой папке нет настроек, то - новый файл в новой папке
			_addressSpaceXmlPath = SettingsMigrator.GetNewSettingsPath();
		}

		#region Private Methods

		/// <summary>
		/// async void: exceptions are caught inside, since nothing awaits this method. Errors are
		/// only logged, and _core stays null.
		/// </summary>
		private async void Load()
		{
			try
			{
				Stopwatch watch = new Stopwatch();
				watch.Start();

				// чтение из конфигурационного файла
				string dictionaryBase;

				GetPath(out _exePath, out dictionaryBase, out _addressSpaceXmlPath);

				// если есть файл в параметрах запуска, то использовать его
				if (!string.IsNullOrEmpty(_pathAddressSpace))
					_addressSpaceXmlPath = _pathAddressSpace;

				// Справочник
				StatusText = Common.Strings.Properties.Resources.LoadingDictionary;
				// The dictionary must be loaded before the address space is built, because the
				// object factory is created from it.
				var d = DictionaryDatabase.Load(dictionaryBase);
				// Пространство

				StatusText = Valnevia.Swift.Strings.Properties.Resources.PreparingModel;

				_storage = new LiteStorage(_addressSpaceXmlPath, NullLogger.Instance);

				var space = new AddressSpace(_storage, d, NullLogger<AddressSpace>.Instance);

				// добавление корневых узлов для корректного формирования окон
				AddRoots(space);

				// создание объекта для получения информации о ходе подготовки
				CancellationTokenSource tokenSource = new CancellationTokenSource();
				_progressListener = new Progress<ProgressStep>(OnProgressChanged);

				// The token source is never cancelled here, so core creation runs to completion or
				// fails.
				_core = await SwiftCoreFactory.CreateCore(space, _storage, _progressListener, tokenSource.Token);

				watch.Stop();

				LogManager.GetCurrentClassLogger().Info($"Запуск выполнен за {watch.ElapsedMilliseconds} мс");
			}
			catch (Exception ex)
			{
				StatusText = $"{Common.Strings.Properties.Resources.Error}: {ex.Message}";
				LogManager.GetCurrentClassLogger().Error("Ошибка при загрузке: " + ex.Message);
				System.Threading.Thread.Sleep(3000);
			}

			Loading = false;
		}

		/// <summary>
		/// Подключение к ПК ЗАРЯ через оболочку СИ "Модель".
		/// </summary>
		private async void RemoteLoad()
		{
			try
			{
				Stopwatch watch = new Stopwatch();
				watch.Start();

				StatusText = string.Format(Valnevia.Swift.Strings.Properties.Resources.ConnectingToSunrise, _sunrise.Host, _sunrise.Port);

				var storageClient = new DASClient.AddressSpaceStorage2Client();
				// The clients connect to the host and port held in _sunrise, the same values the
				// status text shows.
				storageClient.SetTcpServiceAddress(_sunrise.Host, _sunrise.Port);

				var managerClient = new DASClient.AddressSpaceManagerClient();
				managerClient.SetTcpServiceAddress(_sunrise.Host, _sunrise.Port);


				var remote = new DASClient.Space.AddressSpace(new BufferedStorageStrategy(storageClient, managerClient),
					_sunrise.Host, _sunrise.Port);


				// Установка соединения
				storageClient.RootObjects();

				StatusText = Common.Strings.Properties.Resources.LoadingDictionary;
				var dsrc = remote.Dictionary;

				// чтение из конфигурационного файла
				string tmp, dictionaryBase;
				// tmp is passed twice, so both the executable path and the model path are thrown
				// away. Only the local dictionary path is used.
				GetPath(out tmp, out dictionaryBase, out tmp);

				var dref = DictionaryDatabase.Load(dictionaryBase);

				var refDocObject = dref.GetObjectByID(-2);
				// Object -2 holds the dictionary format version, with 0 as the fallback. A remote
				// dictionary older than the local reference one is rejected; for example, remote 3
				// against local 4 throws.
				if (dsrc.GetObjectByID(-2).Get(DsrcConsts.ssFormatVerPID, 0) <
					refDocObject.Get(DsrcConsts.ssFormatVerPID, 0))
				{
					throw new Exception(string.Format(Valnevia.Swift.Strings.Properties.Resources.UnsupportedSunriseDictionaryVersion,
						refDocObject.Get(DsrcConsts.ssFormatVerPID, 0)));
				}

				StatusText = Valnevia.Swift.Strings.Properties.Resources.PreparingModel;

				// создание объекта для получения информации о ходе подготовки
				CancellationTokenSource tokenSource = new CancellationTokenSource();
				_progressListener = new Progress<ProgressStep>(OnProgressChanged);
				var logic = new DasRightLogic(remote, managerClient);
				var cmdManager = new DASClient.CommandManager(_sunrise.Host, _sunrise.Port);

				_core = await SwiftCoreFactory.CreateCore(remote, logic, cmdManager, _progressListener, tokenSource.Token, _sunrise.ChannelId);

				watch.Stop();

				LogManager.GetCurrentClassLogger().Info($"Запуск выполнен за {watch.ElapsedMilliseconds} мс");
			}
			catch (Exception ex)
			{
				StatusText = $"{Common.Strings.Properties.Resources.Error}: {ex.Message}";
				LogManager.GetCurrentClassLogger().Error("Ошибка при загрузке: " + ex.Message);
				// The pause keeps the error text on screen for 3 s before Loading turns false.
				System.Threading.Thread.Sleep(3000);
			}

			Loading = false;
		}

		/// <summary>
		/// Добавляет корневые узлы в пространство
		/// </summary>
		private void AddRoots(IAddressSpace space)
		{
			// The roots of this dictionary: the physical devices (with the storage 048's logic puts
			// devices in) and the communication channels.
			if (!space.Roots.Any(r => r.IsType(ObjectConsts.PhysicRoot)))
				space.AddObject(space.AddObject(null, ObjectConsts.PhysicRoot), ObjectConsts.PknOutsideDevices);

			if (!space.Roots.Any(r => r.IsType(ObjectConsts.CommunicationRoot)))
				space.AddObject(null, ObjectConsts.CommunicationRoot);
		}

		/// <summary>
		/// Определяет путь к исполняемому файлу и к словарю
		/// </summary>
		private static void GetPath(out string exePath, out string dictionaryBase)
		{
			string commonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			var swiftDirPath = Path.Combine(commonApplicationData, WpfSettings.Default.SwiftFolder);
			string dictionaryPath = Path.Combine(swiftDirPath, WpfSettings.Default.DictionaryBaseName);

			exePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

			dictionaryBase = dictionaryPath;
			
			LogManager.GetCurrentClassLogger().Info("Файл справочника: " + dictionaryBase);
		}
		
		private void OnProgressChanged(ProgressStep progress)
		{
			// Percent is a fraction, so 0.4567 is shown as "45.67%".
			StatusText = $"{progress.Percent*100:F2}%: {progress.Text}";
		}

		/// <summary>
		/// Перехватывает закрытие и показывает диалог сохранения
		/// </summary>
		private void mainView_Closing(object sender, EventArgs e)
		{
			// InDialog is reset in finally so that a failure while showing the dialog does not
			// leave the main view locked.
			_mainvm.InDialog = true;
			try
			{
				// подготовка модели диалога		
				var dialogModel = new LongOperationViewModel(Common.Strings.Properties.Resources.Saving,
					(cancellationToken, progress) => CloseAddressSpace(progress), false);

				Service.ShowModal(_mainvm, dialogModel, dialogModel.Title, MessageBoxButton.OK, dialogModel.Config);
			}
			finally
			{
				_mainvm.InDialog = false;
			}
		}

		/// <summary>
		/// Order matters: the core is shut down before the storage is closed, so the model is saved
		/// once nothing can change it any more. Failures are logged, not rethrown, so the window
		/// can still close.
		/// </summary>
		private void CloseAddressSpace(IProgress<double> progress)
		{
			try
			{
				progress.Report(0.3);
				// остановка производства
				_core.Shutdown();

				progress.Report(0.5);
				// сохранение адресного пространства: the core waits until the space has written its
				// property values to the storage, then closes it.
				_core.Save();

				progress.Report(1);
			}
			catch (Exception ex)
			{
				LogManager.GetCurrentClassLogger().Error(ex, "Сбой при попытке сохранить пространство");
			}
		}

		#endregion
	}
}
