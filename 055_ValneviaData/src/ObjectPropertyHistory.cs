/*
 * Serializable pairing of a property id with an array of its recorded entries, each an
 * ObjectPropertyInfo; both are plain settable properties.
 */
using System.Runtime.Serialization;
using System;

namespace Valnevia.Data
{
    [Serializable]
	[DataContract]
	public class ObjectPropertyHistory
    {
        [DataMember]
        public int PropertyId
        {
            get;
            set;
        }
        [DataMember]
        public ObjectPropertyInfo[] History
        {
            get;
            set;
        }
    }
}
