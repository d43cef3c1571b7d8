using System.Runtime.Serialization;
using System;
using Valnevia.Data.Space;

namespace Valnevia.Data
{
    /// <summary>
    /// Содержит значение свойства с мета-данными (Качество, Время).
    /// Если Время не указано, оно имеет значение Null. 
    /// Если Время Null, значит Качество считать не надо и его тоже нет.
    /// </summary>
    [Serializable]
    [DataContract]
    public struct ObjectPropertyInfo
    {
        /// <summary>
        /// Type and quality are stored as int rather than enums, so the contract carries plain
        /// numbers.
        /// </summary>
        [DataMember]
        private readonly int _type;

        [DataMember]
        private readonly object _value;

        [DataMember]
        private readonly DateTime? _time;

        [DataMember]
        private readonly int? _quality;

        /// <summary>
        /// No time is given, so quality is null too, as the summary above requires.
        /// </summary>
        public ObjectPropertyInfo(PropertyType type, object value)
        {
            _type = (int)type;
            _value = value;
            _time = null;
            _quality = null;
        }

        public ObjectPropertyInfo(PropertyType type, object value, DateTime? time, Quality? quality)
        {
            _type = (int)type;
            _value = value;
            _time = time;
            _quality = (int?)quality;
        }

        /* Для этого в DataContract нельзя использовать Property, а только Field */
        public ObjectPropertyInfo(PropertyType type, object value, DateTime time, Quality quality)
        {
            _type = (int)type;
            _value = value;
            _time = time;
            _quality = (int)quality;
        }

        public PropertyType Type => (PropertyType)_type;
        public object Value => _value;
        public DateTime? Time => _time;
        /// <summary>
        /// The stored int is narrowed to short before it becomes Quality. A null stored value stays
        /// null.
        /// </summary>
        public Quality? Quality => _quality == null ? null : (Quality?)(Quality)(short)(_quality.Value);
    }
}
