/*
 * Immutable tag holding a TagID, name and description; the DictionaryExtentions checks match tags
 * by TagID.
 */
using Valnevia.Data;

namespace Valnevia.Space.Dictionary
{
    public class Tag : ITag
    {
        public Tag(TagID id, string name, string description)
        {
            ID = id;
            Name = name;
            Description = description;
        }
        public TagID ID { get; }
        public string Name { get; }
        public string Description { get; }
    }
}
