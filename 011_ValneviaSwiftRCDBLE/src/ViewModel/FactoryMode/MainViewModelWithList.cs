/*
 * Keeps an ObservableCollection of list records in step with RegisterListCore's ListManager. It
 * starts from the stored records and then applies Created, Changed and Deleted events, each
 * marshalled to the dispatcher so the collection changes on the UI thread. Three validated
 * parameter view models collect the operator's input. Add passes that input on only when all three
 * are filled and valid, then clears the fields and sends focus back to the address box. Reset and
 * Delete act through ListManager alone, and the list follows through the events it raises.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Valnevia.Swift.RCD.BLE.CrutchMessages;
using Valnevia.Swift.RCD.BLE.Extensions;
using Valnevia.Swift.RCD.BLE.Model;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03;
using Valnevia.Swift.RCD.BLE.Model.FactoryMode;
using Valnevia.Swift.RCD.BLE.Model.Hope;
using Valnevia.Swift.RCD.BLE.Properties;

namespace Valnevia.Swift.RCD.BLE.ViewModel.FactoryMode
{
    /// <summary>
    /// The factory automatic list: the operator enters the last two bytes of a display's address,
    /// its serial and the meter serial; RegisterListCore then gets the PIN, writes the display and
    /// registers the binding as soon as the display is in range. Records can be reset or deleted.
    /// </summary>
    public class MainViewModelWithList : ObservableObject, IMainViewModel
    {
        private readonly RegisterListCore _listCore;
        private readonly bool _isFactoryMode;

        public MainViewModelWithList(bool isFactoryMode, IStoredProcExecuter storedProcExecuter, IBleEnumerator bleEnumerator,
            IDpConfigurer dpConfigurer, RegisterListCore listCore, IMb03Scanner mb03Scanner)
        {
            _isFactoryMode = isFactoryMode;
            _listCore = listCore;
            // The initial contents are a snapshot of the stored records. After that, the list
            // changes only through the three events below.
            Records = new ObservableCollection<Record>(listCore.ListManager.GetAllRecords());
            // Each change is queued and forgotten, so it lands after the event handler has
            // returned, in dispatcher order.
            listCore.ListManager.Created += (_, r) => OnDispatcher(() => Records.Add(r));
            listCore.ListManager.Changed += (_, r) => OnDispatcher(() => Replace(r));
            // A null record gives a null id, and Remove then does nothing.
            listCore.ListManager.Deleted += (_, r) => OnDispatcher(() => Remove(r?.Id));

            Mac = new ParameterViewModel<string>(new Parameter<string>("MAC (2 байта)", false, Model.Utils.IsTwoBytes));
            DpSerial = new ParameterViewModel<string>(new Parameter<string>("Серийный номер ДП", false, Model.Utils.IsDpSerialNumberValid));
            MeterSerial = new ParameterViewModel<string>(new Parameter<string>("Серийный номер ОМД", false, Model.Utils.IsMeterSerialNumberValid));
            AddCommand = new RelayCommand(Add);
            // Reset is enabled only for a non-null record whose state is not Success; the property
            // pattern rejects null.
            ResetCommand = new RelayCommand<Record>(r => _listCore.ListManager.ResetStateToAdded(r), r => r is { State: not State.Success });
            // Delete is enabled for any non-null record, successful ones included.
            DeleteCommand = new RelayCommand<Record>(r => _listCore.ListManager.DeleteRecord(r.Id), r => r != null);
        }

        /// <summary>
        /// In factory mode the factory label is appended in square brackets.
        /// </summary>
        public string Title => $"{Resources.Title_AppName} {(_isFactoryMode ? " [" + Resources.FactoryMode + "]" : "")}";

        public ObservableCollection<Record> Records { get; }

        public ParameterViewModel<string> Mac { get; }
        public ParameterViewModel<string> DpSerial { get; }
        public ParameterViewModel<string> MeterSerial { get; }

        /// <summary>Why the last add was refused, or null.</summary>
        public string ErrorMessage { get; private set; }

        public RelayCommand AddCommand { get; }
        public RelayCommand<Record> ResetCommand { get; }
        public RelayCommand<Record> DeleteCommand { get; }

        private void Add()
        {
            // All three values must be non-null and valid. Otherwise only the error text is set,
            // and the fields keep what was typed.
            if (Mac.Value == null || DpSerial.Value == null || MeterSerial.Value == null || !Mac.IsValid || !DpSerial.IsValid || !MeterSerial.IsValid)
            {
                ErrorMessage = "Заполните MAC, серийный номер ДП и серийный номер ОМД";
                OnPropertyChanged(nameof(ErrorMessage));
                return;
            }

            // The address bytes travel as a ushort parsed from the decimal text, so "4660" gives
            // 0x1234; ushort.Parse throws on anything else.
            _listCore.ListManager.AddRecord(ushort.Parse(Mac.Value), DpSerial.Value, MeterSerial.Value);
            ErrorMessage = null;
            OnPropertyChanged(nameof(ErrorMessage));
            // The fields are cleared through their model parameters so the view models show the
            // empty value. Focus then goes back to the address box, ready for the next entry.
            Mac.BaseParameter.UpdateValueByModel(string.Empty);
            DpSerial.BaseParameter.UpdateValueByModel(string.Empty);
            MeterSerial.BaseParameter.UpdateValueByModel(string.Empty);
            StrongReferenceMessenger.Default.Send(SetCursorToMacAddressTextBoxMessage.Instance);
        }

        private void Replace(Record record)
        {
            // Records are matched by Id, so a changed record replaces the entry with the same Id
            // even when it is a different object. An unknown Id is ignored.
            var index = IndexOf(record.Id);
            if (index >= 0) Records[index] = record;
        }

        private void Remove(long? id)
        {
            var index = id.HasValue ? IndexOf(id.Value) : -1;
            if (index >= 0) Records.RemoveAt(index);
        }

        /// <summary>
        /// A linear scan that returns -1 when no record has the id.
        /// </summary>
        private int IndexOf(long id)
        {
            for (var i = 0; i < Records.Count; i++)
                if (Records[i].Id == id) return i;
            return -1;
        }

        /// <summary>
        /// The task RunAsync returns is dropped through FireAndForget.
        /// </summary>
        private static void OnDispatcher(Action action) => DispatcherHelper.Instance.RunAsync(action).FireAndForget();
    }
}
