/*
 * Wraps a Channel model object for the UI, mirroring its enabled and connection flags, keeping an
 * observable list of device view models in step with the channel's device add and remove events,
 * and turning its event codes into short-lived receive and send indicators. The constructor builds
 * the sorted device children and then subscribes to model events. Cleanup removes those
 * subscriptions and cleans the current children. Changes to the device list go through the UI
 * dispatcher, while the indicator flags are set and cleared by one-shot 30 ms timers that run on
 * thread pool threads.
 */
using GalaSoft.MvvmLight.Threading;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Channels;
using Valnevia.Swift.Strings.Properties;
using Valnevia.Swift.ViewModel.Base.Devices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace Valnevia.Swift.ViewModel.Base.Channels
{
    /// <summary>
    /// Представление канала передачи данных.
    /// </summary>
    public class ChannelViewModel : BaseItemViewModel
    {
        /// <summary>
        /// Состояние передачи данных.
        /// </summary>
        private DataTransferState _transferState;

        /// <summary>
        /// Устройства.
        /// </summary>
        private readonly ObservableCollection<DeviceViewModel> _items;

        /// <summary>
        /// Hover callback kept so that devices added later get the same callback as those created
        /// in the constructor.
        /// </summary>
        private Action<BaseObject, bool> _onObjectHovered;
        private bool _haveConnection;

        /// <summary>
        /// Доступен.
        /// </summary>
        private bool _enabled;

        /// <summary>
        /// Таймер сброса состояния передачи данных.
        /// </summary>
        private Timer _transferStateResetTimer;

        /// <summary>
        /// _recvResetTimer and _sendResetTimer clear Recieving and Sending 30 ms after they are
        /// set, and _sendSetTimer delays setting Sending by 30 ms.
        /// </summary>
        private Timer _recvResetTimer;
        private Timer _sendSetTimer;
        private Timer _sendResetTimer;
        private bool _recieving;
        private bool _sending;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public ChannelViewModel(Channel channel, Action<BaseObject, bool> onObjectHovered)
            : base(channel, onObjectHovered)
        {
            // The null check runs after the base constructor has already received the callback,
            // and the stored reference is used for device view models created later.
            _onObjectHovered = onObjectHovered ?? throw new ArgumentNullException(nameof(onObjectHovered));
            _items = new ObservableCollection<DeviceViewModel>();
            // Children are ordered by the concatenation of prefix, name and postfix, so the prefix
            // decides the order first; devices added later through OnDeviceAdded are appended at
            // the end instead.
            foreach (var item in channel.Devices.Select(d => new DeviceViewModel(d, onObjectHovered)).OrderBy(d => d.NamePrefix + d.Name + d.NamePostfix))
                AddChild(item);
            // Initial values are copied before subscribing, so any later change arrives through
            // the Changed handlers.
            _enabled = channel.Enabled.Value;
            _haveConnection = channel.HaveConnection.Value;
            SubscribeEvents();
        }

        /// <summary>
        /// Очистка.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            // After unsubscribing, model events no longer reach this view model or its collection.
            UnsubscribeEvents();

            // Each device view model still in the list is cleaned here, while removed ones were
            // already cleaned in OnDeviceRemoved.
            foreach (var channel in _items)
                channel.Cleanup();
        }

        /// <summary>
        /// Строковое представление.
        /// </summary>
        public override string ToString()
        {
            return $"{Name} - {GetObject().Definition.ID}";
        }

        /// <summary>
        /// Дочерние элементы.
        /// </summary>
        public IEnumerable<DeviceViewModel> Items { get { return _items; } }

        /// <summary>
        /// Пользовательский постфикс имени.
        /// </summary>
        public override string NamePostfix
        {
            get
            {
                const string tcp = "(TCP)";
                const string com = "(COM)";

                // TCP and serial channels get fixed tags, and any other channel type gets a
                // localized resource text in parentheses.
                if (GetObject() is Model.Objects.Channels.TcpIpChannel)
                    return tcp;
                if (GetObject() is SerialChannel)
                    return com;
                return $"({Resources.Mb02})";
            }
        }

        /// <summary>
        /// Возвращает соответствующий объект.
        /// </summary>
        internal new Channel GetObject()
        {
            // The cast holds because the constructor hands a Channel to the base.
            return (Channel)base.GetObject();
        }

        /// <summary>
        /// Есть связь.
        /// </summary>
        public bool HaveConnection
        {
            get { return _haveConnection; }
            set
            {
                _haveConnection = value;
                RaisePropertyChanged(nameof(HaveConnection));
            }
        }

        /// <summary>
        /// Доступен.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                RaisePropertyChanged(nameof(Enabled));
            }
        }

        /// <summary>
        /// Объект 
        /// </summary>
        public Channel ChannelObject { get; internal set; }

        /// <summary>
        /// Прием.
        /// </summary>
        public bool Recieving
        {
            get { return _recieving; }
            set
            {
                _recieving = value;
                // Disposing the earlier reset timer before starting a new one restarts the 30 ms
                // window, so repeated receive signals keep the flag on until 30 ms after the last
                // one.
                _recvResetTimer?.Dispose();
                RaisePropertyChanged(nameof(Recieving));
                // A 30 ms due time with a Timeout.Infinite period fires once and sets the flag
                // back to false on a thread pool thread.
                if (value)
                    _recvResetTimer = new Timer(_ => Recieving = false, null, 30, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Передача.
        /// </summary>
        public bool Sending
        {
            get { return _sending; }
            set
            {
                _sending = value;
                _sendResetTimer?.Dispose();
                RaisePropertyChanged(nameof(Sending));
                if (value)
                    _sendResetTimer = new Timer(_ => Sending = false, null, 30, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Состояние передачи данных.
        /// </summary>
        public DataTransferState TransferState
        {
            get { return _transferState; }
            set
            {
                // Only a real change restarts the reset timer; for example, a second Recv within
                // 30 ms of the first leaves the state at Recieving and the timer untouched, so
                // Idle follows 30 ms after the first signal.
                if (_transferState != value)
                {
                    _transferStateResetTimer?.Dispose();
                    // Each non-Idle state falls back to Idle after 30 ms through
                    // ResetTransferStateCallback; setting Idle also starts this timer, which then
                    // fires without changing anything.
                    _transferStateResetTimer = new Timer(ResetTransferStateCallback, null, 30, Timeout.Infinite);

                    _transferState = value;
                    switch (value)
                    {
                        case DataTransferState.Idle:
                            Recieving = false;
                            break;
                        case DataTransferState.Recieving:
                            Recieving = true;
                            break;
                        case DataTransferState.Sending:
                            // Sending becomes true only after a 30 ms delay and then stays on for
                            // another 30 ms through its own reset timer.
                            _sendSetTimer = new Timer(_ => Sending = true, null, 30, Timeout.Infinite);
                            break;
                    }
                    RaisePropertyChanged(nameof(TransferState));
                }
            }
        }

        /// <summary>
        /// Обработчик таймера сброса состояния передачи данных.
        /// </summary>
        private void ResetTransferStateCallback(object state)
        {
            // Runs on a thread pool thread, so the TransferState change notification is raised
            // from that thread.
            TransferState = DataTransferState.Idle;
        }

        private void OnHaveConnectionChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property value arrives as object, and the cast expects the model property to
            // hold a bool.
            HaveConnection = (bool)e.Property.Value;
        }

        private void OnEnabledChanged(object sender, PropertyChangedEventArgs e)
        {
            Enabled = (bool)e.Property.Value;
        }

        /// <summary>
        /// Добавляет дочерний элемент.
        /// </summary>
        private void AddChild(DeviceViewModel child)
        {
            // Invoke waits until the UI thread has added the item, so the constructor returns with
            // every initial child in place.
            DispatcherHelper.UIDispatcher.Invoke(() =>
            {
                _items.Add(child);
            });
        }

        /// <summary>
        /// Подписывается на события.
        /// </summary>
        private void SubscribeEvents()
        {
            // Each handler attached here is detached in UnsubscribeEvents, so after Cleanup the
            // model holds no references to this object.
            var o = GetObject();
            o.DeviceAdded += OnDeviceAdded;
            o.DeviceRemoved += OnDeviceRemoved;
            o.Enabled.Changed += OnEnabledChanged;

            o.HaveConnection.Changed += OnHaveConnectionChanged;
            o.EventCode.Changed += OnEventCodeChanged;
        }

        private void OnEventCodeChanged(object sender, PropertyChangedEventArgs e)
        {
            // The current value is read from the model. Event codes other than Send and Recv
            // leave the state unchanged.
            switch (GetObject().EventCode.Value)
            {
                case ChannelEvent.Send:
                    TransferState = DataTransferState.Sending;
                    break;
                case ChannelEvent.Recv:
                    TransferState = DataTransferState.Recieving;
                    break;
            }
        }

        /// <summary>
        /// Обработчик события удаления устройства.
        /// </summary>
        private void OnDeviceRemoved(object sender, DeviceEventArgs e)
        {
            DispatcherHelper.UIDispatcher.Invoke(() =>
            {
                // Devices are matched by reference to the model object, and a device that is not
                // in the list is ignored.
                var item = _items.FirstOrDefault(d => d.GetObject() == e.Device);
                if (item != null)
                {
                    item.Cleanup();
                    _items.Remove(item);
                }
            });
        }

        /// <summary>
        /// Обработчик события добавления устройства.
        /// </summary>
        private void OnDeviceAdded(object sender, DeviceEventArgs e)
        {
            DispatcherHelper.UIDispatcher.Invoke(() =>
            {
                // New devices are appended without sorting and receive the stored hover callback.
                _items.Add(new DeviceViewModel(e.Device, _onObjectHovered));
            });
        }

        /// <summary>
        /// Отписывается от событий.
        /// </summary>
        private void UnsubscribeEvents()
        {
            var o = GetObject();
            o.DeviceAdded -= OnDeviceAdded;
            o.DeviceRemoved -= OnDeviceRemoved;
            o.Enabled.Changed -= OnEnabledChanged;

            o.HaveConnection.Changed -= OnHaveConnectionChanged;
            o.EventCode.Changed -= OnEventCodeChanged;
        }
    }
}
