namespace Valnevia.Hawk.Connections.MB03.Enums.Bluetooth;
// Тестовые каналы связи для  Reverse Bluetooth ModBus
enum BtChannelId : byte
{ 
	/// <summary>
	/// Zero is not a defined channel, so a default BtChannelId matches neither member.
	/// </summary>
	ConsumerDisplay = 0x01,
	TransparentChannel = 0x02,
}
