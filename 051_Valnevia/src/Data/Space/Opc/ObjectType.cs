/*
 * Kinds of OPC object, serialized by data contract. Root is -1 and the other members run from 0 to
 * 8.
 */
using System.Runtime.Serialization;

namespace Valnevia.Data.Space.Opc;

[DataContract]
public enum ObjectType
{
    /// <summary>
    /// Специальное значение. В ином случае возьмется из иерархии
    /// </summary>
    [EnumMember]
    Root = -1,

    /// <summary>
    /// An ObjectType that is never set defaults to Channel (0), not Root.
    /// </summary>
    [EnumMember]
    Channel = 0,

    [EnumMember]
    KP = 1,

    [EnumMember]
    Module = 2,

    [EnumMember]
    Object = 3,

    [EnumMember]
    TimeTask = 4,

    [EnumMember]
    Input = 5,

    [EnumMember]
    Link = 6,

    [EnumMember]
    Agregat = 7,

    [EnumMember]
    SubAgregat = 8
}
