/*
 * Carries the two objects of a new link plus its validity window and coefficient, which start from
 * the base defaults of DateTimeOffset.MinValue, DateTimeOffset.MaxValue and 1.
 */
using System;

namespace Valnevia.Space
{
    public class AddLinkArg : LinkArgBase
    {
        public AddLinkArg(ISpaceObject fromObject, ISpaceObject toObject) : base()
        {
            FromObject = fromObject;
            ToObject = toObject;
        }

        /// <summary>
        /// Only Begin is overridden here, so End stays DateTimeOffset.MaxValue and Coef stays 1.
        /// </summary>
        public AddLinkArg(ISpaceObject fromObject, ISpaceObject toObject, DateTimeOffset begin) : this(fromObject, toObject)
        {
            Begin = begin;
        }

        public AddLinkArg(ISpaceObject fromObject,
            ISpaceObject toObject,
            DateTimeOffset begin,
            DateTimeOffset end,
            double coef) : this(fromObject, toObject)
        {
            Begin = begin;
            End = end;
            Coef = coef;
        }

        public ISpaceObject FromObject { get; }
        public ISpaceObject ToObject { get; }
    }
}
