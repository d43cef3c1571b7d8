using System;
using VELRENIA.Model;
using VELRENIA.Model.DLMS;

namespace Valnevia.Swift.Model.Objects.Devices.Relay
{
    /// <summary>
    /// Элемент расписания переключений реле.
    /// </summary>
    public class RelayScheduleRecord
    {
        /// <summary>
        /// Every property reads and writes straight through to this entry, so changes show up in
        /// DlmsRecord.
        /// </summary>
        private readonly ScheduleTableEntry _record;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="RelayScheduleRecord"/>.
        /// </summary>
        public RelayScheduleRecord()
        {
            _record = new ScheduleTableEntry();
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="RelayScheduleRecord"/>.
        /// </summary>
        /// <param name="record">Исходная DLMS-запись.</param>
        public RelayScheduleRecord(ScheduleTableEntry record)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            _record = record;
        }

        /// <summary>
        /// Номер записи [1 ... 210].
        /// </summary>
        /// <remarks>
        /// Значения должны быть уникальны и может иметь только получение значения для не существующих записей (номеров).
        /// Для того, чтобы удалить запись устанавливается свойство IsDisabled.
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">Значение меньше 1.</exception>
        public int Number
        {
            get 
            {
                return _record.Number;
            }
            set
            {
                // Zero and negatives are rejected. The upper bound of 210 is not checked here.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("Number");

                // In an unchecked context, values above 65535 wrap. For example, 65537 is stored
                // as 1.
                _record.Number = (UInt16)value;
            }
        }

        /// <summary>
        /// Признак доступности записи.
        /// </summary>
        public bool IsEnabled
        {
            get { return _record.Enable; }
            set { _record.Enable = value; }
        }

        /// <summary>
        /// Признак - выполнять каждый день.
        /// </summary>
        public bool IsEveryDay
        {
            get { return _record.IsEveryDay; }
            set { _record.IsEveryDay = value; }
        }

        /// <summary>
        /// DLMS-запись.
        /// </summary>
        public ScheduleTableEntry DlmsRecord
        {
            get { return _record; }
        }

        /// <summary>
        /// Logical name объекта, который будет исполнять сценарий событий.
        /// </summary>
        public LogicalName ScriptLogicalName
        {
            get { return _record.ScriptLogicalName; }
        }

        /// <summary>
        /// ID сценария событий.
        /// </summary>
        public ScriptSelectorTypes ScriptSelector
        {
            get { return _record.ScriptSelector; }
            set { _record.ScriptSelector = value; }
        }

        /// <summary>
        /// Дата и время переключения реле.
        /// </summary>
        public DateTime SwitchTime
        {
            get { return _record.SwitchTime; }
            set { _record.SwitchTime = value; }
        }

        /// <summary>
        /// Интервал времени в течение которого записи могут (но не обязательно) быть выполнены.
        /// </summary>
        public int ValidityWindow
        {
            get { return _record.ValidityWindow; }
            // The UInt16 cast wraps negative values. For example, −1 is stored as 65535.
            set { _record.ValidityWindow = (UInt16)value; }
        }


        /// <summary>
        /// Маска дней недели, в которые выполняется запись.
        /// </summary>
        public byte ExecWeekDays
        {
            get { return _record.ExecWeekDays; }
            set { _record.ExecWeekDays = value; }
        }

        /// <summary>
        /// Day_id для специальных дней,  -1 если запись выполняется не в спецдни.
        /// </summary>
        public Int16 ExecSpecDays
        {
            get { return _record.ExecSpecDays; }
            set { _record.ExecSpecDays = value; }
        }

        /// <summary>
        /// Дата начала выполнения ежегодных записей.
        /// </summary>
        public DateTime BeginDate
        {
            get 
            {
                return _record.BeginDate; 
            }
            set 
            {
                // Each bound is set together with the current value of the other one, so both
                // always pass through SetYearlyPeriodicInterval as a pair.
                _record.SetYearlyPeriodicInterval(value, EndDate);
            }
        }

        /// <summary>
        /// Дата конца выполнения ежегодных записей.
        /// </summary>
        public DateTime EndDate
        {
            get 
            {
                return _record.EndDate; 
            }
            set 
            {
                _record.SetYearlyPeriodicInterval(BeginDate, value);
            }
        }
    }
}
