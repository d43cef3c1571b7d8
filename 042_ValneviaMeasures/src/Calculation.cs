/*
 * Pairs a metering calculator with the request parameters it is to work on. Both are fixed at
 * construction.
 */
namespace Valnevia.Measures
{
	/// <summary>
	/// Контракт на расчет мощностей.
	/// </summary>
	public class Calculation
	{
		public readonly IMeteringCalculator Calculator;
		public readonly MeteringsRequest3 RequestParams;

		public Calculation(IMeteringCalculator calculator, MeteringsRequest3 requestParams)
		{
			Calculator = calculator;
			RequestParams = requestParams;
		}
	}
}
