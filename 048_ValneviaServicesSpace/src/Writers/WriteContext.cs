/*
 * Bundles what the writers need from the outside: storage, creator delegates for objects,
 * properties, links and ids, and a dictionary. Storage is required, and the other creators and the
 * dictionary go to the base context.
 */
using System;
using Valnevia.Data.Space;
using Valnevia.Space.Storage;

namespace Valnevia.Services.Space.Writers
{
    public class WriteContext<O, P, L> : ContextBase<O, P, L>
        where O : SpaceObject
        where P : Property
        where L : Link
    {
        public WriteContext(
            ISpaceStorage storage,
            Delegates<O, P, L>.ObjectCreator objectCreator,
            Delegates<O, P, L>.PropertyCreator propertyCreator,
            Delegates<O, P, L>.LinkCreator linkCreator,
            ISpaceDictionary dictionary,
            Delegates<O, P, L>.GuidCreator guidCreator
        ) : base(objectCreator, propertyCreator, linkCreator, dictionary)
        {
            Storage = storage ?? throw new System.ArgumentNullException(nameof(storage));

            // Starts signaled, meaning the property queue counts as empty at construction.
            IsPropertyQueueEmpty = new System.Threading.ManualResetEventSlim(true);
            // Unlike storage, the id creator is stored without a null check.
            CreateGuid = guidCreator;
        }

        public ISpaceStorage Storage { get; }

        public System.Threading.ManualResetEventSlim IsPropertyQueueEmpty { get; }
        public Delegates<O, P, L>.GuidCreator CreateGuid { get; }
    }
}
