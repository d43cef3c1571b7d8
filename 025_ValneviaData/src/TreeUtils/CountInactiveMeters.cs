/*
 * A serializable data contract that pairs an object id with an inactive-meter count.
 */
using System;
using System.Runtime.Serialization;

namespace Valnevia.Data.TreeUtils
{
    [Serializable]
    [DataContract]
    public class CountInactiveMeters
    {

        [DataMember]
        public int ObjectId { get; set; }
        [DataMember]
        public int InactiveMetersCount { get; set; }
    }
}
