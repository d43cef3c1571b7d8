/*
 * Brings existing objects in the space up to date with a target dictionary by adding required
 * children (Parent relations) and properties that did not exist before. Migrate pairs each target
 * definition with its old counterpart by ID. Definitions with no counterpart, or all of them when
 * there is no old dictionary, are compared against null, so every required relation and every
 * property counts as new. Children are added one at a time through the space, while properties are
 * collected and written to storage in one batch per definition. The returned number sums the
 * distinct objects changed for each definition.
 */
using Valnevia.Data.Space;
using Valnevia.Space.Storage;
using Microsoft.Extensions.Logging;
using Valnevia.Services.Space.Extensions;

namespace Valnevia.Services.Space.Migration;

public class SpaceMigration
{
    private readonly ISpace _space;
    private readonly ISpaceStorage _storage;
    private readonly ISpaceDictionary? _oldDic;
    private readonly ISpaceDictionary _targetDic;
    private readonly ILogger _logger;

    public SpaceMigration(ISpace space, ISpaceStorage storage, ISpaceDictionary? oldDic, ISpaceDictionary targetDic, ILogger logger)
    {
        _space = space;
        _storage = storage;
        _oldDic = oldDic;
        _targetDic = targetDic;
        _logger = logger;
    }

    public int Migrate()
    {
        if (_oldDic is null)
        {
            _logger.LogWarning("Старый словарь отсутствует, запущен медленный алгоритм проверки адресного пространства");
            return ProcessWithoutOldDictionary(_targetDic.Objects);
        }

        // ToDictionary throws if the old dictionary holds two definitions with the same ID.
        var oldDictionary = _oldDic.Objects.ToDictionary(key => key.ID, value => value);

        _logger.LogInformation("Начинаем миграцию объектов(со старым словарем): {Count} шт", _targetDic.Objects.Count());
        var count = 0;
        var newTypes = new List<IObjectDefinition>();
        foreach (var newDef in _targetDic.Objects)
        {
            // Definitions missing from the old dictionary are deferred and handled after the loop,
            // with no old definition to compare against.
            if (oldDictionary.TryGetValue(newDef.ID, out IObjectDefinition? oldDef) == false)
            {
                newTypes.Add(newDef);
                continue;
            }

            count += ProcessObjectDefinition(newDef, oldDef);
        }
	    _logger.LogInformation("Мигрировано объектов(со старым словарем): {Count} шт", count);

        if (newTypes.Count > 0)
        {
            count += ProcessWithoutOldDictionary(newTypes);
        }

        return count;
    }

    private int ProcessWithoutOldDictionary(IEnumerable<IObjectDefinition> definitions)
    {
        _logger.LogInformation("Начинаем миграцию объектов(без старого словаря): {Count} шт", definitions.Count());
        var count = 0;
        foreach (var definition in definitions)
        {
            count += ProcessObjectDefinition(definition, null);
        }

        _logger.LogInformation("Мигрировано объектов(без старого словаря): {Count} шт", count);

        return count;
    }

    private int ProcessObjectDefinition(IObjectDefinition obj, IObjectDefinition? oth)
    {
        // This is a set, so an object that gains several children and properties still counts
        // once.
        var notUpdatedObjects = new HashSet<int>();

        IObject[]? items = null;
        // Together, these lazy local caches query the space at most once per definition, and not
        // at all if nothing needs migrating.
        IObject[] EnumerateItems() => items ??= _space.GetObjectsByType((ObjectConsts)obj.ID).ToArray();

        var objRequiredRelations = SelectRequiredRelations(obj);

        var oldRequiredRelations = SelectRequiredRelations(oth);

        IDictionary<int, IObject[]>? childs = null;
        // Children are captured on first use and not refreshed after the AddObject calls below.
        // ToDictionary throws on duplicate object IDs.
        IDictionary<int, IObject[]> GetChilds() => childs ??= EnumerateItems().ToDictionary(key => key.Id, value => value.Children().ToArray());

        foreach (var rel in objRequiredRelations)
        {
            var ID = rel.Object.ID;
            var oldRel = Array.Find(oldRequiredRelations, r => r.Object.ID == ID);
            // Only relations whose required count rose are enforced; with old 1 and new 3, an item
            // already holding one such child gets 3 - 1 = 2 more. A decrease gives a negative
            // count, and nothing is removed.
            var count = rel.RequiredCount - (oldRel?.RequiredCount ?? 0);
            if (count <= 0)
            {
                continue;
            }

            foreach (var item in EnumerateItems())
            {
                // The shortfall is measured against the full new required count. With a new count
                // of 3, an item with no such children gets 3, and an item already holding 3 or
                // more gets none.
                var nc = rel.RequiredCount - GetChilds()[item.Id].Count(r => r.Definition.ID == ID);
                if (nc <= 0)
                {
                    continue;
                }

                for (var i = 0; i < nc; i++)
                {
                    _logger.LogInformation("Миграция словаря добавляет обязательный объект {Name}({Id}) в {To}.", rel.Object.Name, rel.Object.ID, item.StringInfo());
                    // The cast throws InvalidCastException if an item is not a SpaceObject.
                    _space.AddObject((SpaceObject)item, rel.Object);
                    notUpdatedObjects.Add(item.Id);
                }
            }
        }

        // Properties are matched by ID. With no old definition the exclusion list is empty, so
        // every property is treated as new.
        var exclude = oth?.Properties.Select(p => p.ID).ToArray() ?? Array.Empty<int>();
        var newProperties = obj.Properties.Where(p => !exclude.Contains(p.ID)).ToArray();
        if (newProperties.Length > 0)
        {
            IObject[] targetObjects = EnumerateItems();
            if (targetObjects.Length > 0)
            {
                _logger.LogInformation("Миграция словаря нашла {PropsCount} новых свойств у типа {Name}. Сейчас будем их добавлять в {ObjCount} объектов", newProperties.Length, obj.Name, targetObjects.Length);

                List<AddPropertyArgs> args = new List<AddPropertyArgs>();
                foreach (var item in targetObjects)
                {
                    IPropertyDefinition[] existedProperties = item.Properties.Select(p=>p.Definition).ToArray();
                    // Each item skips properties it already has, compared by definition equality.
                    // Items that need nothing are skipped and not counted.
                    IPropertyDefinition[]? addingProperties = newProperties.Where(p => !existedProperties.Contains(p)).ToArray();
                    if (addingProperties is []) continue;
                    // Each new property starts at its default value, with
                    // AdministrativeSubstituted quality and a DateTime.MinValue timestamp.
                    args.AddRange(addingProperties.Select(p=>new AddPropertyArgs()
                    {
                        ParentId = item.Id,
                        PropertyDefinitionId = (int)p.Type,
                        Quality = Quality.AdministrativeSubstituted,
                        Timestamp = DateTime.MinValue,
                        Value = p.DefaultValue,
                    }));
                    notUpdatedObjects.Add(item.Id);
                }
                if (args.Count > 0)
                {
                    // Properties are written straight to storage in one call, not through _space.
                    _storage.AddProperties(args);
                }
            }
        }

        // This counts distinct objects touched, not the number of children or properties added.
        return notUpdatedObjects.Count;
    }

    /// <summary>
    /// Only Parent relations count as required. A null definition or null Relations gives an empty
    /// array.
    /// </summary>
    internal static IObjectRelation[] SelectRequiredRelations(IObjectDefinition? definition) => definition?.Relations?.Where(r => r.Type == Relation.Parent).ToArray() ?? [];
}
