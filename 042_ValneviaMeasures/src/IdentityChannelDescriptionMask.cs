namespace Valnevia.Measures
{
	/// <summary>
	/// Тип для описания условий для выборки. Тип данных <see cref="MeasureType"/> и все Nullable свойства задают фильтр.
	/// </summary>
	public class IdentityChannelDescriptionMask
	{
		/// <summary>
		/// </summary>
		/// <param name="idObject">Если задано, на выходе будут только по одному объекту.</param>
		/// <param name="measureType">Если задано, выбор только тех, у кого совпадает <see cref="MeasureType"/>.</param>
		/// <param name="intervalType">Если задано, выбор только тех, у кого совпадает <see cref="IntervalType"/>.</param>
		/// <param name="valueInterpretation">Если задано, выбор только тех, у кого совпадает <see cref="ValueInterpretation"/>.</param>
		public IdentityChannelDescriptionMask(int? idObject = null, Data.Measures.MeasureType? measureType = null, Data.Measures.IntervalType? intervalType = null, Data.Measures.ValueInterpretation? valueInterpretation = null)
		{
			// The values are stored unchecked; applying the filter happens elsewhere.
			IdObject = idObject;
			MeasureType = measureType;
			IntervalType = intervalType;
			ValueInterpretation = valueInterpretation;
		}

		/// <summary>
		/// Если не null, выбор только по этому <see cref="Valnevia.Data.Measures.IdentityChannelDescription.IdObject"/>
		/// </summary>
		public int? IdObject { get; }

	
		/// <summary>
		/// Если не null, выбор только по этому <see cref="Valnevia.Data.Measures.MeasureType"/>
		/// </summary>
		public Data.Measures.MeasureType? MeasureType { get; }


		/// <summary>
		/// Если не null, выбор только по этому <see cref="Valnevia.Data.Measures.IntervalType"/>
		/// </summary>
		public Data.Measures.IntervalType? IntervalType { get; }


		/// <summary>
		/// Если не null, выбор только по этому <see cref="Valnevia.Data.Measures.ValueInterpretation"/>
		/// </summary>
		public Data.Measures.ValueInterpretation? ValueInterpretation { get; }
	}
}
