/*
 * Describes one change to an existing object: a rename, a reset of its name to the default, or a
 * type change. Because the constructor is private, only the three factories create instances, and
 * each sets exactly one change.
 */
using Valnevia.Data.Space;

namespace Valnevia.Space
{
    public class UpdateObjectArg
    {
        public static UpdateObjectArg Rename(ISpaceObject @object, string newName)
            => new UpdateObjectArg(@object, newName, false, null);

        /// <summary>
        /// NewName stays null and SetDefaultName is true.
        /// </summary>
        public static UpdateObjectArg ResetNameToDefault(ISpaceObject @object)
            => new UpdateObjectArg(@object, null, true, null);

        public static UpdateObjectArg ChangeType(ISpaceObject @object, ObjectConsts newType)
            => new UpdateObjectArg(@object, null, false, newType);

        private UpdateObjectArg(ISpaceObject @object, string? newName, bool setDefaultName, ObjectConsts? newType)
        {
            Object = @object;
            NewName = newName;
            SetDefaultName = setDefaultName;
            NewType = newType;
        }

        public ISpaceObject Object { get; }
        public string? NewName { get; }
        public bool SetDefaultName { get; }
        public ObjectConsts? NewType { get; }
    }
}
