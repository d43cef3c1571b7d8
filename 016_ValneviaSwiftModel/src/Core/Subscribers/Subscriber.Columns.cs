/*
 * Pairs each subscriber table column header text with an int field of the same stem. The header
 * strings are constants, while the int fields belong to each instance and stay 0 until other code
 * sets them.
 */
namespace Valnevia.Swift.Model.Core.Subscribers
{
    internal class SubscriberColumns
    {
        #region Column names
        /// <summary>
        /// Name is an int paired with NameColumnName, not the subscriber's name text.
        /// </summary>
        internal int Name;
        public const string NameColumnName = "ФИО";
        public const string SettlementColumnName = "Населенный пункт";
        public const string StreetColumnName = "Улица";
        public const string HouseColumnName = "Дом";
        public const string FlatColumnName = "Квартира";
        public const string MeterSerialNumberColumnName = "Заводской номер счётчика";
        public const string UspdSerialNumberColumnName = "УСПД";

        internal int Settlement;
        internal int Street;
        internal int House;
        internal int Flat;
        internal int MeterSerialNumber;
        internal int UspdSerialNumber;

        internal int PlcKey;
        public const string PlcKeyColumnName = "Ключ PLC";

        internal int ZigBeeChannel;
        public const string ZigBeeChannelColumnName = "Канал Zigbee";

        internal int ZigBeeKey;
        public const string ZigBeeKeyColumnName = "Ключ Zigbee";
        #endregion
    }
}
