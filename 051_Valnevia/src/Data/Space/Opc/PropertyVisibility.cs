/*
 * Visibility levels used by IOpcPropertyDefinition.Visibility, serialized by data contract as
 * values 0 to 3.
 */
using System.Runtime.Serialization;

namespace Valnevia.Data.Space.Opc;

[DataContract]
public enum PropertyVisibility
{
    [EnumMember]
    Anywhere = 0,

    [EnumMember]
    InClients = 1,

    [EnumMember]
    Nowhere = 2,

    [EnumMember]
    Local = 3
}
