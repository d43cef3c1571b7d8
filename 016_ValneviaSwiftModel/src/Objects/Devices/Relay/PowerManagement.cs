/*
 * Keeps a meter's power-management mode in step with its relay modules and threshold monitors, in
 * both directions. When a user sets Mode, OnModeChanged pushes a matching relay mode and monitor
 * setup onto every relay and threshold. When the model changes a relay mode or monitor,
 * UpdateModeValue derives Mode again from those objects, or marks it uncertain if any input is
 * uncertain. TuneReadingList and TuneWritingList replace Mode's address in an exchange list with
 * the addresses Mode is built from. GetRelayStateAddressFor maps a monitored measure to the relay
 * state address used to look up the actions expected in RRE modes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grid;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects.Devices.Monitoring;
using static Valnevia.Swift.Model.Objects.Devices.Utils.Actions;
using Valnevia.Swift.Strings.Properties;
using VELRENIA.Model;
using VELRENIA.Model.DLMS;
using DisplayMeasures = Valnevia.Data.Display.Measures;

namespace Valnevia.Swift.Model.Objects.Devices.Relay
{
    /// <summary>
    ///     Управление нагрузкой.
    /// </summary>
    public class PowerManagement : BaseObject
    {
        private readonly MeterDevice _device;
        /// <summary>
        /// Optional relay schedule that may be null, so every use is null-checked. SetRREMode
        /// clears it, and TuneWritingList adds it only when it is user-set.
        /// </summary>
        private readonly RelaySchedule _schedule;
        private readonly ThresholdsBase _thresholds;


        /// <summary>
        ///     Конструктор управления нагрузкой.
        /// </summary>
        /// <param name="device">Прибор учета.</param>
        /// <param name="properties">Параметры.</param>
        /// <param name="relays">Модули с реле.</param>
        /// <param name="measures">Параметры.</param>
        /// <param name="schedule">Расписание.</param>
        /// <param name="thresholds">Пороги срабатывания и гистерезиса.</param>
        protected PowerManagement(MeterDevice device, IReadOnlyDictionary<string, IPropertyBase> properties,
            Relays relays, IEnumerable<Parameter> measures, RelaySchedule schedule, ThresholdsBase thresholds)
            : base(device.SourceObject)
        {
            _device = device;
            _schedule = schedule;

            if (thresholds == null)
                throw new ArgumentNullException("thresholds");

            // Thresholds and relays are registered as child objects. _thresholds must be assigned
            // before the subscription loop below, which reads it through the Thresholds property.
            _thresholds = AddChild<ThresholdsBase>(thresholds);

            if (relays == null)
                throw new ArgumentNullException("relays");

            Relays = AddChild(relays);
            // Copies the measures into a list, so later changes to the source sequence are not
            // seen here. A null sequence throws from ToList.
            Measures = measures.ToList();

            // Throws KeyNotFoundException if properties lacks this key. The handler attached here
            // makes user edits of Mode run OnModeChanged.
            Mode = AddParameter<PowerManagementMode>(device, properties["CID=0;LN=0.0.96.3.10.255;Att=5"]);
            Mode.Changed += OnModeChanged;

            // Only the master relay and the additional relays present at this point are
            // subscribed. A relay added later through Relays.AddRelay gets no handler.
            Relays.MasterRelay.Mode.Changed += OnRelayModeChanged;
            foreach (var relay in Relays.AdditionalRelays)
                relay.Mode.Changed += OnRelayModeChanged;

            // A change to any threshold's monitor derives Mode again, the same way a relay mode
            // change does.
            foreach (var threshold in Thresholds.AllThresholds)
            {
                threshold.Monitor.Changed += OnMonitorChanged;
            }
        }
        
        /// <summary>
        /// Режим.
        /// </summary>
        public TypedParameter<PowerManagementMode> Mode { get; }

        /// <summary>
        ///     Модули с реле.
        /// </summary>
        public Relays Relays { get; }

        /// <summary>
        ///     Измеряемые значения.
        /// </summary>
        public IReadOnlyList<Parameter> Measures { get; }

        /// <summary>
        ///     Пороги срабатывания.
        /// </summary>
        public ThresholdsBase Thresholds
        {
            get { return _thresholds; }
        }

        /// <summary>
        /// Управление нагрузкой.
        /// </summary>
        public IEnumerable<RegisterMonitor> Monitors
        {
            // Evaluated again on each access, in the order of Thresholds.AllThresholds.
            get { return _thresholds.AllThresholds.Select(t => t.Monitor); }
        }

        /// <summary>
        /// Does nothing unless Mode is requested. Otherwise it removes Mode's own address and adds
        /// the monitor, measure and relay addresses instead. Because the set is a HashSet,
        /// addresses already present are not duplicated.
        /// </summary>
        internal void TuneReadingList(HashSet<ParameterAddress> parameters)
        {
            if (!parameters.Contains(Mode.Address))  
                return;

            parameters.Remove(Mode.Address);

            foreach (var threshold in Thresholds.AllThresholds)
            {
                var monitor = threshold.Monitor;

                parameters.Add(monitor.MonitoredValueData.Address);
                parameters.Add(monitor.ThresholdsData.Address);
                parameters.Add(monitor.ActionsData.Address);

                var value = threshold.Measure;
                parameters.Add(value.Value.Address);
                parameters.Add(value.ValueType.Address);
                parameters.Add(value.DotPosition.Address);
            }

            // Every relay, the master included, adds its mode, object state and connection flag.
            foreach (var rm in Relays.AllRelays)
            {
                parameters.Add(rm.Mode.Address);
                parameters.Add(rm.ObjectState.Address);
                parameters.Add(rm.IsConnected.Address);
            }
        }

        /// <summary>
        /// Works like TuneReadingList but adds only values marked IsUserValue, so untouched monitor
        /// settings and relay modes are not sent. Measure addresses are never added for writing.
        /// </summary>
        internal void TuneWritingList(HashSet<ParameterAddress> parameters)
        {
            if (!parameters.Contains(Mode.Address))
                return;

            parameters.Remove(Mode.Address);

            foreach (var threshold in Thresholds.AllThresholds)
            {
                var monitor = threshold.Monitor;

                if (monitor.MonitoredValueData.IsUserValue)
                    parameters.Add(monitor.MonitoredValueData.Address);

                if (monitor.ThresholdsData.IsUserValue)
                    parameters.Add(monitor.ThresholdsData.Address);

                if (monitor.ActionsData.IsUserValue)
                    parameters.Add(monitor.ActionsData.Address);
            }

            foreach (var rm in Relays.AllRelays)
            {
                if (rm.Mode.IsUserValue)
                    parameters.Add(rm.Mode.Address);
            }

            // The schedule is added only when it exists and its data is marked as a user value.
            if (_schedule != null && _schedule.Data.IsUserValue)
            {
                parameters.Add(_schedule.Data.Address);
            }
        }

        /// <summary>
        /// Phase-accounting meters go through the per-phase table. All other meters get one fixed
        /// address whatever the measure.
        /// </summary>
        internal static ParameterAddress GetRelayStateAddressFor(MeterDevice device,
            ParameterAddress measure)
        {
            if (device.IsPhaseAccount)
                return GetRelayStateAddressForThreePhaseMeter(device, measure);

            return GetRelayStateAddressForOnePhaseMeter(measure);
        }

        /// <summary>
        /// Only changes flagged ChangedByModel derive Mode again, using the changed parameter's
        /// timestamp. A user edit of a relay mode leaves Mode unchanged.
        /// </summary>
        private void OnRelayModeChanged(object sender, ParameterChangedEventArgs e)
        {
            if (e.ChangedByModel)
                UpdateModeValue(e.Parameter.TimeStamp);
        }

        private void OnMonitorChanged(object sender, ParameterChangedEventArgs e)
        {
            if (e.ChangedByModel)
                UpdateModeValue(e.Parameter.TimeStamp);
        }

        /// <summary>
        /// Applies a mode the user chose to the relays and monitors, and ignores values set by the
        /// model. Custom cannot be applied, so that edit is undone. Any value outside the listed
        /// cases throws NotSupportedException with a formatted resource message.
        /// </summary>
        private void OnModeChanged(object sender, ParameterChangedEventArgs e)
        {
            if (e.ChangedByModel)
                return; //обновлялось в modelwriter

            switch (Mode.Value)
            {
                case PowerManagementMode.Custom:
                    Mode.Undo();
                    break;

                case PowerManagementMode.ForPP:
                    SetPPMode();
                    break;

                case PowerManagementMode.ForRRE:
                    SetRREMode(true);
                    break;

                case PowerManagementMode.ForRREWithoutLocalControl:
                    SetRREMode(false);
                    break;

                case PowerManagementMode.Disabled:
                    SetDisabledMode();
                    break;

                default:
                    var message = string.Format(Resources.PowerManagementModeIsNotSupported, Mode.Value);
                    throw new NotSupportedException(message);
            }
        }

        /// <summary>
        /// Sets every relay to ACD (local control) or AD (without it), clears the schedule if one
        /// exists, and points each monitor back at its threshold's measure.
        /// </summary>
        private void SetRREMode(bool localControlEnabled)
        {
            const RelayMode localControlRelayMode = RelayMode.ACD;
            const RelayMode localControlDisabledRelayMode = RelayMode.AD;

            foreach (var relay in Relays.AllRelays)
            {
                relay.Mode.Value = localControlEnabled  ? localControlRelayMode : localControlDisabledRelayMode;
            }

            _schedule?.Clear();

            foreach (var threshold in Thresholds.AllThresholds)
            {
                threshold.Monitor.MonitoredValue = threshold.Measure.Value.Address;

                // Hi, Lo and IsEnabled are assigned their own current values, so they pass through
                // the threshold setters again after MonitoredValue has changed.
                threshold.Hi = threshold.Hi;
                threshold.Lo = threshold.Lo;

                threshold.IsEnabled = threshold.IsEnabled;
            }
        }

        /// <summary>
        /// Sets every relay to ND, and points each monitor at its measure with its threshold
        /// disabled. Unlike SetRREMode, this keeps the schedule.
        /// </summary>
        private void SetPPMode()
        {
            const RelayMode pPRelayControlMode = RelayMode.ND;

            foreach (var relay in Relays.AllRelays)
            {
                relay.Mode.Value = pPRelayControlMode;
            }

            foreach (var threshold in Thresholds.AllThresholds)
            {
                threshold.Monitor.MonitoredValue = threshold.Measure.Value.Address;
                threshold.IsEnabled = false;
            }
        }

        /// <summary>
        /// Same steps as SetPPMode, but relays are set to Undefined, which IsDisabled recognises
        /// afterwards.
        /// </summary>
        private void SetDisabledMode()
        {
            foreach (var relay in Relays.AllRelays)
            {
                relay.Mode.Value = RelayMode.Undefined;
            }

            foreach (var threshold in Thresholds.AllThresholds)
            {
                threshold.Monitor.MonitoredValue = threshold.Measure.Value.Address;
                threshold.IsEnabled = false;
            }
        }

        /// <summary>
        /// Sets Mode from the current relay and monitor state, using the given timestamp. If any of
        /// those inputs is uncertain, Mode is marked uncertain instead.
        /// </summary>
        internal void UpdateModeValue(DateTime timestamp)
        {
            if (IsUncertainPowerManagementMode())
                Mode.MarkAsUncertain();
            else
                Mode.SetValue(DetectPowerManagementMode(), timestamp);
        }

        /// <summary>
        /// Загрузка мониоторов.
        /// </summary>
        /// <param name="device">Прибор учета.</param>
        private IEnumerable<RegisterMonitor> LoadMonitors(MeterDevice device)
        {
            foreach (var measure in Measures)
            {
                var actions = MeasureThresholdActions.FindActions(measure.Address.ToValueDefinition());
                if (actions == null)
                    throw new NotSupportedException(String.Format("Не найдено соответствие для измерения '{0}'",
                        measure.Address));

                var monitor = device.RegisterMonitors.FirstOrDefault(
                    m => m.Number == actions.ValueDefinition.LoadControlMonitorNum);

                if (monitor != null)
                    yield return monitor;
            }
        }

        /// <summary>
        /// Checks only relay modes and each monitor's actions and monitored value. Threshold and
        /// measure values are not checked.
        /// </summary>
        private bool IsUncertainPowerManagementMode()
        {
            if (Relays.AllRelays.Any(r => r.Mode.IsUncertainValue))
                return true;

            if (Monitors.Any(m => m.ActionsData.IsUncertainValue || m.MonitoredValueData.IsUncertainValue))
                return true;

            return false;
        }

        /// <summary>
        /// The checks run in a fixed order and the first match wins: Disabled, ForRRE,
        /// ForRREWithoutLocalControl, ForPP, then Custom. For example, all relays ND with no
        /// monitor having a defined up or down action gives ForPP. All relays ND with one monitor
        /// having such an action gives Custom.
        /// </summary>
        private PowerManagementMode DetectPowerManagementMode()
        {
            if (IsDisabled())
                return PowerManagementMode.Disabled;

            if (IsRREMode(true))
                return PowerManagementMode.ForRRE;

            if (IsRREMode(false))
                return PowerManagementMode.ForRREWithoutLocalControl;

            if (IsPPMode())
                return PowerManagementMode.ForPP;

            return PowerManagementMode.Custom;
        }

        /// <summary>
        /// AllRelays always includes the master relay, so the master at least must be Undefined;
        /// the check never passes on an empty sequence.
        /// </summary>
        private bool IsDisabled()
        {
            return Relays.AllRelays.All(r => r.Mode.Value == RelayMode.Undefined);
        }

        /// <summary>
        /// Three conditions must hold. Every relay has the expected mode, and CheckMonitoredValues
        /// passes. Each monitor with a defined monitored value has Hi and Lo actions that are
        /// either undefined or equal to those RelayActions returns for its measure's relay state
        /// address.
        /// </summary>
        private bool IsRREMode(bool localControlEnabled)
        {
            const RelayMode localControlRelayMode = RelayMode.ACD;
            const RelayMode localControlDisabledRelayMode = RelayMode.AD;

            RelayMode mode = localControlEnabled ? localControlRelayMode : localControlDisabledRelayMode;
            if (!Relays.AllRelays.All(r => r.Mode.Value == mode))
                return false;

            if (!CheckMonitoredValues())
                return false;

            foreach (var monitor in Monitors)
            {
                if (monitor.MonitoredValue.IsUndefined)
                    continue;

                // Any exception in this lookup makes the result false instead of propagating.
                // Examples are NotSupportedException for a measure missing from the three-phase
                // table, or a failed action lookup.
                try
                {
                    var expectedObjectState = GetRelayStateAddressFor(_device, monitor.MonitoredValue);
                    var expectedActions = RelayActions.FindActions(expectedObjectState.ToValueDefinition());

                    //Нет дополнительных условий для мониторинга
                    if (!monitor.Actions.HiActions.Undefined &&
                        !monitor.Actions.HiActions.Equals(expectedActions.HiActions))
                        return false;

                    if (!monitor.Actions.LoActions.Undefined &&
                        !monitor.Actions.LoActions.Equals(expectedActions.LoActions))
                        return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Requires every relay in ND, and no monitor with a defined up or down action on either
        /// its Hi or Lo side. The schedule and threshold values are not examined.
        /// </summary>
        private bool IsPPMode()
        {
            const RelayMode pPRelayControlMode = RelayMode.ND;

            if (!Relays.AllRelays.All(r => r.Mode.Value == pPRelayControlMode))
                return false;

            foreach (var monitor in Monitors)
            {
                //Есть дополнительные условия для мониторинга.
                if (!monitor.Actions.HiActions.ActionDown.Undefined || !monitor.Actions.HiActions.ActionUp.Undefined ||
                    !monitor.Actions.LoActions.ActionDown.Undefined || !monitor.Actions.LoActions.ActionUp.Undefined)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Walks Measures in order. It returns false at the first measure with no
        /// MeasureThresholdActions entry, and true at the first measure whose LoadControlMonitorNum
        /// matches a monitor Number. It returns false if nothing matches or Measures is empty.
        /// </summary>
        private bool CheckMonitoredValues()
        {
            foreach (var measure in Measures)
            {
                var actions = MeasureThresholdActions.FindActions(measure.Address.ToValueDefinition());
                if (actions == null)
                    return false;

                var monitor = Monitors.FirstOrDefault(m => m.Number == actions.ValueDefinition.LoadControlMonitorNum);
                if (monitor != null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Needs meter.PowerManagement to be set, because it reads the real relay count from there.
        /// With one real relay, every phase maps to the same address as the totals; otherwise
        /// phases A, B and C each get their own address. Any other measure throws
        /// NotSupportedException.
        /// </summary>
        private static ParameterAddress GetRelayStateAddressForThreePhaseMeter(MeterDevice meter,
            ParameterAddress measure)
        {
            bool isOneRelayDevice = meter.PowerManagement.Relays.RealRelayCount == 1;

            switch (measure.ToMeasure())
            {
                case DisplayMeasures.CurrentEnergyA:
                case DisplayMeasures.CurrentPowerA:
                case DisplayMeasures.CurrentCurrentA:
                    return isOneRelayDevice
                        ? ParameterFactory.Create("CID=70;LN=0.0.96.3.10.255;Att=2")
                        : ParameterFactory.Create("CID=70;LN=0.0.128.2.0.255;Att=2");

                case DisplayMeasures.CurrentEnergyB:
                case DisplayMeasures.CurrentPowerB:
                case DisplayMeasures.CurrentCurrentB:
                    return isOneRelayDevice
                        ? ParameterFactory.Create("CID=70;LN=0.0.96.3.10.255;Att=2")
                        : ParameterFactory.Create("CID=70;LN=0.0.128.2.1.255;Att=2");

                case DisplayMeasures.CurrentEnergyC:
                case DisplayMeasures.CurrentPowerC:
                case DisplayMeasures.CurrentCurrentC:
                    return isOneRelayDevice
                        ? ParameterFactory.Create("CID=70;LN=0.0.96.3.10.255;Att=2")
                        : ParameterFactory.Create("CID=70;LN=0.0.128.2.2.255;Att=2");

                case DisplayMeasures.CurrentEnergy:
                case DisplayMeasures.CurrentPower:
                case DisplayMeasures.CurrentCurrent:
                    return ParameterFactory.Create("CID=70;LN=0.0.96.3.10.255;Att=2");

                default:
                    throw new NotSupportedException("Неподдерживаемая комбинация");
            }
        }

        private static ParameterAddress GetRelayStateAddressForOnePhaseMeter(ParameterAddress measure)
        {
            return ParameterFactory.Create("CID=70;LN=0.0.96.3.10.255;Att=2");
        }
    }
}
