/*
 * Immutable holder pairing an owner object with a target object, the link joining them and a time
 * interval. All four values are set once in the constructor and exposed through get-only
 * properties.
 */
using System . Collections . Generic ;
using System . Linq ;
using Valnevia . Data . Space ;
using Valnevia . Space ;

namespace Valnevia . Services . Space . HistoricalReplaces
{
    public class ReplaceInfo
    {
        public ReplaceInfo ( SpaceObject owner , SpaceObject target , Link link , Valnevia . Data . TimeIntervalWithK interval )
        {
            Owner = owner ;
            Target = target ;
            Link = link ;
            Interval = interval ;
        }

        public SpaceObject Owner { get ; }

        public SpaceObject Target { get ; }

        public Link Link { get ; }

        public Valnevia . Data . TimeIntervalWithK Interval { get ; }
    }
}
