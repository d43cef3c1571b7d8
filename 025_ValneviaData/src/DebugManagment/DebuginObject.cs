/*
 * Data-contract types for a tree of debug objects. DebuginObject is a node with its kind, a
 * nullable integer setting for each debug column and an array of children. DebuginObjectProp
 * carries one boolean value for one column of an object. ColumnNameDebug names the columns, and
 * DebugObjectType names the node kinds.
 */
using System;
using System.Runtime.Serialization;

namespace Valnevia.Data.DebugManagment
{
  [DataContract(
    Name = "ColumnNameDebug")]
  public enum ColumnNameDebug
  {
    [EnumMember]
    DebugChannel,
    [EnumMember]
    DebugModem,
    [EnumMember]
    DebugLevel1,
    [EnumMember]
    DebugMk,
    [EnumMember]
    DebugPy,
  }

  [DataContract(
    Name = "DebugObjectType")]
  public enum DebugObjectType
  {
    [EnumMember]ChannelGroup,
    [EnumMember]DebugModem,
    [EnumMember]Channel,
    [EnumMember]Mk,
    [EnumMember]Pu,
  }

  [Serializable]
  [DataContract]
  public class DebuginObject
  {
    /// <summary>
    /// An empty constructor lets serializers create the object before they set its properties.
    /// </summary>
    public DebuginObject()
    {
    }

    /// <summary>
    /// Every argument maps one-to-one to the property of the same name; children is stored as
    /// given, without a copy.
    /// </summary>
    public DebuginObject(int id, DebugObjectType type, string name, int? debugChannel, int? debugModem, int? debugLevel1, int? debugMk, int? debugPy, DebuginObject[] children)
    {
      Id = id;
      Name = name;
      DebugChannel = debugChannel;
      DebugModem= debugModem;
      DebugLevel1 = debugLevel1;
      DebugMk = debugMk;
      DebugPy = debugPy;
      Children = children;
      Type = type;
    }

    [DataMember]
    public int Id { get; set; }

    [DataMember]
    public string Name { get; set; }
    /// <summary>
    /// Each nullable debug setting is null when the object has no value for that column.
    /// </summary>
    [DataMember]
    public int? DebugChannel { get; set; }
    [DataMember]
    public int? DebugModem { get; set; }
    [DataMember]
    public int? DebugLevel1 { get; set; }
    [DataMember]
    public int? DebugMk { get; set; }
    [DataMember]
    public int? DebugPy { get; set; }
    [DataMember]
    public DebugObjectType Type { get; set; }
    /// <summary>
    /// The children form the tree, and each child is itself a DebuginObject with its own Children.
    /// </summary>
    [DataMember]
    public DebuginObject[] Children { get; set; }
  }

  [Serializable]
  [DataContract]
  public class DebuginObjectProp
  {
    public DebuginObjectProp()
    {
    }

    /// <summary>
    /// propType is kept as a plain int, so its meaning is not checked here.
    /// </summary>
    public DebuginObjectProp(int id, ColumnNameDebug columnType, int propType, bool value)
    {
      Id = id;
      PropType = propType;
      ColumnType = columnType;
      Value = value;
    }

    [DataMember]
    public int Id { get; set; }

    [DataMember]
    public ColumnNameDebug ColumnType { get; set; }
    [DataMember]
    public int PropType { get; set; }
    [DataMember]
    public bool Value { get; set; }
  }
}
