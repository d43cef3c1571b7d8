/*
 * Carries one numbered chunk of a request's results: the request id, the chunk index, a last-chunk
 * flag and an array of Metering2 items. The constructor snapshots the input sequence into an
 * array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Valnevia.Measures
{
	[Serializable]
	[DataContract]
	public class MeteringPacket
	{
		[DataMember]
		private readonly int _requestId;
		[DataMember]
		private readonly bool _isLast;
		[DataMember]
		private readonly Metering2[] _data;
		[DataMember]
		private readonly int _index;

        /// <summary>
        /// Leaves _data null, so Data returns null for an instance built this way.
        /// </summary>
        public MeteringPacket() { }

		public MeteringPacket(int requestId, int index, bool isLast, IEnumerable<Metering2> meterings)
		{
			_requestId = requestId;
			_index = index;
			_isLast = isLast;
			_data = meterings.ToArray();
		}

		public int RequestId => _requestId;

	    public int Index => _index;

	    public bool IsLast => _isLast;

	    /// <summary>
	    /// Returns the stored array itself, so changes to its elements are visible to every holder
	    /// of the packet.
	    /// </summary>
	    public Metering2[] Data => _data;
	}
}
