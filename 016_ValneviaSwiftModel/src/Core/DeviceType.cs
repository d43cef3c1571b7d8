/*
 * Maps four device models to fixed numeric codes in the 10400xx range, declared out of numeric
 * order.
 */
using Valnevia.Swift.Model.Core.Diagnostics;
using Valnevia.Swift.Model.Objects.Devices.PowerQuality;
using Valnevia.Swift.Model.DLMS;

namespace Valnevia.Swift.Model.Core
{
	public enum DeviceType
	{
		ValneviaC04 = 1040004,
		ValneviaC05 = 1040005,
		ValneviaC07 = 1040007,
		ValneviaMK01 = 1040001,
	}
}
