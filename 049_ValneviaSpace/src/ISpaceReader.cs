/*
 * Combines object, link and property reads with access to the space dictionary.
 */
using Valnevia.Data.Space;

namespace Valnevia.Space;

public interface ISpaceReader: ISpaceObjectsReader, ISpaceLinksReader,  ISpacePropertiesReader
{
    ISpaceDictionary SpaceDictionary { get; }
}
