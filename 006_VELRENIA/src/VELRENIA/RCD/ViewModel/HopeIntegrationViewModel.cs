/*
 * Keeps a persisted history of meter and DP-01 serial number pairs and exports the unsent pairs to
 * an external component. The constructor loads saved pairs newest first; adding, clearing and
 * sending each save the whole list through Loader and refresh the send button title. Destructive
 * actions and sending first ask for confirmation with a Yes/No box. Sending writes the unsent
 * pairs to a text file in the settings folder, opens the DLL form, then marks items as sent and
 * saves.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using VELRENIA.RCD.Model.IntergrationWithHope;
using VELRENIA.RCD.Properties;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace VELRENIA.RCD.ViewModel
{
    public class HopeIntegrationViewModel : ObservableObject
    {
        public HopeIntegrationViewModel()
        {
            var alreadySavedBundles = Loader.Load();

            // This replaces the instance created by the property initializer, which runs before
            // the constructor body.
            History =
                new History();

            var sortedByDateAlreadySavedBundles =
                alreadySavedBundles.OrderByDescending(x => x.DateOfConfiguring);

            foreach (var item in sortedByDateAlreadySavedBundles)
                History.Items.Add(item);

            // The title counts every stored pair, sent or not.
            CreateTitleOfSendButton(History.Items.Count);
        }

        public ICommand SendToHopeCommand =>
            _sendToHopeCommand ?? (_sendToHopeCommand = new RelayCommand(SendToHopeFromStorage));

        public ICommand ClearHopeListCommand => _clearHopeListCommand ?? (_clearHopeListCommand = new RelayCommand(ClearStorage));

        public ICommand DeleteBundleCommand => _deleteBundleCommand ?? (_deleteBundleCommand = new RelayCommand<object>
                (
                    item =>
                    {
                        if (!AreYouShure())
                            return;

                        History.DeleteItem((SerialsBundle)item);
                        CreateTitleOfSendButton(History.Items.Count);
                    }
                ));

        public ICommand TakeOffHopeStatusCommand => _takeOffHopeStatusCommand ?? (_takeOffHopeStatusCommand = new RelayCommand<object>
                (
                    item =>
                    {
                        // Any argument that is not a bundle shows a message box and stops.
                        if (!(item is SerialsBundle bundle))
                        {
                            MessageBox.Show("null");
                            return;
                        }

                        // Bundles not yet sent are ignored without asking.
                        if (!bundle.IsSendedToHope)
                            return;

                        if (!AreYouShure())
                            return;

                        History.TakeOffHopeStatus(bundle);
                    }
                ));
        public History History { get; } = new History();
        public void PutToStorage(string meterSerialNumber, string diplaySerialNumber)
        {
            // Checks run in order (meter number, display number, then that the two differ), and
            // each failure throws ArgumentException before anything is added or saved.
            if (!IsSerialNumberValid(meterSerialNumber))
                throw new ArgumentException("Неверный серийный номер счётчика");

            if (!Dp01SerialNumbers.IsSerialNumberValid(diplaySerialNumber))
                throw new ArgumentException("Неверный серийный номер ДП-01");

            if (meterSerialNumber == diplaySerialNumber)
                throw new ArgumentException("Серийные номера счётчика и дисплея совпадают");

            History.Add(new SerialsBundle(meterSerialNumber, diplaySerialNumber));

            // The full list is rewritten after every addition.
            Loader.Save(History.Items);
            CreateTitleOfSendButton(History.Items.Count);
        }

        public void ClearStorage()
        {
            if (!AreYouShure())
                return;

            History.Clear();
            Loader.Save(History.Items);
            CreateTitleOfSendButton(History.Items.Count);
        }

        #region SendToHopeFromStorage
        private void SendToHopeFromStorage()
        {
            // With nothing unsent the user gets a warning and is never asked to confirm.
            if (!History.Items.Where(x => !x.IsSendedToHope).Any())
            {
                MessageBox.Show(Resources.NothingToSend, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (!AreYouShure())
                return;

            if (!System.IO.Directory.Exists(_pathToSettingsDir))
                System.IO.Directory.CreateDirectory(_pathToSettingsDir);

            // This changes the working directory of the whole process, so the relative file name
            // below resolves inside the settings folder.
            System.IO.Directory.SetCurrentDirectory(_pathToSettingsDir);

            var bundles = History.Items.Where(x => !x.IsSendedToHope).ToArray();
            // One line per unsent pair as meter number, comma, display number and CRLF, e.g.
            // "12345678901234,<display number>\r\n".
            var serialsInHopeFormat = GetStringForHopeDataFile(bundles);

            // Any earlier file of the same name is overwritten.
            System.IO.File.WriteAllText(HopeDataFileName, serialsInHopeFormat);

            // No result is checked, so items are marked as sent once this call returns, whatever
            // happened in the form.
            HopeDll.ShowDllForm(0, 0, IntPtr.Zero);

            _logger.Info("Отправлено в Надежду: " + serialsInHopeFormat);
            History.MarkAllAsSendedToHope();
            Loader.Save(History.Items);
            CreateTitleOfSendButton(History.Items.Count);
        }
        #endregion

        /// <summary>
        /// True only for exactly 14 digits with nothing around them; null or empty gives false, and
        /// .NET's \d also accepts non-ASCII Unicode digits.
        /// </summary>
        public static bool IsSerialNumberValid(string serialNumber)
        {
            if (string.IsNullOrEmpty(serialNumber))
                return false;

            var regexp = new Regex(@"^\d{14}$");
            return regexp.IsMatch(serialNumber);
        }
        public string TitleOfSendButton { get; private set; }
        private string GetStringForHopeDataFile(IEnumerable<SerialsBundle> bundles)
        {
            var stringBuilder = new StringBuilder();
            foreach (var bundle in bundles)
            {
                stringBuilder.Append(bundle.MeterSerialNumber)
                             .Append(",")
                             .Append(bundle.DpSerialNumber)
                             .Append("\r\n");
            }

            return stringBuilder.ToString();
        }
        /// <summary>
        /// No is the default button, so pressing Enter declines.
        /// </summary>
        private bool AreYouShure() => MessageBox.Show(Resources.AreYouSure, string.Empty,
            MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes;
        private void CreateTitleOfSendButton(int count)
        {
            TitleOfSendButton = string.Format(Resources.SentToNadezhdaCount, count);
            OnPropertyChanged(nameof(TitleOfSendButton));
        }

        private const string HopeDataFileName = "Compozition.dat";
        private ICommand _sendToHopeCommand;
        private ICommand _clearHopeListCommand;
        private ICommand _deleteBundleCommand;
        private ICommand _takeOffHopeStatusCommand;

        private readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Settings folder under the user's Documents; SendToHopeFromStorage creates it when
        /// missing.
        /// </summary>
        private readonly string _pathToSettingsDir = System.IO.Path.Combine(
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), @"VALNEVIA\Swift\RCD");
    }
}
