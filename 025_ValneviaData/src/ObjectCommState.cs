/*
 * Communication states of an object, from NotSpecified (0) to NotControlled.
 */
using System;

namespace Valnevia.Data
{
  [Serializable]
  public enum ObjectCommState
  {
    NotSpecified,
    Online,
    NotConnected,
    NotActive,
    NotControlled
  }
}
