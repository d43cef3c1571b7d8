using System;

namespace Valnevia.Swift.Model.Reports.Protocols.DTO;

/// <summary>
/// Only the attribute marks it serializable; the members are plain auto-properties.
/// </summary>
[System.Serializable]
public class MeterData
{
	//Код устройства
	public string? DeviceCode
	{
		get; set;
	}

	//Серийный номер
	public string? SerialNumberAndYear
	{
		get; set;
	}

	//Серийный номер
	public string? SerialNumber
	{
		get; set;
	}

	//Класс точности
	public string? AccuracyClass
	{
		get; set;
	}

	//Класс точности - активная
	public string? AccuracyClassA
	{
		get; set;
	}

	//Класс точности - реактивная
	public string? AccuracyClassR
	{
		get; set;
	}

	/// <summary>
	/// Computed on every read with the current culture format, so each access may give a different
	/// time.
	/// </summary>
	public string OnTime => DateTime.Now.ToString();

	//Параллельное вычисление А+
	public string? APlus
	{
		get; set;
	}

	//Параллельное вычисление А-
	public string? AMinus
	{
		get; set;
	}

	//Параллельное вычисление Р+
	public string? RPlus
	{
		get; set;
	}

	//Параллельное вычисление Р-
	public string? RMinus
	{
		get; set;
	}

	//Дата верификации
	public string? DateOfVerification
	{
		get; set;
	}

	//Дата производтсва
	public string? DateOfManufacture
	{
		get; set;
	}

	//Набор интерфейсов
	public string? Interfaces
	{
		get; set;
	}

	//Сетевой адрес
	public string? NetworkAddress
	{
		get; set;
	}

	//Версия по
	public string? VersionOfMeteringFirmware
	{
		get; set;
	}

	//Версия пнп
	public string? VersionOfCommFirmware
	{
		get; set;
	}
}
