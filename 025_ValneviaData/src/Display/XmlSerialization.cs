/*
 * XML-serializable shape of a display configuration, with measure ids stored as ints.
 */
using System;

namespace Valnevia.Data.Display
{
  public static class XmlSerialization
  {
    [Serializable]
    public class ConfigDisplay
    {
      public int[] Ids { get; set; }
      public string Name { get; set; }
    }
  }
}
