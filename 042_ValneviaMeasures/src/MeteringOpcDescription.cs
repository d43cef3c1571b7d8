using System;
using System.Runtime.Serialization;

namespace Valnevia.Measures
{
	/// <summary>
	/// Опц-описание метроизмерительной точки.
	/// </summary>
	[Serializable]
	[DataContract]
	public class MeteringOpcDescription
	{
		/// <summary>
		/// The parameterless constructor leaves OpcId null and Id at 0.
		/// </summary>
		public MeteringOpcDescription()
		{
			
		}

		public MeteringOpcDescription(int id, string opcId)
		{
			Id = id;
			OpcId = opcId;
		}


		/// <summary>
		/// Идентификатор.
		/// </summary>
		[DataMember]
		public int Id { get; set; }

		/// <summary>
		/// Опц-код.
		/// </summary>
		[DataMember]
		public string OpcId { get; set; }
	}
}
