/*
 * A serializable data contract that gives, for one object id, counts of attached devices,
 * locations and unattached devices.
 */
using System;
using System.Runtime.Serialization;

namespace Valnevia.Data.TreeUtils
{
    [Serializable]
    [DataContract]
    public class CountAttachedDeviceAbonentTree
    {

        [DataMember]
        public int ObjectId { get; set; }
        [DataMember]
        public int AttachedDeviceCount { get; set; }
        [DataMember]
        public int LocationCount { get; set; }
        [DataMember]
        public int UnattachedDeviceCount { get; set; }
    }
}
