/*
 * Immutable relation from FirstObject to Object, with its Relation type, count and number limits,
 * and group. ObjectDefinition.AddRelation stores such relations as outgoing and incoming links,
 * and IsTypeRecurce follows those of type Inherite.
 */
using Valnevia.Data.Space;

namespace Valnevia.Space.Dictionary
{
    public class ObjectRelation : IObjectRelation
    {
        public ObjectRelation(int id, IObjectDefinition firstObject, IObjectDefinition @object, Relation type, int requiredCount, int maxCount, int minNumber = 0, int maxNumber = 0, int minSkipNumber = 0, int maxSkipNumber = 0, int defaultNumber = 0, int groupID = 0, bool forOPC = false)
        {
            ID = id;
            FirstObject = firstObject;
            Object = @object;
            Type = type;
            RequiredCount = requiredCount;
            // A maxCount of 0 becomes 1, so this constructor never yields LimitCount 0; for
            // example, maxCount 0 gives LimitCount 1.
            LimitCount = maxCount == 0 ? 1 : maxCount;
            MinNumber = minNumber;
            MaxNumber = maxNumber;
            MinSkipNumber = minSkipNumber;
            MaxSkipNumber = maxSkipNumber;
            DefaultNumber = defaultNumber;
            GroupID = groupID;
            // ForOPC is forced false for LinkObjectOPC relations, whatever was passed.
            ForOPC = type != Relation.LinkObjectOPC && forOPC;
        }

        public override string ToString()
        {
            return "[" + FirstObject.ID + "] " + FirstObject.Name + " - [" + Object.ID + "] " + Object.Name;
        }

        public int ID { get; }
        public IObjectDefinition FirstObject { get; }
        public IObjectDefinition Object { get; }
        public Relation Type { get; }
        public int RequiredCount { get; }
        public int LimitCount { get; }
        public int MinNumber { get; }
        public int MaxNumber { get; }
        public int MinSkipNumber { get; }
        public int MaxSkipNumber { get; }
        public int DefaultNumber { get; }
        /// <summary>
        /// True exactly when GroupID lies in 20000..20100 inclusive; for example, 20050 gives true
        /// and 20101 gives false.
        /// </summary>
        public bool NoNumberInName => GroupID == 20000 || GroupID >= 20000 && GroupID <= 20100;

        public int GroupID { get; }
        public bool ForOPC { get; }
    }
}
