/*
 * Holds a pattern for selecting measurement channels, made of an optional Guid object id and a
 * channel description mask, and compares by value.
 */
using System;

namespace Valnevia.Measures
{
    public readonly struct MeasureChannelIdentityMask : IEquatable<MeasureChannelIdentityMask>
    {
        public readonly Guid? ObjectId;

        public readonly MeasureChannelDescriptionMask ChannelDescriptionMask;

        public MeasureChannelIdentityMask(Guid? objectId, MeasureChannelDescriptionMask channelDescriptionMask)
        {
            ObjectId = objectId;
            ChannelDescriptionMask = channelDescriptionMask;
        }

        public override string ToString()
        {
            return $"oid={ObjectId}, cd=[{ChannelDescriptionMask}]";
        }

        public override bool Equals(object obj)
        {
            if (obj is MeasureChannelIdentityMask a)
                return Equals(a);

            return false;
        }

        public bool Equals(MeasureChannelIdentityMask other)
        {
            // Nullable equality makes two absent object ids equal, and an absent id never equals a
            // present one.
            return ObjectId.Equals(other.ObjectId) && ChannelDescriptionMask.Equals(other.ChannelDescriptionMask);
        }

        public override int GetHashCode()
        {
            // Combines the two hashes in a multiply-and-add chain; an absent ObjectId hashes as 0.
            return ((unchecked(-1858024451 * -1521134295) + ObjectId.GetHashCode()) * -1521134295) + ChannelDescriptionMask.GetHashCode();
        }
    }
}
