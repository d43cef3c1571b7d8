/*
 * Outcomes of an operation as data-contract members, including the in-progress Queued and
 * Processing states.
 */
using System;
using System.Runtime.Serialization;

namespace Valnevia.Data.Operations
{
  [Serializable]
  [DataContract]
  public enum OperationResult
  {
    [EnumMember]Successed,
    [EnumMember]Failed,
    [EnumMember]Canceled,
    [EnumMember]Unsupported,
    [EnumMember]Queued,
    [EnumMember]Processing,
  }
}
