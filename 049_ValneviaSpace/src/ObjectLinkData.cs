/*
 * Immutable record of a link from the owning object to another object, with its relation and its
 * list of time entries.
 */
using System;
using System.Text.Json.Serialization;
using Valnevia.Data.Space;

namespace Valnevia.Space
{
    public readonly struct ObjectLinkData
    {
        public readonly Guid ToId;
        public readonly ObjectConsts ToType;
        public readonly Relation Relation;
        public readonly ObjectLinkHistoryData[] History;

        [JsonConstructor]
        public ObjectLinkData(Guid toId, ObjectConsts toType, Relation relation, ObjectLinkHistoryData[] history)
        {
            ToId = toId;
            ToType = toType;
            Relation = relation;
            // History is required: a null array throws, while an empty array is accepted.
            History = history ?? throw new ArgumentNullException(nameof(history));
        }
    }
}
