/*
 * Fixes the generic space logic to SpaceObject, Property and Link, passing space and policy
 * unchanged to the base.
 */
using Valnevia.Data.Space;

namespace Valnevia.Services.Space.Logic
{
    public class SpaceLogic : SpaceLogic<SpaceObject, Property, Link>, ISpaceLogic
    {
        public SpaceLogic(ISpace space, ISpaceLogicPolicy policy = null)
            : base(space, policy)
        { }

    }
}
