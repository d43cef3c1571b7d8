/*
 * Combines object, link and property writes with a reader and the space dictionary.
 */
using Valnevia.Data.Space;

namespace Valnevia.Space;

public interface ISpaceWriter: ISpaceObjectsWriter, ISpaceLinksWriter, ISpacePropertyWriter
{
    ISpaceReader Reader { get; }
    ISpaceDictionary SpaceDictionary { get; }
}
