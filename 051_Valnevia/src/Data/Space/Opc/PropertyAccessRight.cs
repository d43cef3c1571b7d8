using System.Runtime.Serialization;

namespace Valnevia.Data.Space.Opc;

/// <summary>
/// ReadWrite equals Read combined with Write, so the values work as bit flags.
/// </summary>
[DataContract]
public enum PropertyAccessRight
{
    [EnumMember]
    None = 0,

    [EnumMember]
    Read = 1,

    [EnumMember]
    Write = 2,

    [EnumMember]
    ReadWrite = 3,

    // OPC store: a value the user may write.
    [EnumMember]
    UserWritable = 4
}
