/*
 * Serializable argument pairing a measurement point with the limits set to assign to it. After the
 * parameterless constructor, both properties are null until set.
 */
using System.Runtime.Serialization;

namespace Valnevia.Data.Measures.Limits
{
    [DataContract]
    public class SetLimitsArgs
    {
        public SetLimitsArgs()
        {
        }

        public SetLimitsArgs(MeasurePoint measure, LimitsSetInfo limits)
        {
            this.Measure = measure;
            this.LimitsSet = limits;
        }

        [DataMember]
        public MeasurePoint Measure { get; set; }
        [DataMember]
        public LimitsSetInfo LimitsSet { get; set; }
    }

}
