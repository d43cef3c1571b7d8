using Valnevia.Data.Strings;
using System.ComponentModel;

namespace Valnevia.Data.Measures.CIM;

/// <summary>
/// Members carry no explicit values, so each value is its declaration position starting at Current
/// = 0 and ending at Operation = 23. Inserting or reordering a member shifts every later value,
/// which changes any stored or transmitted number. The Description strings are short
/// measurement-type codes rather than display text, so they must stay unique if they are used for
/// lookup.
/// </summary>
public enum CimMeasureType
{
    /// <summary>
    /// Amp
    /// </summary>
    [Description("Amp")]
    Current,

    /// <summary>
    /// AvAmps
    /// </summary>
    [Description("AvAmps")]
    ThreePhaseCurrent,

    /// <summary>
    /// Phase currents (А, Б, С)
    /// </summary>
    [Description("A")]
    PhaseCurrent,

    /// <summary>
    /// Hz
    /// </summary>
    [Description("Hz")]
    Frequency,

    /// <summary>
    /// PwrFact
    /// </summary>
    [Description("PwrFact")]
    PowerFactor,

    /// <summary>
    /// TotPF
    /// </summary>
    [Description("TotPF")]
    ThreePhasePowerFactor,

    /// <summary>
    /// Total Volt-Ampere
    /// </summary>
    [Description("TotVA")]
    ThreePhaseApparentPower,

    /// <summary>
    /// Total Volt-Ampere reactive
    /// </summary>
    [Description("TotVAr")]
    ThreePhaseReactivePower,

    /// <summary>
    /// Total power
    /// </summary>
    [Description("TotW")]
    ThreePhaseActivePower,

    /// <summary>
    /// Полная мощьность
    /// </summary>
    [Description("VoltAmp")]
    ApparentPower,

    /// <summary>
    /// Реаквивная мощьность
    /// </summary>
    [Description("VoltAmpr")]
    ReactivePower,

    /// <summary>
    /// Напряжение
    /// </summary>
    [Description("Vol")]
    Voltage,
        
    /// <summary>
    /// Активная мощьность
    /// </summary>
    [Description("Watt")]
    ActivePower,

    /// <summary>
    /// Давление
    /// </summary>
    [Description("Pres")]
    Pressure,

    /// <summary>
    /// Температура
    /// </summary>
    [Description("Tmp")]
    Temperature,

    /// <summary>
    /// Ang
    /// </summary>
    [Description("Ang")]
    Angle,

    /// <summary>
    /// Полная электрическая энергия
    /// </summary>
    [Description("TotVAh")]
    ApparentEnergy,

    /// <summary>
    /// Реактивная электрическая энергия
    /// </summary>
    [Description("TotVArh")]
    ReactiveEnergy,

    /// <summary>
    /// Активная электрическая энергия
    /// </summary>
    [Description("TotWh")]
    ActiveEnergy,

    /// <summary>
    /// Автоматический/дистанционный режим
    /// </summary>
    [Description("Auto")]
    Automatic,
        
    /// <summary>
    /// Локальное управление/телеуправление
    /// </summary>
    [Description("Loc")]
    LocalOperation,

    /// <summary>
    /// Положение коммутационного аппарата
    /// </summary>
    [Description("Pos")]
    SwitchPosition,

    /// <summary>
    /// Тап позиция
    /// </summary>
    [Description("TapPos")]
    TapPosition,

    /// <summary>
    /// Last member, value 23, with a Description but no summary; new members appended after it keep
    /// earlier values stable.
    /// </summary>
    [Description("CountOperCnt")]
    Operation,

}
