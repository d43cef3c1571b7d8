using System.Diagnostics;
using Valnevia.Data.Space;
using Valnevia.Data.Space.Opc;

namespace Valnevia.Space.Dictionary.Opc
{
    /// <summary>
    /// Immutable description of a dictionary property as read from the DicProperty table.
    /// </summary>
    [DebuggerDisplay("{Name} Обязательное={Required}")]
    public class OpcPropertyDefinition : IOpcPropertyDefinition
    {
        public OpcPropertyDefinition(
            int id,
            string name,
            string description,
            object defaultValue,
            IEnumDefinition valueEnum,
            PropertyAccessRight accessRight,
            PropertyValueType valueType,
            bool editable,
            bool required,
            double maxValue,
            bool useMax,
            double minValue,
            bool useMin,
            PropertyVisibility visibility,
            bool protect = false)
        {
            ID = id;
            Name = name;
            Description = description;
            DefaultValue = defaultValue;
            ValueEnum = valueEnum;
            AccessRight = accessRight;
            ValueType = valueType;
            Editable = editable;
            Required = required;
            // When UseMax or UseMin is false the loader passes 0 here, so the bound value is
            // meaningful only together with its flag.
            MaxValue = maxValue;
            UseMax = useMax;
            MinValue = minValue;
            UseMin = useMin;
            Visibility = visibility;
            // Defaults to false so callers without protection data need not pass it.
            Protected = protect;
        }

        /// <summary>
        /// Идентификатор словарного свойства в базе данных.
        /// </summary>
        public int ID { get; }

        /// <summary>
        /// Уникальное имя свойства.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Текстовое описание свойства.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Значение по умолчанию.
        /// </summary>
        public object DefaultValue { get; }

        /// <summary>
        /// Словарь значений.
        /// </summary>
        public IEnumDefinition ValueEnum { get; }

        /// <summary>
        /// Доступ к свойству.
        /// </summary>
        public PropertyAccessRight AccessRight { get; }

        /// <summary>
        /// Тип значения свойства.
        /// </summary>
        public PropertyValueType ValueType { get; }

        /// <summary>
        /// Можно ли редактировать свойство.
        /// </summary>
        public bool Editable { get; }


        /// <summary>
        /// Обязательно ли свойство.
        /// </summary>
        public bool Required { get; }

        /// <summary>
        /// Максимальное значение.
        /// </summary>
        public double MaxValue { get; }

        /// <summary>
        /// Ограничено ли значение сверху.
        /// </summary>
        public bool UseMax { get; }

        /// <summary>
        /// Минимальное значение.
        /// </summary>
        public double MinValue { get; }

        /// <summary>
        /// Ограничено ли значение снизу.
        /// </summary>
        public bool UseMin { get; }

        /// <summary>
        /// Защищено ли свойство.
        /// </summary>
        public bool Protected { get; }

        /// <summary>
        /// Видимость свойства.
        /// </summary>
        public PropertyVisibility Visibility { get; }
    }
}
