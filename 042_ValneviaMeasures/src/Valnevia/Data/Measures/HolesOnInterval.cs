/*
 * Defines ObjectMeasure, which pairs a space object with a measure, and HolesOnInterval, a
 * Guid-keyed map of hole lists with value equality. Equals walks both dictionaries in enumeration
 * order, so the same contents enumerated in a different order compare unequal. Holes are compared
 * with struct field equality. GetHashCode mixes only keys and list lengths, which equal instances
 * always share.
 */
using Valnevia.Data.Measures;
using Valnevia.Measures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valnevia.Data.Measures
{
    public class ObjectMeasure
    {
        public Valnevia.Data.Space.IReadOnlyObject Object;
        public Measure Measure;

        /// <summary>
        /// The default constructor leaves Object null.
        /// </summary>
        public ObjectMeasure() : this(null, new Measure())
        {

        }

        public ObjectMeasure(Valnevia.Data.Space.IReadOnlyObject @object, Measure measure)
        {
            this.Object = @object;
            this.Measure = measure;
        }
    }
}
namespace Valnevia.Measures
{
    public class HolesOnInterval
    {
        public HolesOnInterval(IReadOnlyDictionary<Guid, IReadOnlyList<Hole>> holes)
        {
            Data = holes;
        }

        public override bool Equals(object obj)
        {
            if(!(obj is HolesOnInterval other))
            {
                return false;
            }

            // Keys must match in the same order, not just as sets.
            if (!Data.Keys.SequenceEqual(other.Data.Keys))
            {
                return false;
            }

            var values = Data.Values.ToArray();
            var valuesOther = other.Data.Values.ToArray();

            if (values.Length != valuesOther.Length)
            {
                return false;
            }

            for (int i = 0; i < values.Length; i++)
            {
                if (!values[i].SequenceEqual(valuesOther[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = -301143667;
                foreach (var pair in Data)
                {
                    hash = hash * -1521134295 + pair.Key.GetHashCode();
                    // List lengths, not the holes themselves, go into the hash, so instances that
                    // differ only in hole times share a hash.
                    hash = hash * -1521134295 + pair.Value.Count;
                }
                return hash;
            }
        }

        public IReadOnlyDictionary<Guid, IReadOnlyList<Hole>> Data { get; }
    }
}
