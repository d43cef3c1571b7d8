/*
 * Property metadata for the dictionary. BasePropertyDefinition is a mutable set of ID, name and
 * type fields, and PropertyCategory pairs a value category with a name and value type.
 * PropertyDefinition is the full, mostly immutable definition held by ObjectDefinition. It gathers
 * tags and value ranges after construction and derives MinValue and MaxValue from the ranges
 * lazily. All AddRange calls must therefore happen before either bound is first read, since later
 * ranges don't change a cached bound.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Data.Space.Opc;

namespace Valnevia.Space.Dictionary
{
    public class BasePropertyDefinition
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public PropertyType Type { get; set; }
        public PropertyValueType ValueType { get; set; }
        public PropertyValueCategory ValueCategory { get; set; }
    }

    public class PropertyCategory
    {
        public PropertyCategory(PropertyValueCategory id, string name, PropertyValueType valueType)
        {
            ID = id;
            Name = name;
            ValueType = valueType;
        }

        public PropertyValueCategory ID { get; }
        public string Name { get; }
        public PropertyValueType ValueType { get; }
    }

    [DebuggerDisplay("{Name}")]
    public class PropertyDefinition : IPropertyDefinition, IComparable<PropertyDefinition>
    {
        /// <summary>
        /// Computed on first read from _ranges and then cached; the true flag asks Lazy for
        /// thread-safe initialization.
        /// </summary>
        private readonly Lazy<double> _minValue;
        private readonly Lazy<double> _maxValue;
        private readonly List<ITag> _tags;
        /// <summary>
        /// Stays null until the first AddRange, so Ranges returns null, not an empty sequence, for
        /// a definition without ranges.
        /// </summary>
        private List<ValueRange> _ranges;

        public PropertyDefinition(int id, int baseID, string name, string description, PropertyType type, Type typeOfValue, PropertyValueType valueType, object defaultValue, PropertyValueCategory valueCategory, IMeasureUnit unit, IEnumDefinition valueEnum, string constraintSet, AccessRight accessRight, IOpcPropertyDefinition opcProperty, IEnumerable<IProtocolSpecification> protocolSpecifications, int sortGroup)
        {
            ID = id;
            BaseID = baseID;
            Name = name;
            Description = description;
            Type = type;
            TypeOfValue = typeOfValue;
            ValueType = valueType;
            DefaultValue = defaultValue;
            ValueCategory = valueCategory;
            Unit = unit;
            ValueEnum = valueEnum;
            ConstraintSet = constraintSet;
            AccessRight = accessRight;
            ProtocolSpecifications = protocolSpecifications;
            SortGroup = sortGroup;
            OpcProperty = opcProperty;
            _tags = new List<ITag>();

            _maxValue = new Lazy<double>(CalculateMaxValue, true);
            _minValue = new Lazy<double>(CalculateMinValue, true);
        }

        /// <summary>
        /// ID and BaseID are -1, and every other property keeps its default, so Name is null and
        /// ValueType holds its enum default.
        /// </summary>
        public PropertyDefinition()
        {
            ID = -1;
            BaseID = -1;
            _tags = new List<ITag>();
            _maxValue = new Lazy<double>(CalculateMaxValue, true);
            _minValue = new Lazy<double>(CalculateMinValue, true);
        }

        /// <summary>
        /// Orders by ID only; other must not be null.
        /// </summary>
        public int CompareTo(PropertyDefinition other)
        {
            return ID.CompareTo(other.ID);
        }

        public void AddTag(ITag tag)
        {
            if (!_tags.Contains(tag))
            {
                _tags.Add(tag);
            }
        }

        /// <summary>
        /// Creates the list on the first call; ranges keep insertion order.
        /// </summary>
        public void AddRange(ValueRange range)
        {
            (_ranges ?? (_ranges = new List<ValueRange>())).Add(range);
        }

        /// <summary>
        /// Compares the definition's metadata, leaving out ID, TypeOfValue, tags and protocol
        /// specifications. Unit and ValueEnum are compared by reference, and OpcProperty by ID, so
        /// two null OPC properties match. DefaultValue goes through object.Equals, so a boxed int 1
        /// and a boxed long 1 differ. Reading MinValue and MaxValue here fixes their cached bounds.
        /// </summary>
        public bool SameAs(PropertyDefinition OtherProperty)
        {
            if (
                (BaseID == OtherProperty.BaseID)
                && (Name == OtherProperty.Name)
                && (Description == OtherProperty.Description)
                && (Type == OtherProperty.Type)
                && (ValueType == OtherProperty.ValueType)
                && (Equals(DefaultValue, OtherProperty.DefaultValue))
                && (ValueCategory == OtherProperty.ValueCategory)
                && (Unit == OtherProperty.Unit)
                && (ValueEnum == OtherProperty.ValueEnum)
            )
            {
                // Ranges count only through their derived bounds, so [0,10] and [0,5]+[5,10]
                // compare equal.
                if (MinValue.Equals(OtherProperty.MinValue))
                {
                    if
                    (
                        (MaxValue.Equals(OtherProperty.MaxValue))
                        && (ConstraintSet == OtherProperty.ConstraintSet)
                        && (AccessRight == OtherProperty.AccessRight)
                        && (OpcProperty?.ID == OtherProperty.OpcProperty?.ID)
                        && (SortGroup == OtherProperty.SortGroup)
                    )
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public override string ToString()
        {
            return Name;
        }

        public int ID { get; }
        public int BaseID { get; }
        public string Name { get; }
        public string Description { get; }
        public PropertyType Type { get; }
        public Type TypeOfValue { get; }
        public PropertyValueType ValueType { get; }
        public int SortGroup { get; }
        public object DefaultValue { get; }
        public PropertyValueCategory ValueCategory { get; }
        public IMeasureUnit Unit { get; }
        public IEnumDefinition ValueEnum { get; }
        public double MinValue => _minValue.Value;
        public double MaxValue => _maxValue.Value;
        public string ConstraintSet { get; }
        public AccessRight AccessRight { get; }
        public IEnumerable<ITag> Tags => _tags;
        public IEnumerable<IValueRange> Ranges => _ranges;
        public IEnumerable<IProtocolSpecification> ProtocolSpecifications { get; }
        public IOpcPropertyDefinition OpcProperty { get; }

        /// <summary>
        /// Smallest Min across all ranges, or double.MinValue when there are none; for example,
        /// ranges [-5,5] and [0,100] give -5.
        /// </summary>
        private double CalculateMinValue()
        {
            if (_ranges?.Any() == true)
            {
                var min = _ranges[0].Min;
                for (var i = 1; i < _ranges.Count; i++)
                {
                    if (_ranges[i].Min < min)
                    {
                        min = _ranges[i].Min;
                    }
                }

                return min;
            }

            return double.MinValue;
        }

        /// <summary>
        /// Largest Max across all ranges, or double.MaxValue when there are none; the same two
        /// ranges give 100.
        /// </summary>
        private double CalculateMaxValue()
        {
            if (_ranges?.Any() == true)
            {
                var max = _ranges[0].Max;
                for (var i = 1; i < _ranges.Count; i++)
                {
                    if (_ranges[i].Max > max)
                    {
                        max = _ranges[i].Max;
                    }
                }

                return max;
            }

            return double.MaxValue;
        }
    }
}
