/*
 * Returns object definitions, property definitions and measure units as three separate read-only
 * lists.
 */
using Valnevia.Data;
using Valnevia.Data.Space;
using System.Collections.Generic;

namespace Valnevia.Space.Dictionary.Fluent;

public interface ISpaceDictionaryContextLoader
{
    IReadOnlyList<IObjectDefinition> GetObjects();
    IReadOnlyList<IPropertyDefinition> GetProperties();
    IReadOnlyList<IMeasureUnit> GetUnits();
}
