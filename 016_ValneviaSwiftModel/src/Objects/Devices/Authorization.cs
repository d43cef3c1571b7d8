/*
 * Exposes two string parameters of a device, each bound to the source property under its DLMS key;
 * a missing key makes the dictionary indexer throw KeyNotFoundException during construction.
 */
using System.Collections.Generic;
using Grid;
using Valnevia.Swift.Model.DLMS;

namespace Valnevia.Swift.Model.Objects.Devices
{
	public class Authorization : BaseObject
	{
		#region Parameters

		public TypedParameter<string> UserPassword { get; }
		public TypedParameter<string> AdminPassword { get; }

		#endregion

		internal Authorization(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
			:
			base(device.DeviceObject)
		{

			UserPassword
				= AddParameter<string>(device, properties["CID=1;LN=0.0.128.100.1.255;Att=2"]);
			AdminPassword
				= AddParameter<string>(device, properties["CID=1;LN=0.0.128.100.2.255;Att=2"]);
		}
	}
}
