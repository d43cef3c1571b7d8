/*
 * Describes copying an object under another object, optionally under a new name; only the two
 * factories create it. WithRestore takes a links filter, while Simple leaves RestoreLinksFilter
 * null and makes the new name optional.
 */
namespace Valnevia.Space
{
    public sealed class CopyObjectArg
    {
        public static CopyObjectArg WithRestore(ISpaceObject @object, ISpaceObject toObject, string newName,
            LinksFilter restoreLinksFilter)
            => new CopyObjectArg(@object, toObject, newName, restoreLinksFilter);

        public static CopyObjectArg Simple(ISpaceObject @object, ISpaceObject toObject, string? newName = null)
            => new CopyObjectArg(@object, toObject, newName, null);

        private CopyObjectArg(ISpaceObject @object, ISpaceObject toObject, string? newName,
            LinksFilter? restoreLinksFilter)
        {
            Object = @object;
            ToObject = toObject;
            NewName = newName;
            RestoreLinksFilter = restoreLinksFilter;
        }

        public ISpaceObject Object { get; }

        public ISpaceObject ToObject { get; }

        public string? NewName { get; }

        /// <summary>
        /// Simple always leaves this null.
        /// </summary>
        public LinksFilter? RestoreLinksFilter { get; }
    }
}
