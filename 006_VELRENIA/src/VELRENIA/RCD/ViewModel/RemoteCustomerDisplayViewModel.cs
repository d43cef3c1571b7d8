/*
 * Configures a remote customer display over a serial port in either RS-485 or USB-RF mode, and
 * reads its settings back. Each command opens a modal CommunicationView whose view model runs one
 * exchange handler with a BackgroundWorker as sender; the handler opens the shared port, builds
 * frames through the display protocol and sends them through Send, which retries on timeout. Every
 * step appends to the Result text shown to the user. The port is closed once the dialog returns.
 * Settings are loaded in the constructor and saved on close, and a successful write can also be
 * pushed to the integration storage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using VELRENIA.RCD.Model;
using CommunityToolkit.Mvvm.Input;
using VELRENIA.RCD.Model.IntergrationWithHope;
using VELRENIA.RCD.Model.NetworkAddressConvertion;
using VELRENIA.RCD.Properties;
using NLog;
using RCD.Model;
using RCD.ViewModel;
using RCD.View;

namespace VELRENIA.RCD.ViewModel
{
    public class RemoteCustomerDisplayViewModel : ClosedViewModel
    {
        #region Fields

        /// <summary>
        /// The single port shared by every exchange; handlers open it on the worker side and
        /// ShowCommunicationView closes it after the dialog ends.
        /// </summary>
        private readonly SerialPort _serialPort = new SerialPort();
        private ConnectionMode _connectionMode;
        private bool _isExtendedMode;
        private string _result;
        /// <summary>
        /// The only protocol instance; DisplayProtocol always returns it, and it builds every frame
        /// sent and parses every reply.
        /// </summary>
        private readonly IDisplayProtocol _optoProtocol = new OptoportDisplayProtocol();
        /// <summary>
        /// Multiplied by PeriodFactor before it is written, so the default 10 goes to the device as
        /// 600000.
        /// </summary>
        private int _updatePeriod = 10;
        private const int PeriodFactor = 60000;
        /// <summary>
        /// Multiplied by SleepFactor before it is written, so the default 60 goes to the device as
        /// 60000.
        /// </summary>
        private int _sleepTimeout = 60;
        private const int SleepFactor = 1000;
        private string _softwareVersion;
        private sbyte _rssi;
        private string _sourceAddress;

        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        RelayCommand<Window> _writeConfigCommand;
        private string _writeCommandHint;
        /// <summary>
        /// Decides whether the integration path exists at all; both the address view model and the
        /// write hint read its IsIntergrationEnabled.
        /// </summary>
        private readonly HopeIntegraionDetector _hopeIntegrationDetector = new HopeIntegraionDetector();

        #endregion

        #region Properties

        public HopeIntegrationViewModel HopeIntergrator { get; } = new HopeIntegrationViewModel();

        /// <summary>
        /// The handler is attached before LoadSettings runs, so the loaded integration choice
        /// already updates the hint and re-checks the write command.
        /// </summary>
        public RemoteCustomerDisplayViewModel()
        {
            Address = new DisplayAddressViewModel(_hopeIntegrationDetector.IsIntergrationEnabled);

            // Every change to the address re-evaluates whether the write command can run. The
            // re-check is posted to the UI dispatcher (also from the exchange's worker thread),
            // so it runs after the current property change finishes. The write hint depends only
            // on the integration choice.
            Address.PropertyChanged += (s, e) =>
            {
                Valnevia.DispatcherHelper.Instance.RunAsync(() => { WriteConfigCommand.NotifyCanExecuteChanged(); });

                if (e.PropertyName == nameof(DisplayAddressViewModel.IsUserWantIntegration))
                {
                    UpdateWriteCommandHint();
                }
            };

            UpdateWriteCommandHint();

            // The fixed line settings are applied before LoadSettings, so the stored port name and
            // answer timeout land on a port that is already configured.
            InitSerialPort();

            LoadSettings();

            // Enabled only while the port is open, because CanConnect is true exactly when it is
            // closed.
            CloseSerialChannelCommand = new RelayCommand<object>(w =>
            {
                ShowCommunicationView((Window) w, DisconnectExchange, out _);
            }, w => !CanConnect());

            // Restart is offered only in RS-485 mode; in USB-RF mode this command cannot execute.
            RestartDisplayCommand = new RelayCommand<object>(w =>
            {
                ShowCommunicationView((Window) w, RestartDisplayExchange, out _);
            }, o => !UsbRfFlag);
            
            // Reading has no can-execute condition; the exchange itself opens the port.
            ReadConfigCommand = new RelayCommand<object>(w => { ShowCommunicationView((Window) w, ReadConfigExchange, out _); });
        }

        /// <summary>
        /// 9600 baud is only the starting value; the BaudRate property writes straight to the port
        /// and can change it.
        /// </summary>
        private void InitSerialPort()
        {
            _serialPort.BaudRate = 9600;
            _serialPort.WriteTimeout = 100;
            _serialPort.StopBits = StopBits.One;
            _serialPort.Parity = Parity.None;
            _serialPort.DataBits = 8;
            _serialPort.RtsEnable = true;
            _serialPort.DtrEnable = true;
        }

        /// <summary>
        /// Also raises UsbRfFlag, because that property is derived from this one and bound
        /// separately.
        /// </summary>
        public ConnectionMode ConnectionMode
        {
            get { return _connectionMode; }
            set
            {
                _connectionMode = value; 
                OnPropertyChanged(nameof(ConnectionMode));
                OnPropertyChanged(nameof(UsbRfFlag));
            }
        }

        public string PortName
        {
            get { return _serialPort.PortName; }
            set { _serialPort.PortName = value; OnPropertyChanged(nameof(PortName)); }
        }

        /// <summary>
        /// Queried again on every get, so the list reflects the ports present at the moment the
        /// view reads it.
        /// </summary>
        public IEnumerable<string> PortNames
        {
            get { return SerialPort.GetPortNames(); }
        }

        private IDisplayProtocol DisplayProtocol
        {
            get { return _optoProtocol; }
        }

        public DisplayAddressViewModel Address { get; }

        /// <summary>
        /// True means USB-RF and false means RS-485; assigning it goes through ConnectionMode, so
        /// both change notifications fire.
        /// </summary>
        public bool UsbRfFlag
        {
            get { return ConnectionMode == ConnectionMode.UsbRF; }
            set { ConnectionMode = value ? ConnectionMode.UsbRF : ConnectionMode.Rs485; }
        }

        public bool IsExtendedMode
        {
            get { return _isExtendedMode; }
            set
            {
                _isExtendedMode = !_isExtendedMode;
                OnPropertyChanged(nameof(IsExtendedMode));
            }
        }

        /// <summary>
        /// Casts the raw baud number to BaudRates and back; a rate with no matching enum member
        /// still casts, just without a named value.
        /// </summary>
        public BaudRates BaudRate
        {
            get
            {
                return (BaudRates) (_serialPort.BaudRate);
            }
            set
            {
                _serialPort.BaudRate = (int) value;
                OnPropertyChanged(nameof(BaudRate));
            }
        }

        public int TimeoutAnswer
        {
            get { return _serialPort.ReadTimeout; }
            set { _serialPort.ReadTimeout = value; OnPropertyChanged(nameof(TimeoutAnswer)); }
        }

        /// <summary>
        /// Number of send attempts per frame; at 0 the loop in Send never runs and every exchange
        /// fails at once with the no-answer exception.
        /// </summary>
        public byte CountRetry { get; set; }

        public string Result
        {
            get { return _result; }
            set
            {
                _result = value; 
                OnPropertyChanged(nameof(Result));
            }
        }

        public int UpdatePeriod
        {
            get { return _updatePeriod; }
            set
            {
                _updatePeriod = value; 
                OnPropertyChanged(nameof(UpdatePeriod));
            }
        }

        public int SleepTimeout
        {
            get { return _sleepTimeout; }
            set
            {
                _sleepTimeout = value;
                OnPropertyChanged(nameof(SleepTimeout));
            }
        }

        public string SoftwareVersion
        {
            get { return _softwareVersion; }
            set
            {
                _softwareVersion = value; 
                OnPropertyChanged(nameof(SoftwareVersion));
            }
        }

        public sbyte RSSI
        {
            get { return _rssi; }
            set
            {
                _rssi = value; 
                OnPropertyChanged(nameof(RSSI));
            }
        }

        public string SourceAddress
        {
            get { return _sourceAddress; }
            set
            {
                _sourceAddress = value; 
                OnPropertyChanged(nameof(SourceAddress));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sends a frame and waits for a reply accepted by onReply, up to CountRetry times; the
        /// first accepted reply is returned and logged. Only TimeoutException leads to another
        /// attempt, and any other exception ends the exchange.
        /// </summary>
        private byte[] Send(byte[] query, Func<byte[], bool> onReply, BackgroundWorker worker, DoWorkEventArgs e)
        {
            try
            {
                for (int attempts = 0; attempts < CountRetry; attempts++)
                {
                    AddMsgToLog(String.Format("  -->  {0}", Utils.ByteArrayToHexString(query)));
                    byte[] reply;
                    try
                    {
                        // The cancel callback lets the wait stop when the user cancels the
                        // dialog's worker.
                        reply = SendSync(query, onReply, () => worker.CancellationPending);
                    }
                    catch (TimeoutException)
                    {
                        // A timeout discards this attempt and sends the same frame again; the
                        // query is logged once per attempt.
                        continue;
                    }
                    AddMsgToLog(String.Format("  <--  {0}", Utils.ByteArrayToHexString(reply)));
                    return reply;
                }
                // Reached only after CountRetry timeouts in a row; the message becomes the
                // worker's error and OnComplete writes it to the log.
                throw new InvalidOperationException("Нет ответа");
            }
            catch (CancelWaitException)
            {
                // Marking the work as cancelled before rethrowing lets the worker report a
                // cancellation and not only a failure.
                e.Cancel = true;
                throw;
            }
        }

        /// <summary>
        /// Writes the whole frame, then blocks until WaitForReply returns a reply that checkHandler
        /// accepts, or until it throws.
        /// </summary>
        private byte[] SendSync(byte[] query, Func<byte[], bool> checkHandler, Func<bool> cancelHandler)
        {
            _serialPort.Write(query, 0, query.Length);
            return _serialPort.WaitForReply(checkHandler, cancelHandler);
        }

        /// <summary>
        /// Blocks the caller while the dialog runs the work handler, and reports through isSuccess
        /// whether the view model saw the work complete successfully.
        /// </summary>
        private void ShowCommunicationView(Window owner, DoWorkEventHandler work, out bool isSuccess)
        {
            var vm = new CommunicationViewModel(work, OnComplete);
            // The dialog is owned by the parent of the passed window, so the passed window must
            // have a Window as its Parent.
            var view = new CommunicationView{Owner = (Window)owner.Parent, DataContext = vm};
            try
            {
                view.ShowDialog();
            }
            finally
            {
                // Runs even when ShowDialog throws, so no exchange leaves the port open after its
                // dialog.
                if (_serialPort.IsOpen) _serialPort.Close();
            }
            // Read after the dialog closes, which lets WriteSerialNumber decide whether to push to
            // the integration storage.
            isSuccess = vm.SuccessfulComplete;
        }

        /// <summary>
        /// Only failures are logged here; successful runs and cancellations add nothing to Result.
        /// </summary>
        private void OnComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
                AddMsgToLog(e.Error.Message);
        }

        /// <summary>
        /// Reports progress at 50 with the port name, then closes the port from the worker side.
        /// </summary>
        private void DisconnectExchange(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            if (!(sender is BackgroundWorker))
                throw new ArgumentNullException();
            worker.ReportProgress(50, String.Format(Properties.Resources.ClosePort, _serialPort.PortName));
            _serialPort.Close();
        }

        /// <summary>
        /// Before every exchange in USB-RF mode: the line is held in break for 100 ms, released for
        /// 100 ms, and stale received bytes are discarded so the next reply starts clean.
        /// </summary>
        private void USBRF_Prepare()
        {
            SendBreak(true);
            SendBreak(false);
            ClearRXBuffer();
            AddMsgToLog("\n  -->  Сигнал BREAK (100 мс.)\n");
        }

        /// <summary>
        /// Each call sets the break state and then waits 100 ms, so the prepare sequence takes
        /// about 200 ms.
        /// </summary>
        private void SendBreak(bool state)
        {
            _serialPort.BreakState = state;
            Thread.Sleep(100);
        }

        private void ClearRXBuffer()
        {
            _serialPort.DiscardInBuffer();
        }

        /// <summary>
        /// Created on first access; the can-execute check asks the address view model whether the
        /// entered address can be set.
        /// </summary>
        public RelayCommand<Window> WriteConfigCommand
        {
            get
            {
                return _writeConfigCommand ?? (_writeConfigCommand = new RelayCommand<Window>(WriteSerialNumber,
                    (o) => Address.CanSetAddress()));
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when the text actually changes, so the repeated calls from
        /// the address handler cause no redundant notifications.
        /// </summary>
        public string WriteCommandHint
        {
            get => _writeCommandHint;
            set
            {
                if (_writeCommandHint == value)
                    return;

                _writeCommandHint = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A null window returns without any action. Any exception is logged and shown in a message
        /// box, so none reaches the command.
        /// </summary>
        private void WriteSerialNumber(Window window)
        {
            try
            {
                if (window == null)
                {
                    return;
                }

                _logger.Info("Записываем серийный номер " + Address.CounterNetworkAddress.GetSerialNumber());

                ShowCommunicationView(window, WriteSerialNumberExchange, out bool isSuccess);

                // All three conditions must hold; a failed or cancelled write never reaches the
                // integration storage.
                if (IsHopeIntegrationEnabled && Address.IsUserWantIntegration && isSuccess)
                {
                    PushNotificationToHopeSystem();
                }
            }
            catch (Exception e)
            {
                // The exception is shown to the user and not rethrown.
                _logger.Error(e, "Исключение при записи конфигурации. Такое бывает?");
                MessageBox.Show(e.Message, Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The order matters: the port is opened first, the values are written to RAM next, and
        /// only then are they saved to ROM and read back to verify them.
        /// </summary>
        private void WriteSerialNumberExchange(object sender, DoWorkEventArgs e)
        {
            ConnectExchange(sender, e);
            WriteConfigExchange(sender, e);
            SaveConfigExchange(sender, e);
        }

        /// <summary>
        /// The port is treated as connectable exactly when it is not open.
        /// </summary>
        private bool CanConnect()
        {
            return !_serialPort.IsOpen;
        }

        /// <summary>
        /// Opening is skipped when the port is already open, so this is safe to call at the start
        /// of every exchange.
        /// </summary>
        private void ConnectExchange(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            if (!(sender is BackgroundWorker))
                throw new ArgumentNullException();
            worker.ReportProgress(0, string.Format(Properties.Resources.OpenPort, _serialPort.PortName));
            if (!_serialPort.IsOpen)
            {
                _serialPort.Open();
            }
        }

        /// <summary>
        /// Writes to RAM only. In USB-RF mode it writes the year, the display address and the meter
        /// address; in RS-485 mode it also writes the update period and the sleep timeout. Each
        /// frame must be answered as OK, or Send throws and the rest is skipped.
        /// </summary>
        private void WriteConfigExchange(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            if (worker == null)
                throw new ArgumentNullException();

            // USB-RF mode needs the break and buffer clear before the first frame of this step.
            if (UsbRfFlag) USBRF_Prepare();

            const string msg1 = "Запись года выпуска счётчика";
            AddMsgToLog(msg1);
            worker.ReportProgress(0, Properties.Resources.WriteYearManufacture);
            // The year is sent as a single byte taken from the display address.
            var year = new byte[] { Address.DisplayNetworkAddress.Year };
            var query1 = DisplayProtocol.WriteConfig(ConfigParameter.YearOfManufacture, year, UsbRfFlag);
            Send(query1, DisplayProtocol.IsAnswerOk, worker, e);
            AddMsgToLog("Записан год выпуска счётчика: " + Utils.ByteArrayToHexString(year));
            AddSimpleMsgToLog("");

            const string msg2 = "Запись адреса локального радиомодуля в ОЗУ...";
            AddMsgToLog(msg2);
            worker.ReportProgress(0, Properties.Resources.WriteAddressOfLocalRadioModule);
            var query2 = DisplayProtocol.WriteConfig(ConfigParameter.DisplayAddress, Address.DisplayNetworkAddress.ToByteArray(), UsbRfFlag);
            Send(query2, DisplayProtocol.IsAnswerOk, worker, e);
            AddMsgToLog("Записан адрес: " + Utils.ByteArrayToHexString(Address.DisplayNetworkAddress.ToByteArray()));
            AddSimpleMsgToLog("");

            // Both branches end by writing the meter address; only the RS-485 branch writes the
            // two periods first.
            if (UsbRfFlag)
            {
                const string msg8 = "Запись адреса удаленного радиомодуля в ОЗУ...";
                AddMsgToLog(msg8);
                worker.ReportProgress(25, Properties.Resources.WriteAddressOfRemoteRadioModule);

                var query5 = DisplayProtocol.WriteConfig(ConfigParameter.MeterAddress_01, Address.CounterNetworkAddress.ToByteArray(), UsbRfFlag);
                Send(query5, DisplayProtocol.IsAnswerOk, worker, e);
                AddMsgToLog("Записан адрес: " + Utils.ByteArrayToHexString(Address.CounterNetworkAddress.ToByteArray()));
                AddSimpleMsgToLog("");
            }
            else
            {
                const string msg3 = "Запись периода обновления в ОЗУ...";
                AddMsgToLog(msg3);
                worker.ReportProgress(10, Properties.Resources.WriteRefreshPeriod);
                // BitConverter gives the four bytes of the int in the platform's byte order,
                // little-endian on x86 and x64. The product is an int, so UpdatePeriod must stay
                // at or below 35791 for it to fit.
                var period = BitConverter.GetBytes(UpdatePeriod * PeriodFactor);
                var query3 = DisplayProtocol.WriteConfig(ConfigParameter.UpdatePeriod, period, UsbRfFlag);
                Send(query3, DisplayProtocol.IsAnswerOk, worker, e);
                AddMsgToLog("Записан период обновления данных: " + Utils.ByteArrayToHexString(period));
                AddSimpleMsgToLog("");

                const string msg6 = "Запись периода перехода в спящий режим в ОЗУ...";
                AddMsgToLog(msg6);
                worker.ReportProgress(10, Properties.Resources.WriteSleepPeriod);
                // With the default 60 this sends 60000; SleepTimeout must stay at or below 2147483
                // for the product to fit in an int.
                var sleep = BitConverter.GetBytes(SleepTimeout * SleepFactor);
                var query6 = DisplayProtocol.WriteConfig(ConfigParameter.SleepTimeout, sleep, UsbRfFlag);
                Send(query6, DisplayProtocol.IsAnswerOk, worker, e);
                AddMsgToLog("Записан период перехода в спящий режим: " + Utils.ByteArrayToHexString(sleep));
                AddSimpleMsgToLog("");

                const string msg4 = "Запись адреса удаленного радиомодуля в ОЗУ...";
                AddMsgToLog(msg4);
                worker.ReportProgress(25, Properties.Resources.WriteAddressOfRemoteRadioModule);
                var query5 = DisplayProtocol.WriteConfig(ConfigParameter.MeterAddress_01, Address.CounterNetworkAddress.ToByteArray(), UsbRfFlag);
                Send(query5, DisplayProtocol.IsAnswerOk, worker, e);
                AddMsgToLog("Записан адрес: " + Utils.ByteArrayToHexString(Address.CounterNetworkAddress.ToByteArray()));
                AddSimpleMsgToLog("");
            }
        }

        private byte[] SaveData()
        {
            return DisplayProtocol.SaveConfig(UsbRfFlag);
        }

        /// <summary>
        /// Saves RAM to ROM, then reads each value back from Fram and compares it with what was
        /// entered; a mismatch throws and the write counts as failed. In USB-RF mode it checks only
        /// the two addresses.
        /// </summary>
        private void SaveConfigExchange(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            if (worker == null)
                throw new ArgumentNullException();
            if (UsbRfFlag) USBRF_Prepare();
            const string msg5 = "Сохранение конфигурации в ПЗУ...";
            AddMsgToLog(msg5);
            worker.ReportProgress(60, Properties.Resources.SaveConfiuration);
            // Any reply that is not OK throws inside Send, so the log line that follows is reached
            // only after the device acknowledges the save.
            Send(SaveData(), DisplayProtocol.IsAnswerOk, worker, e);

            const string msg6 = "Конфигурация успешно сохранена в ПЗУ";
            AddMsgToLog(msg6);
            AddSimpleMsgToLog("");

            const string msg1 = "Проверка адреса локального радиомодуля в ПЗУ...";
            AddMsgToLog(msg1);
            worker.ReportProgress(75, Properties.Resources.CheckingAddressOfLocalRadioModule);
            // The check reads from Fram, not RAM, so it verifies the saved copy rather than the
            // value written just before.
            var addrToVerifyInDp = ReadData(ConfigParameter.DisplayAddress, MemoryPlace.Fram);
            var reply = Send(addrToVerifyInDp, DisplayProtocol.IsAnswerOk, worker, e);
            AddrToLogPrint("Прочитан адрес: ", reply, 13, 4 * 2);
            AddSimpleMsgToLog("");
            // The exception text becomes the worker's error and is logged by OnComplete; the later
            // checks do not run.
            if (!DisplayProtocol.CheckDisplayAddress(reply, Address.DisplayNetworkAddress.ToByteArray()))
                throw new Exception("Локальный адрес сконфигурирован НЕВЕРНО!\nВозможная причина: поблизости находится другой ДП-01 в режиме конфигурирования");

            const string msg2 = "Проверка адреса удаленного радиомодуля в ПЗУ...";
            AddMsgToLog(msg2);
            worker.ReportProgress(85, Properties.Resources.CheckingAddressOdRemoteRadioModule);
            var addrMeterToVerifyInDp = ReadData(ConfigParameter.MeterAddress_01, MemoryPlace.Fram);
            reply = Send(addrMeterToVerifyInDp, DisplayProtocol.IsAnswerOk, worker, e);
            AddrToLogPrint("Прочитан адрес: ", reply, 13, 4 * 2);
            AddSimpleMsgToLog("");
            if (!DisplayProtocol.CheckCounterAddress(reply, Address.CounterNetworkAddress.ToByteArray()))
                throw new Exception("Удаленный адрес сконфигурирован НЕВЕРНО!\nВозможная причина: поблизости находится другой ДП-01 в режиме конфигурирования");

            // USB-RF mode wrote no periods, so there is nothing more to verify.
            if (UsbRfFlag) return;

            const string msg3 = "Проверка периода обновления в ПЗУ...";
            AddMsgToLog(msg3);
            worker.ReportProgress(85, Properties.Resources.CheckingUpdatePeriod);
            reply = Send(ReadData(ConfigParameter.UpdatePeriod, MemoryPlace.Fram), DisplayProtocol.IsAnswerOk, worker, e);
            AddrToLogPrint("Прочитан период: ", reply, 13, 4 * 2);
            AddSimpleMsgToLog("");
            // The expected value must be computed with the same factor used when writing, e.g. 10
            // × 60000 = 600000.
            if (!DisplayProtocol.CheckParamValue(reply, UpdatePeriod * PeriodFactor))
                throw new Exception("Период обновления сконфигурирован НЕВЕРНО!");

            const string msg4 = "Проверка периода перехода в спящий режим в ПЗУ...";
            AddMsgToLog(msg4);
            worker.ReportProgress(85, Properties.Resources.CheckingSleepPeriod);
            reply = Send(ReadData(ConfigParameter.SleepTimeout, MemoryPlace.Fram), DisplayProtocol.IsAnswerOk, worker, e);
            AddrToLogPrint("Прочитан период перехода: ", reply, 13, 4 * 2);
            AddSimpleMsgToLog("");
            if (!DisplayProtocol.CheckParamValue(reply, SleepTimeout * SleepFactor))
                throw new Exception("Период перехода в спящий режим сконфигурирован НЕВЕРНО!");
        }

        /// <summary>
        /// Without a place argument the query reads RAM; ReadConfigExchange relies on this when it
        /// reads the two periods.
        /// </summary>
        private byte[] ReadData(ConfigParameter parameter, MemoryPlace place = MemoryPlace.Ram)
        {
            return DisplayProtocol.ReadConfigQuery(parameter, UsbRfFlag, place);
        }

        public ICommand ReadConfigCommand { get; }

        /// <summary>
        /// Reads the addresses from RAM and then from ROM, followed by the software version and the
        /// noise level, and in RS-485 mode also the two periods. Only the remote address, version,
        /// RSSI and periods are stored in properties; the other reads are logged.
        /// </summary>
        private void ReadConfigExchange(object sender, DoWorkEventArgs e)
        {
            ConnectExchange(sender, e);
            var worker = sender as BackgroundWorker;
            if (worker == null) throw new ArgumentNullException();
            if (UsbRfFlag) USBRF_Prepare();
            const string msg1 = "Чтение адреса локального радиомодуля из ОЗУ...";
            AddMsgToLog(msg1);
            worker.ReportProgress(0, Properties.Resources.ReadAddressOfLocalRadioModule);
            var queryRead1 = ReadData(ConfigParameter.DisplayAddress, MemoryPlace.Ram);
            var reply = Send(queryRead1, DisplayProtocol.IsAnswerOk, worker, e);
            AddrToLogPrint("Прочитан адрес: ", reply, 13, 4 * 2);
            AddSimpleMsgToLog("");

            const string msg3 = "Чтение адреса удаленного радиомодуля из ОЗУ...";
            AddMsgToLog(msg3);
            worker.ReportProgress(25, Properties.Resources.ReadAddressOfRemoteRadioModule);
            reply = Send(ReadData(ConfigParameter.MeterAddress_01, MemoryPlace.Ram), DisplayProtocol.IsAnswerOk, worker, e);
            AddrToLogPrint("Прочитан адрес: ", reply, 13, 4 * 2);
            AddSimpleMsgToLog("");

            // The first four bytes of the parameter value give the meter address, and the
            // algorithm version derived from it selects how the address view model shows it.
            var counterAddress = (uint) DisplayProtocol.GetParamValue(reply, sizeof(uint));
            var counterAddressConverter = NetworkAddressBuilder.AnalyseAlgorithmVersion(counterAddress);
            Address.SetCounterAddress(counterAddress, counterAddressConverter);

            const string msg4 = "Чтение адреса локального радиомодуля из ПЗУ...";
            AddMsgToLog(msg4);
            worker.ReportProgress(50, Properties.Resources.ReadAddressOfLocalRadioModuleROM);
            // The ROM reads are only logged, so any difference from RAM shows up in the log and
            // nowhere else.
            reply = Send(ReadData(ConfigParameter.DisplayAddress, MemoryPlace.Fram), DisplayProtocol.IsAnswerOk, worker, e);
            AddrToLogPrint("Прочитан адрес: ", reply, 13, 4 * 2);
            AddSimpleMsgToLog("");

            const string msg5 = "Чтение адреса удаленного радиомодуля из ПЗУ...";
            AddMsgToLog(msg5);
            worker.ReportProgress(75, Properties.Resources.ReadAddressOfRemoteRadioModuleROM);
            reply = Send(ReadData(ConfigParameter.MeterAddress_01, MemoryPlace.Fram), DisplayProtocol.IsAnswerOk, worker, e);
            AddrToLogPrint("Прочитан адрес: ", reply, 13, 4 * 2);
            AddSimpleMsgToLog("");

            const string msg6 = "Чтение версии ПО...";
            AddMsgToLog(msg6);
            worker.ReportProgress(85, Properties.Resources.ReadSoftwareVersion);
            reply = Send(DisplayProtocol.ReadSoftwareVersionQuery(), DisplayProtocol.IsAnswerOk, worker, e);
            SoftwareVersion = DisplayProtocol.GetSoftwareVersion(reply);
            AddSimpleMsgToLog(String.Format("Версия ПО: {0}", SoftwareVersion));
            AddSimpleMsgToLog("");

            const string msg7 = "Чтение уровня шума...";
            AddMsgToLog(msg7);
            worker.ReportProgress(95, Properties.Resources.ReadNoiseLevel);
            reply = Send(DisplayProtocol.ReadRSSIQuery(), DisplayProtocol.IsAnswerOk, worker, e);
            RSSI = DisplayProtocol.GetRSSI(reply);
            AddSimpleMsgToLog(String.Format("Уровень шума: {0}", RSSI));
            AddSimpleMsgToLog("");

            // The two periods exist only in RS-485 mode, matching what WriteConfigExchange writes.
            if (!UsbRfFlag)
            {
                const string msg8 = "Чтение периода обновления данных...";
                AddMsgToLog(msg8);
                worker.ReportProgress(97, Properties.Resources.ReadDataUpdatePeriod);
                reply = Send(ReadData(ConfigParameter.UpdatePeriod), DisplayProtocol.IsAnswerOk, worker, e);
                // Integer division turns the stored value back into the property's unit and drops
                // any remainder, e.g. 650000 / 60000 = 10.
                UpdatePeriod = DisplayProtocol.GetParamValue(reply, sizeof(uint)) / PeriodFactor;
                AddSimpleMsgToLog(String.Format("Прочитан период: {0}", UpdatePeriod));
                AddSimpleMsgToLog("");

                const string msg9 = "Чтение периода перехода в спящий режим...";
                AddMsgToLog(msg9);
                worker.ReportProgress(97, Properties.Resources.ReadSleepPeriod);
                reply = Send(ReadData(ConfigParameter.SleepTimeout), DisplayProtocol.IsAnswerOk, worker, e);
                SleepTimeout = DisplayProtocol.GetParamValue(reply, sizeof(uint)) / SleepFactor;
                AddSimpleMsgToLog(String.Format("Прочитан период перехода: {0}", SleepTimeout));
                AddSimpleMsgToLog("");
            }
        }

        private void RestartDisplayExchange(object sender, DoWorkEventArgs e)
        {
            ConnectExchange(sender, e);
            RestartExchange(sender, e);
        }

        /// <summary>
        /// The reply check accepts anything, because the display restarts instead of answering with
        /// an OK frame.
        /// </summary>
        private void RestartExchange(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            if (worker == null)
                throw new ArgumentNullException();
            if (UsbRfFlag) USBRF_Prepare();
            AddMsgToLog("Перезагрузка...");
            worker.ReportProgress(0, Properties.Resources.ReloadProgress);
            Send(DisplayProtocol.Restart(), reply => true, worker, e); //ДП перезагрузится, не отвечая на запрос
        }

        /// <summary>
        /// Logs four bytes starting at index ix, but only when the reply has exactly len bytes;
        /// with the callers' 13 and 8 these are bytes 8 to 11. Any other length logs nothing.
        /// </summary>
        private void AddrToLogPrint(string hdr, byte[] msg, int len, int ix)
        {
            if (msg.Length != len) return;
            var buf = new byte[4];
            for (var i = 0; i < 4; i++) buf[i] = msg[ix + i];
            AddMsgToLog(hdr + Utils.ByteArrayToHexString(buf));
        }

        /// <summary>
        /// Writes to the trace log and appends a timestamped line to Result.
        /// </summary>
        private void AddMsgToLog(string msg)
        {
            _logger.Trace(msg);

            // Once Result is longer than 8192 characters it is cleared completely before the new
            // line is added, rather than trimmed.
            if (!string.IsNullOrEmpty(Result) && Result.Length > 8192)
                Result = string.Empty;
            Result += String.Format("{0} {1}{2}{3}", GetTimeStamp(), "  ", msg, Environment.NewLine);
        }

        private string GetTimeStamp()
        {
            var dt = DateTime.Now;
            // The milliseconds are not padded, so 5 ms appears as ".5" and 50 ms as ".50".
            return dt.ToLongTimeString() + @"." + dt.Millisecond.ToString();
        }

        /// <summary>
        /// Appends without a timestamp or the trace log; callers pass an empty string to add a
        /// blank separator line.
        /// </summary>
        private void AddSimpleMsgToLog(string msg)
        {
            Result += String.Format("{0}{1}", msg, Environment.NewLine);
        }

        #endregion

        public ICommand RestartDisplayCommand { get; }
        public ICommand CloseSerialChannelCommand { get; }

        public bool IsHopeIntegrationEnabled => _hopeIntegrationDetector.IsIntergrationEnabled;

        /// <summary>
        /// Settings are saved each time the view model is asked to close.
        /// </summary>
        protected override void OnRequestClose(object arg){
            SaveSettings();
        }

        /// <summary>
        /// The choices are persisted so that LoadSettings can restore them on the next start; Save
        /// writes them to the user settings store.
        /// </summary>
        private void SaveSettings()
        {
            Settings.Default.UsbRfFlag = UsbRfFlag;
            Settings.Default.DisplayAddress = Address.ViewAddress;
            Settings.Default.DisplayType = (int)Address.DisplayType;
            Settings.Default.CounterType = (int)Address.CounterType;
            Settings.Default.IsUserWantIntergrationWithHope = Address.IsUserWantIntegration;
            Settings.Default.CountRetry = CountRetry;
            Settings.Default.PortName = PortName;
            Settings.Default.TimeoutAnswer = TimeoutAnswer;
            Settings.Default.Save();
        }

        /// <summary>
        /// DisplayType is assigned before ViewAddress, and the order is kept as it stands. Each
        /// assignment goes through its property, so the change notifications and the address
        /// handler fire as usual.
        /// </summary>
        private void LoadSettings()
        {
            UsbRfFlag = Settings.Default.UsbRfFlag;
            Address.DisplayType = (DisplayType)Settings.Default.DisplayType;
            Address.ViewAddress = Settings.Default.DisplayAddress;
            Address.IsUserWantIntegration = Settings.Default.IsUserWantIntergrationWithHope;
            CountRetry = Settings.Default.CountRetry;
            PortName = Settings.Default.PortName;
            TimeoutAnswer = Settings.Default.TimeoutAnswer;
        }

        /// <summary>
        /// Stores the entered address with the serial number, then clears both so the next display
        /// starts from empty fields. If storing throws, the fields are left as they were and the
        /// error is shown without being rethrown.
        /// </summary>
        private void PushNotificationToHopeSystem()
        {
            try
            {
                HopeIntergrator.PutToStorage(Address.ViewAddress, Address.Dp01SerialNumber);
                Address.Dp01SerialNumber = string.Empty;
                Address.ViewAddress = string.Empty;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The second hint is used only when integration is both available and chosen by the user;
        /// otherwise the plain hint is shown.
        /// </summary>
        private void UpdateWriteCommandHint()
        {
            if (_hopeIntegrationDetector.IsIntergrationEnabled && Address.IsUserWantIntegration)
            {
                WriteCommandHint = Properties.Resources.WriteCommandHint2;
            }
            else
            {
                WriteCommandHint = Properties.Resources.WriteCommandHint;
            }
        }
    }
}
