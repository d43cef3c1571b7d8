/*
 * Bundles a time range, object ids and channel descriptions as an immutable value with equality,
 * so two argument sets built from the same data compare and hash alike. Equals checks Begin and
 * End, then both lists element by element in order. ToString writes one line each for the range,
 * the ids and the channels, joining list items with semicolons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Valnevia.Utils.Extensions;

namespace Valnevia.Measures
{
    public class GetHolesArgs
    {
        /// <summary>
        /// ToArray copies both sequences, so later changes to the caller's collections do not alter
        /// these arguments; a null sequence throws ArgumentNullException.
        /// </summary>
        public GetHolesArgs(DateTimeOffset beging, DateTimeOffset end, IEnumerable<Guid> objectIds, IEnumerable<MeasureChannelDescription> descriptions)
        {
            Begin = beging;
            End = end;
            ObjectIds = objectIds.ToArray();
            ChannelDescriptions = descriptions.ToArray();
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(nameof(Begin)).Append(": ").Append(Begin).Append(" - ").Append(nameof(End)).Append(": ").Append(End).AppendLine();
            sb.Append(nameof(ObjectIds)).Append(": ").Append(string.Join("; ", ObjectIds)).AppendLine();
            sb.Append(nameof(ChannelDescriptions)).Append(": ").Append(string.Join("; ", ChannelDescriptions)).AppendLine();
            return sb.ToString();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is GetHolesArgs other))
                return false;

            if (other != null)
            {
                if (Begin.Equals(other.Begin))
                {
                    if (End.Equals(other.End))
                        if (ObjectIds.SequenceEqual(other.ObjectIds))
                            return ChannelDescriptions.SequenceEqual(other.ChannelDescriptions);
                }
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Starts from a fixed seed and, for each member in turn, multiplies the running value
            // by a constant and adds that member's hash; the two lists contribute through
            // GetSumOfHashCodes with a shared seed.
            var hashCode = 245995499;
            hashCode = hashCode * -1521134295 + Begin.GetHashCode();
            hashCode = hashCode * -1521134295 + End.GetHashCode();
            hashCode = hashCode * -1521134295 + ObjectIds.GetSumOfHashCodes(-143534634);
            hashCode = hashCode * -1521134295 + ChannelDescriptions.GetSumOfHashCodes(-143534634);
            return hashCode;
        }

        public DateTimeOffset Begin { get; }

        public DateTimeOffset End { get; }

        public IReadOnlyList<Guid> ObjectIds { get; }

        public IReadOnlyList<MeasureChannelDescription> ChannelDescriptions { get; }
    }
}
