using System;
using Valnevia.Data.Measures;

namespace Valnevia.Measures
{
	/// <summary>
	/// Параметры даннх события <see cref="MeteringReader.NewMeterPacket"/>.
	/// </summary>
	public class NewGetMeteringPacketArgs : EventArgs
	{
		/// <summary>
		/// Пакет данных.
		/// </summary>
		public readonly MeteringPacket Packet;

		/// <param name="packet">Пакет данных. После отправки, в него не нужно записывать, поскольку this.Packet.MeteringsList = packet.MeteringsList.</param>
		public NewGetMeteringPacketArgs(MeteringPacket packet)
		{
			// The packet is stored by reference; the receiver shares its data, so the sender must
			// not change it afterwards.
			Packet = packet;
		}
	}

    public class AvailableChannelsDetectedArgs : EventArgs
    {
        public AvailableChannelsDetectedArgs(int requestId, AvailableChannels available, bool success)
        {
            // A null set is replaced by an empty one so handlers never get null.
            this.Available = available ?? new AvailableChannels(new IntervalType[0], new MeasureType[0]);
            RequestId = requestId;
            Success = success;
        }

        public int RequestId { get; }

        public AvailableChannels Available { get; }

        public bool Success { get; }
    }
}
