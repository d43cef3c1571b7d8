/*
 * Maps three communication channel kinds to fixed numeric codes in the 10500xx range.
 */
using Valnevia.Swift.Model.Core.Diagnostics;
using Valnevia.Swift.Model.Objects.Channels;
using Valnevia.Swift.Model.Objects.Devices;
using Grid;

namespace Valnevia.Swift.Model.Core
{
	public enum ChannelType
	{
		TcpIp = 1050002,
		Serial = 1050001,
		Mb02 = 1050009,
	}
}
