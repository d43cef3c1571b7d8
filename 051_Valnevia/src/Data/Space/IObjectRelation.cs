/*
 * Links FirstObject and Object by a Relation type, with count, numbering and grouping settings;
 * ISpaceDictionary.RelationBetweenObjects returns it.
 */
namespace Valnevia.Data.Space;

public interface IObjectRelation {
    int ID { get; }

    IObjectDefinition FirstObject { get; }
    IObjectDefinition Object { get; }
    /// <summary>
    /// ToLinkObjectId maps this to a numeric link ID.
    /// </summary>
    Relation Type { get; }

    int RequiredCount { get; }

    int LimitCount { get; }

    int MinNumber { get; }
    int MaxNumber { get; }
    int MinSkipNumber { get; }
    int MaxSkipNumber { get; }

    int DefaultNumber { get; }

    bool NoNumberInName { get; }

    int GroupID { get; }

    bool ForOPC { get; }

    string ToString();
}
