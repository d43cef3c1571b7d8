/*
 * A serializable data contract that gives, for one object id, the AgentCount, MkCount and
 * LogicalChannelCount values.
 */
using System;
using System.Runtime.Serialization;

namespace Valnevia.Data.TreeUtils
{
    [Serializable]
    [DataContract]
    public class CountChildrenCommTree
    {

        [DataMember]
        public int ObjectId { get; set; }
        [DataMember]
        public int AgentCount { get; set; }
        [DataMember]
        public int MkCount { get; set; }
        [DataMember]
        public int LogicalChannelCount { get; set; }
    }
}
