using Valnevia.Data.Strings;
using System;

namespace Valnevia.Data.Measures;

/// <summary>
/// Единицы измерения для телеметрии
/// </summary>
public enum MeasureUnitType : int
{
    /// <summary>
    /// Единицы измерения не производятся
    /// </summary>
    NA = 0, // Некорректная, так не делать!

    /// <summary>
    /// мс
    /// </summary>
    Millisecond = 1,

    /// <summary>
    /// с
    /// </summary>
    Second = 2,

    /// <summary>
    /// мин
    /// </summary>
    Minute = 3,

    /// <summary>
    /// ч
    /// </summary>
    Hour = 4,

    /// <summary>
    /// д
    /// </summary>
    Day = 5,

    /// <summary>
    /// нед
    /// </summary>
    Week = 6,

    /// <summary>
    /// мес
    /// </summary>
    Month = 7,

    /// <summary>
    /// год
    /// </summary>
    Year = 8,

    /// <summary>
    /// МГц
    /// </summary>
    MHz = 9,

    /// <summary>
    /// дБм
    /// </summary>
    dBm = 10,

    /// <summary>
    /// Вт
    /// </summary>
    W = 20,

    /// <summary>
    /// кВт
    /// </summary>
    kW = 21,

    /// <summary>
    /// МВт
    /// </summary>
    MW = 22,

    /// <summary>
    /// ГВт
    /// </summary>
    GW = 23,

    /// <summary>
    /// вар
    /// </summary>
    var = 24,

    /// <summary>
    /// квар
    /// </summary>
    kvar = 25,

    /// <summary>
    /// ВА
    /// </summary>
    VA = 26,

    /// <summary>
    /// В
    /// </summary>
    V = 27,

    /// <summary>
    /// А
    /// </summary>
    A = 28,

    /// <summary>
    /// кВА
    /// </summary>
    kVA = 29,

    /// <summary>
    /// кВтч
    /// </summary>
    kWh = 30,

    /// <summary>
    /// кварч
    /// </summary>
    kvarh = 31,

    /// <summary>
    /// Имп/кВтч
    /// </summary>
    imp_per_kWh = 32,

    /// <summary>
    /// Имп/кварч
    /// </summary>
    imp_per_kvarh = 33,

    /// <summary>
    /// кВ
    /// </summary>
    kV = 34,

    /// <summary>
    /// Втч
    /// </summary>
    Wh = 35,

    /// <summary>
    /// варч
    /// </summary>
    varh = 36,

    /// <summary>
    /// кВАч
    /// </summary>
    kVAh = 37,

    /// <summary>
    /// ВАч
    /// </summary>
    VAh = 38,

    /// <summary>
    /// Гц
    /// </summary>
    Hz = 40,

    /// <summary>
    /// °С
    /// </summary>
    Celsius = 41,

    /// <summary>
    /// Байт
    /// </summary>
    Byte = 50,

    /// <summary>
    /// кБайт
    /// </summary>
    kByte = 51,

    /// <summary>
    /// МБайт
    /// </summary>
    MByte = 52,

    /// <summary>
    /// ГБайт
    /// </summary>
    GByte = 53,

    /// <summary>
    /// бит/с
    /// </summary>
    bps = 60,

    /// <summary>
    /// кбит/с
    /// </summary>
    kbps = 61,

    /// <summary>
    /// Мбит/с
    /// </summary>
    mbps = 62,

    /// <summary>
    /// %
    /// </summary>
    Percent = 70,

    /// <summary>
    /// Ом
    /// </summary>
    ohm = 80,

    /// <summary>
    /// кОм
    /// </summary>
    kohm = 81,

    /// <summary>
    /// МОм
    /// </summary>
    Mohm = 82,

    /// <summary>
    /// мкТл
    /// </summary>
    mT = 83,

    /// <summary>
    /// м
    /// </summary>
    m = 84,

    /// <summary>
    /// км
    /// </summary>
    km = 85,

    /// <summary>
    /// Ом/км
    /// </summary>
    ohm_per_km = 86,

    /// <summary>
    /// Отсчёт
    /// </summary>
    Count = 87,

    /// <summary>
    /// мм
    /// </summary>
    mm = 88,

    /// <summary>
    /// град
    /// </summary>
    grad = 89,

    /// <summary>
    /// мкс
    /// </summary>
    us = 90,

    /// <summary>
    /// Мвар
    /// </summary>
    Mvar = 91,

    /// <summary>
    /// Гвар
    /// </summary>
    Gvar = 92,

    /// <summary>
    /// МВтч
    /// </summary>
    MWh = 93,

    /// <summary>
    /// Мварч
    /// </summary>
    Mvarh = 94,

    /// <summary>
    /// ГВтч
    /// </summary>
    GWh = 95,

    /// <summary>
    /// Гварч
    /// </summary>
    Gvarh = 96,

    /// <summary>
    /// МВА
    /// </summary>
    MVA = 97,

    /// <summary>
    /// ГВА
    /// </summary>
    GVA = 98,

    /// <summary>
    /// МВАч
    /// </summary>
    MVAh = 99,

    /// <summary>
    /// ГВАч
    /// </summary>
    GVAh = 100,

    /// <summary>
    /// м/СекКвадр
    /// </summary>
    MetersPerSecondSquared = 101,

    /// <summary>
    /// мм/с
    /// </summary>
    MillimetersPerSecond = 102,

    /// <summary>
    /// мА*ч
    /// </summary>
    mAh = 104,

    /// <summary>
    /// м^3
    /// </summary>
    m3 = 105
}
