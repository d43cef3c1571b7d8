/*
 * Immutable pairing of an ObjectType with its display name and image file name, all set once by
 * the constructor.
 */
using Valnevia.Data.Space;

namespace Valnevia.Space.Dictionary
{
    public class ObjectTypeDefinition
    {
        public ObjectTypeDefinition(ObjectType type, string name, string imageFile)
        {
            Type = type;
            Name = name;
            ImageFile = imageFile;
        }

        public ObjectType Type { get; }
        public string Name { get; }
        public string ImageFile { get; }
    }
}
