/*
 * Describes which objects count as replacement targets: a predicate over space objects plus the
 * link direction to follow. The constructor rejects a null predicate, and two factory methods
 * build common predicates.
 */
using System ;
using System . Collections . Generic ;
using System . Linq ;
using Valnevia . Data . Space ;
using Valnevia . Space ;
using Valnevia . Space . Dictionary ;
using Valnevia.Services.Space.Extensions;

namespace Valnevia . Services . Space . HistoricalReplaces
{
    public class ReplaceSpecification
    {
        public ReplaceSpecification ( Predicate < SpaceObject > targetObjectsPredicate , LinkDirection direction )
        {
            TargetObjectsPredicate = targetObjectsPredicate ?? throw new ArgumentNullException ( nameof (targetObjectsPredicate ) ) ;
            Direction = direction ;
        }

        /// <summary>
        /// Snapshots the point's meter definitions as object constants once, so the predicate
        /// matches any object whose constant is among them. The direction is fixed to Down.
        /// </summary>
        public static ReplaceSpecification CounterOfPointReplaceSpec ( ISpaceDictionary dic )
        {
            var allTypes = dic . GetAllMetersDefinitionsForPoint ( ) . Select ( t => t . AsObjectConsts ( ) ) . ToArray ( ) ;

            return new ReplaceSpecification (
                o => allTypes . Contains ( o . AsObjectConsts ( ) ) ,
                LinkDirection . Down ) ;
        }

        /// <summary>
        /// Builds a predicate that matches objects for which Is(targetType) holds; the direction
        /// defaults to Down.
        /// </summary>
        public static ReplaceSpecification OneToOne (
            ObjectConsts ownerType ,
            ObjectConsts targetType ,
            LinkDirection direction = LinkDirection . Down
        )
        {
            return new ReplaceSpecification (
                o => o . Is ( targetType ) ,
                direction
            ) ;
        }

        public Predicate < SpaceObject > TargetObjectsPredicate { get ; }

        public LinkDirection Direction { get ; }
    }
}
