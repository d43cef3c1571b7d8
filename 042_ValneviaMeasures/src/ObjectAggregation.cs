/*
 * Pairs an object id with a recursion flag and an Aggregation value as one immutable, serializable
 * value compared field by field. The Equals overloads, the hash code and both operators all agree
 * on those three fields.
 */
using System;

namespace Valnevia.Measures
{
    [Serializable]
    public class ObjectAggregation : IEquatable<ObjectAggregation>
    {
        public readonly int ObjectId;

        public readonly bool Reqursive;

        public readonly Aggregation Aggregation;

        public ObjectAggregation(int objectId, bool reqursive, Aggregation aggregation)
        {
            ObjectId = objectId;
            Reqursive = reqursive;
            Aggregation = aggregation;
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other.GetType() != GetType())
            {
                return false;
            }

            return Equals((ObjectAggregation) other);
        }

        /// <summary>
        /// The null check below goes through the overloaded ==, which casts to object, so it
        /// doesn't recurse.
        /// </summary>
        public bool Equals(ObjectAggregation other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return ObjectId == other.ObjectId && Reqursive == other.Reqursive && Aggregation == other.Aggregation;
        }

        public override int GetHashCode()
        {
            // Fields are combined with XOR, so ObjectId 5 with true (hash 1) gives 4, the same as
            // ObjectId 4 with false (hash 0), apart from the Aggregation term.
            return ObjectId.GetHashCode() ^ Reqursive.GetHashCode() ^ Aggregation.GetHashCode();
        }

        public static bool operator ==(ObjectAggregation m1, ObjectAggregation m2)
        {
            // Casting to object compares references, which avoids calling this operator
            // recursively. Two nulls are equal, and one null is unequal.
            if ((object) m1 == null || (object) m2 == null)
            {
                return (object) m1 == null && (object) m2 == null;
            }

            return m1.Equals(m2);
        }

        public static bool operator !=(ObjectAggregation m1, ObjectAggregation m2)
        {
            if ((object) m1 == null || (object) m2 == null)
            {
                return (object) m1 != null || (object) m2 != null;
            }

            return !m1.Equals(m2);
        }
    }
}
