using System;
using System.Globalization;
using VELRENIA.Model.DLMS;

namespace Valnevia.Swift.Model.Objects.Devices.Measures.MonitorMeasures
{
    /// <summary>
    /// A measured value a register monitor can watch: the register's value, the data type of that
    /// value (a class 0 attribute of the dictionary: the value's A-XDR type) and its scaler
    /// (attribute 3, scaler_unit), decoded as the multiplier 10^scaler.
    /// </summary>
    public class Measure
    {
        internal Measure(TypedParameter<double> value, TypedParameter<DataType> valueType, EncodedParameter<byte[], double> dotPosition)
        {
            Value = value ?? throw new ArgumentNullException(nameof(value));
            ValueType = valueType ?? throw new ArgumentNullException(nameof(valueType));
            DotPosition = dotPosition ?? throw new ArgumentNullException(nameof(dotPosition));
        }

        public TypedParameter<double> Value { get; }

        public TypedParameter<DataType> ValueType { get; }

        public EncodedParameter<byte[], double> DotPosition { get; }

        /// <summary>Address of the value type of attribute <paramref name="address"/> ("CID=3;LN=x;Att=2" gives "CID=0;LN=x;Att=2").</summary>
        internal static string ValueTypeKey(DLMS.ParameterAddress address) =>
            string.Format(CultureInfo.InvariantCulture, "CID=0;LN={0};Att={1}", address.LogicalName.AsString, address.Attribute);

        /// <summary>Address of the register's scaler_unit.</summary>
        internal static string ScalerKey(DLMS.ParameterAddress address) =>
            string.Format(CultureInfo.InvariantCulture, "CID={0};LN={1};Att=3", address.ClassId, address.LogicalName.AsString);

        /// <summary>The multiplier of a scaler_unit structure {integer scaler, enum unit}; 1 when it is not read.</summary>
        internal static double DecodeScaler(byte[] scalerUnit)
        {
            if (scalerUnit == null || scalerUnit.Length == 0)
                return 1;
            var reader = new AXdrReader(scalerUnit);
            reader.ReadTag(DataType.Structure);
            reader.ReadLength();
            return Math.Pow(10, reader.ReadInteger());
        }
    }
}
