namespace Valnevia.Swift.Model.Objects.Devices.PowerQuality
{
	/// <summary>
	/// Индексы статистики.
	/// </summary>
	public static class StatIndexes
	{
		/// <summary>
		/// Максимальное значение за сутки.
		/// </summary>
		public const int MaxValueInDay = 0;

		/// <summary>
		/// Ограилченное значение 95%.
		/// </summary>
		public const int ValueOf95Percent = 1;

		/// <summary>
		/// Время нормально допустимых отклонений.
		/// </summary>
		public const int NDOTime = 2;

		/// <summary>
		/// Время предельно допустимых отклонений.
		/// </summary>
		public const int PDOTime = 3;

		/// <summary>
		/// Отмеченное время.
		/// </summary>
		public const int MarkedTime = 4;

		/// <summary>
		/// Время измерения.
		/// </summary>
		public const int MeasuringTime = 5;
	}
}
