namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality.ProlongedStatistics.ThreePhase
{
	/// <summary>
	/// Индексы отклонений.
	/// </summary>
	public static class DeviationIndexes
	{
		/// <summary>
		/// Уровень отрицательного отклонения частоты.
		/// </summary>
		public const int FMinus = 0;

		/// <summary>
		/// Уровень положительного отклонения частоты.
		/// </summary>
		public const int FPlus = 1;

		/// <summary>
		/// Коэффициент несимметрии напряжений по нулевой последовательности.
		/// </summary>
		public const int K0 = 2;

		/// <summary>
		/// Коэффициент несимметрии напряжений по обратной последовательности.
		/// </summary>
		public const int K2 = 3;

		/// <summary>
		/// отрицательное отклонение фазы A от номинального значения.
		/// </summary>
		public const int UauMinus = 4;

		/// <summary>
		/// отрицательное отклонение фазы B от номинального значения.
		/// </summary>
		public const int UbuMinus = 5;

		/// <summary>
		/// отрицательное отклонение фазы C от номинального значения.
		/// </summary>
		public const int UcuMinus = 6;

		/// <summary>
		/// отрицательное отклонение линейных напряжений.
		/// </summary>
		public const int U1uMinus = 7;

		/// <summary>
		/// положительное отклонение фазы A от номинального значения.
		/// </summary>
		public const int UauPlus = 8;

		/// <summary>
		/// положительное отклонение фазы B от номинального значения.
		/// </summary>
		public const int UbuPlus = 9;

		/// <summary>
		/// положительное отклонение фазы C от номинального значения.
		/// </summary>
		public const int UcuPlus = 10;

		/// <summary>
		/// положительное отклонение линейных напряжений.
		/// </summary>
		public const int U1uPlus = 11;

		/// <summary>
		/// Уровень отрицательного отклонения фазы A от номинального значения.
		/// </summary>
		public const int UaMinus = 12;

		/// <summary>
		/// Уровень отрицательного отклонения фазы B от номинального значения.
		/// </summary>
		public const int UbMinus = 13;

		/// <summary>
		/// Уровень отрицательного отклонения фазы C от номинального значения.
		/// </summary>
		public const int UcMinus = 14;

		/// <summary>
		/// Уровень положительного отклонения фазы A от номинального значения.
		/// </summary>
		public const int UaPlus = 15;

		/// <summary>
		/// Уровень положительного отклонения фазы B от номинального значения.
		/// </summary>
		public const int UbPlus = 16;

		/// <summary>
		/// Уровень положительного отклонения фазы C от номинального значения.
		/// </summary>
		public const int UcPlus = 17;
	}
}
