/*
 * Shared numeric constants for client and server addresses, the default maximum PDU size and HDLC
 * framing.
 */
namespace Valnevia.Hawk.Protocols.Spodes
{
	public static class Consts
	{
		#region Клиенты

		/// <summary>
		/// 0x3FFF is the largest 14-bit value and 0x7F the largest 7-bit value; the suffixes 4 and
		/// 2 follow AddressSize.Four and Two.
		/// </summary>
		public const short BroadcastAddress4 = 0x3FFF;
		public const short BroadcastAddress2 = 0x7F;

		public const short LogicalServerAddress = 0x01;
		public const short LogicalServerAddressUser = 0x67;
		public const short LogicalServerAddressGuest = 0x10;

		public const short ClientAddressGuest = 0x10;
		public const short ClientAddressReader = 0x20;
		public const short ClientAddressConfigurator = 0x30;
		public const short ClientAddressAdministrator = 0x64; // 100
		public const short ClientAddressUser = 0x65;

		#endregion
		#region другие

		public const ushort DefaultMaxPduSize = 0xffff;
		#region Framing

		/// <summary>
		/// 0x7E is the HDLC flag byte, which marks both the start and the end of a frame.
		/// </summary>
		public const byte HdlcFrameStartEnd = 0x7E;
		public const ushort DefaultMaxTXRXSize = 0x0080;
		public const ushort MinFrameLength = 9;

		#endregion

		#endregion
	}
}
