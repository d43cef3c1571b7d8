using Valnevia.Data;

namespace Valnevia.Services.Space.Logic;

/// <summary> Tags the controller rules look up by their old names </summary>
public static class TagIDs
{
    public const TagID TAG_EXTERNAL_DEVICES_RZA = TagID.ExternalDevices;
    public const TagID TAG_SERVICE_EQUIPMENT_SET = TagID.LocateToComplectKP;
}

/// <summary> Relation kinds compared by value with <see cref="Valnevia.Data.Space.Relation"/> </summary>
public enum ConsRelation
{
    Select = Valnevia.Data.Space.Relation.SelectObject
}
