/*
 * Pairs a target object of type O with a batch of AddSpaceObjectArgs to add.
 */
using Valnevia.Data.Space;
using System;

namespace Valnevia.Services.Space
{
    public struct AddSpaceObjectsArgs<O> where O : class, IObject
    {
        public readonly O Where;
        public readonly AddSpaceObjectArgs[] What;
        public AddSpaceObjectsArgs(O where, params  AddSpaceObjectArgs[] what)
        {
            Where = where;
            // A null array throws; an empty array and a null Where are accepted.
            What = what ?? throw new ArgumentNullException(nameof(what));
        }
    }
}
