/*
 * Keeps the subscriber check results for a changing set of communicators. Update moves the
 * parameter-change subscriptions from the communicators that left the set to those that joined it.
 * It then runs the core's subscriber check on a thread-pool task and swaps in the new results only
 * if the run was not cancelled. Changes to the watched network keys and channel mask are passed on
 * through ParametersChanged, and this class does not recheck on them by itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using NLog;
using Valnevia.Swift.Model.Core.Subscribers;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.ViewModel.Command;

namespace Valnevia.Swift.ViewModel.Area.Work.NetMap
{
    /// <summary>
    /// The subscribers listed for the selected communicators, each checked against the
    /// communicators' net maps and network keys.
    /// </summary>
    public class SubscribersViewModel : ViewModelBase
    {
        private readonly MainViewModel _mainVm;
        /// <summary>
        /// The communicators currently subscribed through Watch; Update compares the new set
        /// against it, so a communicator that stays selected is not subscribed a second time.
        /// </summary>
        private ValneviaMk01[] _communicators;
        private SubscriberCheckResult[] _items;

        internal SubscribersViewModel(MainViewModel mainVm, CommandsViewModel commands)
        {
            _mainVm = mainVm ?? throw new ArgumentNullException(nameof(mainVm));
            if (commands == null)
                throw new ArgumentNullException(nameof(commands));
            _communicators = new ValneviaMk01[0];
            _items = new SubscriberCheckResult[0];
        }

        /// <summary>
        /// Raised when a network key or channel mask of a checked communicator changes, since the
        /// check results depend on them.
        /// </summary>
        public event EventHandler ParametersChanged;

        public IEnumerable<SubscriberCheckResult> Items => _items;

        /// <summary>
        /// Checks the subscribers of the communicators in the background; a cancelled check
        /// leaves the earlier results.
        /// </summary>
        internal Task Update(IEnumerable<ValneviaMk01> communicators, CancellationToken cancellation)
        {
            // Taken as an array once, so both comparisons below and the background task work on
            // the same set.
            var selected = communicators.ToArray();
            foreach (var communicator in _communicators.Except(selected))
                Watch(communicator, false);
            foreach (var communicator in selected.Except(_communicators))
                Watch(communicator, true);
            _communicators = selected;

            // Results are stored and announced from the pool thread, so the Items change
            // notification is raised off the calling thread.
            return Task.Run(() =>
            {
                try
                {
                    var results = _mainVm.Core.Subscribers.CheckSubscribers(cancellation, selected).ToArray();
                    // A run cancelled after the check returned still leaves _items untouched, so
                    // the earlier results stay and no notification is raised.
                    cancellation.ThrowIfCancellationRequested();
                    _items = results;
                    RaisePropertyChanged(nameof(Items));
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception e)
                {
                    // Any other failure is logged and swallowed; the returned task still completes
                    // normally and _items keeps its earlier value.
                    LogManager.GetCurrentClassLogger().Error(e);
                }
            });
        }

        private void Watch(ValneviaMk01 communicator, bool on)
        {
            var interfaces = communicator.Interfaces;
            // The same three parameters serve for both subscribing and unsubscribing, so += and -=
            // stay paired; a parameter added here is covered in both directions.
            foreach (var parameter in new Parameter[] { interfaces.Plc.NetKey, interfaces.ZigBee.NetKey, interfaces.ZigBee.ChannelMask })
            {
                if (on)
                    parameter.Changed += OnParameterChanged;
                else
                    parameter.Changed -= OnParameterChanged;
            }
        }

        private void OnParameterChanged(object sender, ParameterChangedEventArgs e) =>
            ParametersChanged?.Invoke(this, EventArgs.Empty);
    }
}
