/*
 * Time synchronization states, from NotSpecified (0) through the time-difference cases to
 * NotControlled.
 */
using System;

namespace Valnevia.Data
{
  [Serializable]
  public enum TimeSyncState
  {
    NotSpecified,
    TimeSynced,
    SmallTimeDiff,
    LargeTimeDiff,
    UnknownTimeDiff,
    NotControlled
  }
}
