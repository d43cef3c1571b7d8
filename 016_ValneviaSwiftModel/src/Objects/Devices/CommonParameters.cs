/*
 * Groups identification parameters shared by devices, binding each one to the source property
 * looked up by its DLMS key. The device address gets a default-value procedure. For a meter device
 * with a usable serial number, that procedure derives the address from the serial number. In every
 * other case it falls back to the parameter definition's default.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Grid;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects.Devices.DisplayConfigs;
using Valnevia.Services.Space.Logic;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Devices
{
	public class CommonParameters : BaseObject
	{
		#region Parameters

		public TypedParameter<int> DeviceAddress { get; }
		public TypedParameter<string> SoftwareVersion { get; }
		public TypedParameter<string> ManufacturerCode { get; }
		public TypedParameter<string> LogicalName { get; }
		public TypedParameter<string> MeteringPointName { get; }
		public TypedParameter<string> SerialNumber { get; }


		#endregion Parameters

		internal CommonParameters(Device device,
						 IReadOnlyDictionary<string, IPropertyBase> properties)
			:
			base(device.DeviceObject)
		{
			DeviceAddress = AddParameter<int>(device,
											  properties["CID=23;LN=0.0.22.0.0.255;Att=9"]);
			// The procedure reads SerialNumber when it is invoked, not when it is registered here.
			DeviceAddress.SetDefaultValueProc(DefaultAddressGenerator);

			SoftwareVersion = AddParameter<string>(device,
												   properties["CID=1;LN=1.0.0.2.0.255;Att=2"]);

			ManufacturerCode = AddParameter<string>(device,
													properties["CID=1;LN=1.0.0.2.128.255;Att=2"]);

			LogicalName = AddParameter<string>(device,
											   properties["CID=1;LN=0.0.42.0.0.255;Att=2"]);
			MeteringPointName = AddParameter<string>(device,
													 properties["CID=1;LN=0.0.96.1.1.255;Att=2"]);
			SerialNumber = AddParameter<string>(device,
												properties["CID=1;LN=0.0.96.1.0.255;Att=2"]);
        }

		private object DefaultAddressGenerator(Parameter address)
		{
			// Derivation happens only for a meter device whose serial number is flagged neither
			// bad nor uncertain; every other case returns the definition's default value.
			if (SerialNumber.Device is MeterDevice && !SerialNumber.IsBadValue && !SerialNumber.IsUncertainValue)
			{
			    return Model.Utils.GetDefaultAddressFromSerialNumber(SerialNumber.Value);
            }
            return address.Definition.DefaultValue;
		}
	}
}
