using Valnevia.Data.Strings;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Valnevia.Data.Measures;

/// <summary>
/// Достоверность телеизмерения
/// </summary>
[DataContract]
[Serializable]
public enum Validity
{
    /// <summary>
    /// Достоверные данные
    /// </summary>
    [Description("Достоверные данные")]
    [EnumMember]
    Ok = 0,

    /// <summary>
    /// Данные отсутствуют
    /// </summary>
    [Description("Данные отсутствуют")]
    [EnumMember]
    NoData = 2,

    /// <summary>
    /// Поврежденные данные
    /// </summary>
    [Description("Поврежденные данные")]
    [EnumMember]
    Damaged = 3,

    /// <summary>
    /// Замещенные данные
    /// </summary>
    [Description("Замещенные данные")]
    [EnumMember]
    Substituted = 4,
    
    /// <summary>
    /// Неполные данные
    /// </summary>
    [Description("Неполные данные")]
    [EnumMember]
    Partial = 8,

    /// <summary>
    /// Не все данные
    /// </summary>
    [Description("Не все данные")]
    [EnumMember]
    NotAllData = 9,

    /// <summary>
    /// Значение по умолчанию
    /// </summary>
    [Description("Значение по умолчанию")]
    [EnumMember]
    Default = 10,

    /// <summary>
    /// Недостоверные данные (код плагинов песочницы)
    /// </summary>
    [EnumMember]
    Unreliable = 1,

    /// <summary>
    /// Достоверные данные: имя плагинов песочницы для Ok
    /// </summary>
    Good = Ok,
}
