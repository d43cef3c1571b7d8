/*
 * Writable view of an object, in which Name gains a setter and both link lists are retyped to
 * ILink.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace Valnevia.Data.Space;

public interface IObject : IReadOnlyObject
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    new IReadOnlyList<ILink> AllLinks { get; }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    new IReadOnlyList<ILink> AllIncomingLinks { get; }
    new string Name { get; set; }
}
