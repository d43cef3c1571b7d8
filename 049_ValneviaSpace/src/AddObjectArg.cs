/*
 * Describes a child object to create under an existing object: its type, an optional fixed id, a
 * name, initial properties and the link that attaches it. Instances come only from the four static
 * factories, which reject a null parent and then call the private constructor. The Simple variants
 * always attach with LinkArgBase.Default, while WithLinkArg lets the caller supply link times and
 * coefficient.
 */
using System;
using Valnevia.Data.Space;

namespace Valnevia.Space
{
    public class AddObjectArg
    {
        public static AddObjectArg Simple(
            ISpaceObject where, ObjectConsts what, 
            string? name = null, 
            AddPropertyArg[]? properties = null)
        {
            if (where == null)
            {
                throw new ArgumentNullException(nameof(where));
            }
            // No id is passed on this path, so Id stays null.
            return new AddObjectArg(where, what, null, name, properties, LinkArgBase.Default);
        }

        public static AddObjectArg Simple(
            ISpaceObject where, ObjectConsts what, Guid id,
            string? name = null, 
            AddPropertyArg[]? properties = null)
        {
            if (where == null)
            {
                throw new ArgumentNullException(nameof(where));
            }
            return new AddObjectArg(where, what, id, name, properties, LinkArgBase.Default);
        }

        public static AddObjectArg WithLinkArg(
            ISpaceObject where, ObjectConsts what, 
            string? name = null, 
            AddPropertyArg[]? properties = null, 
            LinkArgBase? linkArg = null)
        {
            if (where == null)
            {
                throw new ArgumentNullException(nameof(where));
            }
            // A null linkArg falls back to LinkArgBase.Default, so the constructor always receives
            // a link.
            return new AddObjectArg(where, what, null, name, properties, linkArg ?? LinkArgBase.Default);
        }

        public static AddObjectArg WithLinkArg(
            ISpaceObject where, ObjectConsts what, Guid id,
            string? name = null, 
            AddPropertyArg[]? properties = null, 
            LinkArgBase? linkArg = null)
        {
            if (where == null)
            {
                throw new ArgumentNullException(nameof(where));
            }
            return new AddObjectArg(where, what, id, name, properties, linkArg ?? LinkArgBase.Default);
        }

        private AddObjectArg(
            ISpaceObject where, ObjectConsts what, 
            Guid? id, 
            string? name, 
            AddPropertyArg[]? properties, 
            LinkArgBase link)
        {
            Id = id;
            Where = where;
            What = what;
            Name = name;
            Properties = properties;
            // Keeps the rule that Link is always set; the factories already pass either a caller
            // link or LinkArgBase.Default.
            Link = link ?? throw new ArgumentNullException(nameof(link));
        }

        /// <summary>
        /// Null when the object was built by a factory overload without an id parameter.
        /// </summary>
        public Guid? Id { get; }
        public ISpaceObject Where { get; }
        public ObjectConsts What { get; }
        public string? Name { get; }
        public AddPropertyArg[]? Properties { get; }
        public LinkArgBase Link { get; }
    }
}
