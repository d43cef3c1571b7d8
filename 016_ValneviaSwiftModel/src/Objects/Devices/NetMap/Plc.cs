/*
 * Turns a device's byte-array parameter into network device records and relays that parameter's
 * change notifications. The constructor registers the parameter and subscribes to its Changed
 * event. Reading Devices deserializes the bytes into a table and maps each row to a DeviceRecord.
 * A record for the owning device, with id and parent id 1, is yielded first whether or not any
 * data is present.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Grid;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.Core;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.NetMap
{
  public class Plc : BaseObject
  {
    private const int IdIndex = 0;
    private const int ParentIdIndex = 1;
    private const int AddressIndex = 2;
    private const int SerialNumberIndex = 3;
    private const int QualityIndex = 4;

    private readonly TypedParameter<Byte[]> _data;

    internal Plc(Device device, IPropertyBase data) : base(data.Owner)
    {
      Device = device;
      _data = AddParameter<Byte[]>(device, data);
      _data.Changed += OnDataChanged;
    }

    /// <summary>
    /// DateTime.MinValue stands for an uncertain value, so callers can tell that no reliable
    /// reading exists.
    /// </summary>
    public DateTime Timestamp
    {
      get { return _data.IsUncertainValue ? DateTime.MinValue : _data.TimeStamp; }
    }

    public IEnumerable<DeviceRecord> Devices
    {
      // Returns a lazy iterator, so each enumeration deserializes the bytes again and parse errors
      // surface only while iterating.
      get { return ExtractRecords(); }
    }
    private IEnumerable<DeviceRecord> ExtractRecords()
    {
      if (_data.Value == null || _data.Value.Length == 0)
      {
        yield return new DeviceRecord(1, 1, Device.Common.DeviceAddress.Value, Device.Common.SerialNumber.Value,
          ConnectQuality.Excellent);
      }
      else
      {
        yield return new DeviceRecord(1, 1, Device.Common.DeviceAddress.Value, Device.Common.SerialNumber.Value,
          ConnectQuality.Excellent);
        using (var stream = new MemoryStream(_data.Value))
        {
          var binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new TableBinder() };
          var deserializedTable = (Table)binaryFormatter.Deserialize(stream);
          var index = 0;
          foreach (var row in deserializedTable.Rows)
          {
            yield return ExtractDeviceRecord(index, row);
            index++;
          }
        }
      }
    }

    public Device Device { get; }
    public event EventHandler<TypedEventArgs<Plc>> Changed;
    
    private void OnDataChanged(object sender, ParameterChangedEventArgs e)
    {
      // The null check skips building event arguments when nobody has subscribed.
      if (Changed != null)
        new TypedEventArgs<Plc>(this).Raise(this, ref Changed);
    }

    private DeviceRecord ExtractDeviceRecord(Int32 index, Table.Row row)
    {
      // Int32.Parse throws FormatException on a non-numeric cell, and any records yielded before
      // that row have already reached the caller.
      var id = Int32.Parse(row[IdIndex]);
      var parentId = Int32.Parse(row[ParentIdIndex]);
      var address = Int32.Parse(row[AddressIndex]);
      var serialNumber = SerialNumberFix(row[SerialNumberIndex], address);
      var quality = (ConnectQuality)Int32.Parse(row[QualityIndex]);

      return new DeviceRecord(id, parentId, address, serialNumber, quality);
    }
    private string SerialNumberFix(string serialNumber, int address)
    {
      // Only the first matching marker applies, and the address is zero-padded to seven digits
      // after the prefix, so address 42 gives "4263520000042". Serial numbers with no marker are
      // returned as read.
      if (serialNumber.Contains("С-07"))
        serialNumber = string.Format("426352{0:D7}", address);
      else if (serialNumber.Contains("С-04"))
        serialNumber = string.Format("429359{0:D7}", address);
      else if (serialNumber.Contains("С-05"))
        serialNumber = string.Format("438647{0:D7}", address);

      return serialNumber;
    }
  }
}
