/*
 * Causes for a relay switch, as data-contract members; Unknown is 0 and therefore the default
 * value.
 */
using System;
using System.Runtime.Serialization;

namespace Valnevia.Data
{
  [Serializable]
  [DataContract]
  public enum RelaySwitchingReason
  {
    [EnumMember]
    Unknown,
    [EnumMember]
    Local,
    [EnumMember]
    Remote,
    [EnumMember]
    Threshold,
    [EnumMember]
    Overheating,
    [EnumMember]
    Schedule,
    [EnumMember]
    Auto
  }
}
