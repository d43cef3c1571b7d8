using System.Collections.Generic;
using System.Linq;
using Valnevia.Data.Space;

namespace Valnevia.Space.Dictionary;

public static class SpaceDictionaryPointExtensions
{
    /// <summary> Meter (device) kinds the dictionary allows under a resource metering point </summary>
    public static IEnumerable<IObjectDefinition> GetAllMetersDefinitionsForPoint(this ISpaceDictionary dic)
        => dic.GetObjectByID((int)ObjectConsts.ТочкаУчетаРесурса)?.Relations.Select(r => r.Object).Where(d => d.IsDevice())
           ?? Enumerable.Empty<IObjectDefinition>();
}
