/*
 * Packs channel descriptions and object ids into integer keys and unpacks them again. A channel
 * key is a 32-bit value with the measure type in the low 24 bits and
 * IntervalType*4+ValueInterpretation in the top 8 bits. The 64-bit key puts the object id in the
 * high 32 bits above the channel key.
 */
using System;
using Valnevia.Data.Measures;

namespace Valnevia.Measures
{
    public static class MeteringExtentions
    {
        public static ChannelDescription WithInterpretation(this ChannelDescription channelDescription, ValueInterpretation interpretation)
        {
            return new ChannelDescription(channelDescription.Type, channelDescription.IntervalType, interpretation);
        }

        public static ulong GetChannelKey(int objectId, ChannelDescription channel)
        {
            // ToKey fits in 32 bits, so the + never carries into the object-id half, and
            // AsChannelDescription recovers both parts.
            return ((ulong)objectId << 32) + channel.ToKey();
        }

        public static ulong GetChannelKey(this Metering metering)
        {
            return GetChannelKey(metering.IdObject, metering.Channel);
        }
      


        public static ulong GetChannelKey(this Metering2 metering)
        {
            return GetChannelKey(metering.Identity.IdObject, metering.Identity.Channel);
        }

        public static ulong GetChannelKey(this MeasureChannelDescription channel, int objectId)
        {
            return ((ulong)objectId << 32) + channel.ToKey();
        }


        public static (ulong Channel, DateTime Time) GetMeteringKey(this Metering metering)
        {
            return (GetChannelKey(metering.IdObject, metering.Channel), metering.TimeEnd);
        }

        public static uint ToKey(this ChannelDescription channel)
        {
            uint key = (uint)channel.Type;

            // + binds tighter than <<, so this is ((IntervalType << 2) + ValueInterpretation) <<
            // 24; e.g. Type 5, IntervalType 3 and ValueInterpretation 1 give (13 << 24) + 5 =
            // 218103813.
            key += ((uint)channel.IntervalType << 2)
            + (uint)channel.ValueInterpretation << 24;

            return key;
        }

        public static uint ToKey(this MeasureChannelDescription channel)
        {
            uint key = (uint)channel.Type;

            key += ((uint)channel.IntervalType << 2)
            + (uint)channel.ValueInterpretation << 24;

            return key;
        }

        public static ChannelDescription AsChannelDescription(this uint key)
        {
            uint type = key & 0x00FFFFFF;
            key >>= 24;
            // Round-trips only when ValueInterpretation is below 4, IntervalType below 64 and Type
            // below 2^24; e.g. 218103813 decodes to type 5, interpretation 1 and interval 3.
            var interpretation = (ValueInterpretation)(key % 4);
            key >>= 2;
            var interval = (IntervalType)key;

            return new ChannelDescription((MeasureType)type, interval, interpretation);
        }

        public static ChannelDescription AsChannelDescription(this ulong key, out int objectId)
        {
            var result = ((uint)key).AsChannelDescription();
            objectId = (int)(key >> 32);
            return result;
        }
    }
}
