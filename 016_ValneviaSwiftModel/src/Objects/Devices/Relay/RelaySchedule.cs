using System;
using System.Collections.Generic;
using Grid;
using Valnevia.Swift.Model.DLMS;
using VELRENIA.Model;

namespace Valnevia.Swift.Model.Objects.Devices.Relay
{
    /// <summary>
    ///     Расписание.
    /// </summary>
    public class RelaySchedule : BaseObject
    {
        /// <summary>
        /// This address and the Data property key below are the same string and must stay in sync.
        /// </summary>
        public static readonly ParameterAddress EntriesAddress = ParameterFactory.Create("CID=10;LN=0.0.13.0.128.255;Att=2");

        /// <summary>
        /// Минимальный интервал между записями в расписании.
        /// </summary>
        public const int MinSchedulePeriod = 4;

        /// <summary>
        /// Максимальный интервал между записями в расписании.
        /// </summary>
        public const int MaxSchedulePeriod = 10;

        /// <summary>
        /// Максимальное количество записей в расписании.
        /// </summary>
        public const int MaxRecordsCount = 210;


        internal RelaySchedule(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device.DeviceObject)
        {
            // Both keys must be present in properties, or the indexer throws.
            Data = AddParameter<byte[]>(device, properties["CID=10;LN=0.0.13.0.128.255;Att=2"]); //Расписание
            Crc = AddParameter<UInt32>(device, properties["CID=1;LN=1.0.0.128.210.255;Att=2"]);
        }

        /// <summary>
        /// Очистить.
        /// </summary>
        public void Clear()
        {
            // Only Data is reset. Crc keeps its last value.
            Data.SetDefaultValue();
        }

        /// <summary>
        /// Записи.
        /// </summary>
        /// <returns>Записи расписания.</returns>
        public IEnumerable<RelayScheduleRecord> Records()
        {
            // Data.Value is parsed again on every call.
            return ScheduleConverter.ToRecords(Data.Value);
        }

        /// <summary>
        ///     Данные.
        /// </summary>
        public TypedParameter<byte[]> Data { get; }

        /// <summary>
        /// Контрольная сумма.
        /// </summary>
        public TypedParameter<UInt32> Crc { get; }
    }
}
