/*
 * Holds the state that the object, link and property writers share: the write context, the cache,
 * a helper built on the context's dictionary, a logger, the owning writer and the space events.
 * Every argument except the logger is null-checked, so Logger is the only member that may be null.
 */
using System;
using System.Collections.Generic;
using Valnevia.Data.Space;
using Valnevia.Services.Space.Internals;
using Valnevia.Space.Storage;
using Valnevia.Utils;

namespace Valnevia.Services.Space.Writers
{
    internal class WriterContext<O, P, L>
        where O : SpaceObject
        where P : Property
        where L : Link
    {
        public WriterContext(WriteContext<O, P, L> context, ICache<O, P, L> cache, ISpaceWriter<O, P, L> spaceWriter, IAddressSpaceEvents<O, P, L> spaceEvents, Microsoft.Extensions.Logging.ILogger logger)
        {
            Context = context ?? throw new ArgumentNullException(nameof(context));
            Cache = cache ?? throw new ArgumentNullException(nameof(cache));
            // This runs after the context check, so a null context throws ArgumentNullException
            // before its Dictionary is read.
            Utils = new Services.Space.Internals.Utils(context.Dictionary);
            Logger = logger;
            Writer = spaceWriter ?? throw new ArgumentNullException(nameof(spaceWriter));
            SpaceEvents = spaceEvents ?? throw new ArgumentNullException(nameof(spaceEvents));
        }

        public WriteContext<O, P, L> Context { get; }
        public ICache<O, P, L> Cache { get; }
        public Valnevia.Services.Space.Internals.Utils Utils { get; }
        public Microsoft.Extensions.Logging.ILogger Logger { get; }
        public ISpaceWriter<O, P, L> Writer { get; }
        public IAddressSpaceEvents<O, P, L> SpaceEvents { get; }
    }
}
