/*
 * Converts Relation values to link-object IDs and back.
 */
namespace Valnevia.Data.Space.Extentions;

public static class RelationExtentions
{
    /// <summary>
    /// Any other relation becomes 1000010 and so reads back as Contains.
    /// </summary>
    public static int ToLinkObjectId(this Relation relation) => relation switch
    {
        Relation.Contains => 1000010,
        Relation.LinkObject => 1000011,
        Relation.Balance => 1000016,
        _ => 1000010
    };

    /// <summary>
    /// Unknown IDs are cast straight to Relation, which may give an unnamed value.
    /// </summary>
    public static Relation ToRelation(this int linkObjectId) => linkObjectId switch
    {
        1000010 => Relation.Contains,
        1000011 => Relation.LinkObject,
        1000016 => Relation.Balance,
        _ => (Relation)linkObjectId
    };
}
