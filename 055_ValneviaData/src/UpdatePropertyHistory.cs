/*
 * Serializable request pairing an IdentityPropertyHistory key with the new property data for that
 * entry.
 */
using System.Runtime.Serialization;

namespace Valnevia.Data
{
    [DataContract]
    public class UpdatePropertyHistory
    {
        [DataMember]
        public IdentityPropertyHistory Source { get; set; }

        [DataMember] 
        public ObjectPropertyInfo NewPropertyData { get; set; }
	}
}
