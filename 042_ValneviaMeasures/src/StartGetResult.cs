/*
 * Carries a request id and its expanded request points as a serializable data contract. The
 * constructor copies the points into an array; the parameterless constructor leaves the id zero
 * and the array null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Valnevia.Measures
{
    [Serializable]
    [DataContract]
    public class StartGetResult
    {
        [DataMember]
        readonly int _requestId;

        [DataMember]
        readonly ExpandedRequestPoint[] _requestPoints;

        public StartGetResult()
        {
        }

        public StartGetResult(int requestId, IEnumerable<ExpandedRequestPoint> requestPoints)
        {
            _requestId = requestId;
            _requestPoints = requestPoints.ToArray();
        }

        public int RequestId => _requestId;

        public ExpandedRequestPoint[] RequestPoints => _requestPoints;
    }
}
