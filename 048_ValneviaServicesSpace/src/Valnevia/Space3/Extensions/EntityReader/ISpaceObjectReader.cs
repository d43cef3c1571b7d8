/*
 * Declares a contract for reading entities of a caller-chosen type, either for given identifiers
 * or all of them.
 */
using System.Collections.Generic;

namespace Valnevia.Space3.Extensions.EntityReader;

public interface ISpaceObjectReader
{
    IEnumerable<T> Read<T>(int[] ids);

    IEnumerable<T> Read<T>();
}
