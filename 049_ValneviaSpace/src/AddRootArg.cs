/*
 * Describes a top-level object to create with no parent object: its type, an optional name and
 * optional initial properties.
 */
using Valnevia.Data.Space;

namespace Valnevia.Space
{
    public class AddRootArg
    {
        /// <summary>
        /// Properties stays null with this overload.
        /// </summary>
        public AddRootArg(ObjectConsts what, string? name = null) : this(what, name, null)
        {
        }

        public AddRootArg(ObjectConsts what, string? name, AddPropertyArg[]? properties)
        {
            What = what;
            Name = name;
            Properties = properties;
        }

        public ObjectConsts What { get; }
        public string? Name { get; }
        public AddPropertyArg[]? Properties { get; }
    }
}
