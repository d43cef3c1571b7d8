/*
 * A serializable data contract that pairs an object id with an UnttachedDeviceCount value.
 */
using System;
using System.Runtime.Serialization;

namespace Valnevia.Data.TreeUtils
{
    [Serializable]
    [DataContract]
    public class CounUnattachedDeviceCommTree
    {

        [DataMember]
        public int ObjectId { get; set; }
        [DataMember]
        public int UnttachedDeviceCount { get; set; }
    }
}
