/*
 * Holds a named list of Measures values for a display and reads or writes it as XML. Saving copies
 * the data into XmlSerialization.ConfigDisplay, which stores the values as ints. Loading reads
 * that proxy and casts the ints back.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Valnevia.Data.Display
{
  public class ConfigDisplay
  {
    public ConfigDisplay()
    {
      // Ids starts as an empty array, so a fresh instance saves with an empty id list.
      Ids = new Measures[]{};
    }

    public Measures[] Ids { get; set; }
    public string Name { get; set; }

    public void SaveTo(Stream stream)
    {
      if (stream == null)
      {
        throw new ArgumentNullException("stream");
      }
      
      // Serialization works on the int-based proxy, not on this class.
      var proxy = GetIndicatorProxy();
      var serializer = new XmlSerializer(proxy.GetType());
      serializer.Serialize(stream, proxy);
    }

    public static ConfigDisplay LoadFrom(Stream stream)
    {
      if (stream == null)
      {
        throw new ArgumentNullException("stream");
      }

      var serializer = new XmlSerializer(typeof (XmlSerialization.ConfigDisplay));
      var proxy = (XmlSerialization.ConfigDisplay)serializer.Deserialize(stream);
      // Each stored int is cast back to Measures in the same order.
      return new ConfigDisplay
      {
        Name = proxy.Name,
        Ids = proxy.Ids.Select(x => (Measures)x).ToArray(),
      };
    }

    public static ConfigDisplay LoadFrom(byte[] buffer)
    {
      if (buffer == null)
      {
        throw new ArgumentNullException("buffer");
      }
      // The byte overload wraps the buffer in a MemoryStream and reads it through the stream
      // overload.
      return LoadFrom(new MemoryStream(buffer));
    }

    private XmlSerialization.ConfigDisplay GetIndicatorProxy()
    {
      // Cast<int> unboxes each value to its integer, keeping the order.
      return new XmlSerialization.ConfigDisplay
      {
        Name = Name,
        Ids = Ids.Cast<int>().ToArray()
      };
    }
  }
}
