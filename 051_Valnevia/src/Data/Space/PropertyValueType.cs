using System.Runtime.Serialization;

namespace Valnevia.Data.Space;

/// <summary>
/// Numeric values are part of the serialized contract and match the COM variant type codes, so
/// values must not be renumbered; gaps are intentional.
/// </summary>
[DataContract]
public enum PropertyValueType
{
    /// <summary>Int16</summary>
    [EnumMember]
    I2 = 2,

    /// <summary>Int32</summary>
    [EnumMember]
    I4 = 3,

    /// <summary>R4</summary>
    [EnumMember]
    R4 = 4,

    /// <summary>R8</summary>
    [EnumMember]
    R8 = 5,

    /// <summary>Currency</summary>
    [EnumMember]
    Currency = 6,

    /// <summary>Date</summary>
    [EnumMember]
    Date = 7,

    /// <summary>BSTR</summary>
    [EnumMember]
    String = 8,

    /// <summary>Bool</summary>
    [EnumMember]
    Bool = 11,

    /// <summary>SByte</summary>
    [EnumMember]
    I1 = 16,

    /// <summary>UI1</summary>
    [EnumMember]
    UI1 = 17,

    /// <summary>UInt16</summary>
    [EnumMember]
    UI2 = 18,

    /// <summary>UInt32</summary>
    [EnumMember]
    UI4 = 19,

    /// <summary>SAFEARRAY</summary>
    [EnumMember]
    Array = 8209
    ,BinaryBlob = 8210
    ,Enumerated = 8211
    ,StringBlob = 8212
    // OPC store names of the same types.
    ,Int8 = I1, Int16 = I2, Int32 = I4, Float = R4, Double = R8, Uint8 = UI1, Uint16 = UI2, Uint32 = UI4
    ,DateTime = Date, Decimal = Currency, Binary = Array
    // Sandbox transfer names of the same types.
    ,SByte = I1, Short = I2, Int = I4, Byte = UI1, UShort = UI2, UInt = UI4, ByteArray = Array
}
