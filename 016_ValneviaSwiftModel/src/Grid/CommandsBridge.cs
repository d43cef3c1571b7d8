using System;
using Valnevia.Commands;
using Valnevia.Data.Space;
using Valnevia.Services.CommandManager.Commands;
using Valnevia.Services.CommandManager.Objects;
using Valnevia.Services.Space;

namespace Grid
{
    /// <summary>
    /// Creates the object commands of the configurator for an object of the address space, over
    /// the command factory of the commands part.
    /// </summary>
    public static class ObjectCommandFactoryBridge
    {
        public static IObjectCommand Create(AddressSpace space, SpaceObject obj, CommandType type) =>
            Valnevia.Services.CommandManager.Commands.ObjectCommandFactory.Create(space.Dictionary, obj.Id, obj.Definition.ID, type);
    }

    /// <summary>
    /// The command calls of the configurator model on object commands.
    /// </summary>
    public static class ObjectCommandExtensions
    {
        public static void Set(this IObjectCommandData data, PropertyType type, object value) => ObjectCommandDataExtentions.Set(data, type, value);

        public static T Get<T>(this IObjectCommandData data, PropertyType type) => ObjectCommandDataExtentions.Get<T>(data, type);

        /// <summary>Sets the result and state text, keeping the progress.</summary>
        public static void SetState(this IObjectCommand command, CommandResult result, string state) =>
            command.SetState(command.Progress, state, result);
    }
}
