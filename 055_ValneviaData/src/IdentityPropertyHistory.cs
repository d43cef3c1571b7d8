/*
 * Serializable pair of a definition id and a timestamp with offset, used as the Source of
 * UpdatePropertyHistory.
 */
using System;
using System.Runtime.Serialization;

namespace Valnevia.Data
{
	[DataContract]
	public class IdentityPropertyHistory
    {
	    [DataMember] 
        public int DefinitionId { get; set; }

	    [DataMember]
        public DateTimeOffset Time { get; set; }
	}
}
