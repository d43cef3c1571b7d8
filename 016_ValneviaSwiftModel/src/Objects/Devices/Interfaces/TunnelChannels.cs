namespace Valnevia.Swift.Model.Objects.Devices.Interfaces
{
	/// <summary>
	/// Входной канал тунеля интерфейсов связи.
	/// </summary>
	public enum TunnelDeviceChannel
	{
		/// <summary>
		/// Plc and ZigBee share codes with Communication.Interface; RS485 uses the same code here
		/// and in TunnelServerChannel.
		/// </summary>
		None = 0x00,
		Off = None,
		RS485 = 0x03,
		Plc = 0x04,
		ZigBee = 0x05,
	}

	/// <summary>
	/// Выходной канал тунеля интерфейсов связи.
	/// </summary>
	public enum TunnelServerChannel
	{
		None = 0x00,
		Off = None,
		RS485 = 0x03,
		/// <summary>
		/// Going by the values, the low nibble groups the kind (1 for GSM, 6 for Ethernet) and the
		/// high nibble is the instance; for example GsmClient3 is 0x31.
		/// </summary>
		GsmClient1 = 0x11,
		GsmClient2 = 0x21,
		GsmClient3 = 0x31,
		GsmClient4 = 0x41,
		GsmServer = 0x51,
		GsmCsd = 0x61,
		EthernetPort1 = 0x06,
		EthernetPort2 = 0x16,
		EthernetPort3 = 0x26,
		EthernetPort4 = 0x36,
	}
}
