using System;

namespace Valnevia.Swift.Model.Objects.Devices.Profile
{
	/// <summary>
	/// Состояние разреза профиля.
	/// </summary>
	[Flags]
	public enum ProfileCutState
	{
		/// <summary>
		/// Профиль не содержит разреза.
		/// </summary>
		Ok					= 0x0000,
		/// <summary>
		/// Коррекция времени счетчика.
		/// </summary>
		TimeChanged			= 0x0020,
		/// <summary>
		/// Включение устройства.
		/// </summary>
		PowerOn				= 0x0040,
		/// <summary>
		/// Выключение устройства.
		/// </summary>
		PowerOff			= 0x0080,
		/// <summary>
		/// Устройство сброшено.
		/// </summary>
		Reset				= 0x0100 >> 4,
		/// <summary>
		/// Нарушение фазировки(Нейтрали).
		/// </summary>
		Neutral				= 0x1000 >> 4,
		/// <summary>
		/// Нарушение константы.
		/// </summary>
		WrongCoefCrc		= 0x1000 >> 11,
		/// <summary>
		/// Ошибка датчика интерфейса Ethernet.
		/// </summary>
		ConnectionError		= 0x1000 >> 10,
		/// <summary>
		/// Ошибка датчика температуры.
		/// </summary>
		TemperatureChipFailure= 0x1000 >> 9,
		/// <summary>
		/// Нарушение по модулю счета.
		/// </summary>
		ModuloAccount		= 0x1000,
	}
}
