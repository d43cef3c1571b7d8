/*
 * Lists object kinds, most labelled through DescriptionAttribute with a display name that
 * reflection can read. Explicit values split the list into bands: Begin and End markers bracket
 * project objects (799 to 998), logical objects (999 to 3998) and energy-system objects (3999 to
 * 4999), and several later names alias earlier members.
 */
using System.ComponentModel;

namespace Valnevia.Data.Space;

public enum ObjectType {
    [Description("ПК Типы")]
    AnyERType = -2,
    [Description("ИВК")]
    Root = -1,
    /// <summary>
    /// Implicit values count on from Root (-1): LogicChannel is 0 and CommunicationLink 6, so 7 is
    /// unassigned before Group.
    /// </summary>
    [Description("Логический канал")]
    LogicChannel,
    [Description("Устройство")]
    Device,
    [Description("Контроллер")]
    Controller,
    [Description("Контроллер")]
    AgentController,
    [Description("Параметр")]
    Parameter,
    [Description("Группа параметров")]
    ParameterGroup,
    [Description("Интерфейс связи")]
    CommunicationLink,
    [Description("Группа")]
    Group = 8,
    [Description("ИВК")]
    Server = 10,
    /// <summary>
    /// Counting restarts after Server (10): this is 11, AgentServer 12, AgentDevice 13 and
    /// ExhibitorDevice 18.
    /// </summary>
    [Description("Логический канал")]
    ControllerLogicChannel,
    [Description("ИВК")]
    AgentServer,
    [Description("Устройство")]
    AgentDevice,
    [Description("Канал измерения")]
    Measurement,
    [Description("Команды")]
    MoreCommands,
    [Description("Команда")]
    Command,
    [Description("Результат команды")]
    CommandResult,
    [Description("Представитель устройства")]
    ExhibitorDevice,
    [Description("Код события")]
    CodeError = 22,
    /// <summary>
    /// Configuration takes 23 after CodeError and is FlatPropertyList's default child type.
    /// </summary>
    [Description("Конфигурация")]
    Configuration,
    [Description("Раздельные уставки")]
    UniqueSets = 40,
    [Description("Шаблонный объект")]
    TemplateObject = 60,

    [Description("Проектные объекты")]
    BeginProjectObjects = 799,
    /// <summary>
    /// Scheme is 800 and Project 801.
    /// </summary>
    [Description("Схема")]
    Scheme,
    [Description("Проект")]
    Project,
    EndProjectObjects = 998,


    [Description("Логические объекты")]
    BeginLogicalObjects = 999,
    [Description("Объект")]
    LogicObjects = 1006,
    EndLogicalObjects = 3998,
    BeginEnergoSystem = 3999,
    /// <summary>
    /// EnergoSystem is 4000; the ES_ kinds run on to ES_Parameter at 4009.
    /// </summary>
    [Description("Энергосистема")]
    EnergoSystem,
    [Description("Регион")]
    ES_Region,
    [Description("Разное")]
    ES_Other,
    [Description("Группа")]
    ES_Substation,
    [Description("Ячейка")]
    ES_Cell,
    [Description("Трансформатор")]
    ES_Transformer,
    [Description("Аварии")]
    ES_Protection,
    [Description("Измерения")]
    ES_Measure,
    [Description("Телесигнализация")]
    ES_TS,
    [Description("Параметр")]
    ES_Parameter,
    EndEnergoSystem = 4999,

    [Description("Активная прямая")]
    PEEnergy = 1200001,
    /// <summary>
    /// Undefined (-3) has no Description; the later None alias shares its value, as Agent does with
    /// AgentDevice.
    /// </summary>
    Undefined = -3,
    /// <summary>
    /// The space-services kinds that follow, Access (100) to AssignTechParam (111), sit outside
    /// every Begin/End band.
    /// </summary>
    GenericCommunicationNode = 24
    ,MeasureType = 1200002
    // Swift configurator name of a device.
    ,SimpleDevice = Device
    // Space services names: the agent and "no type" kinds under the rules' names, then their own kinds.
    ,Agent = AgentDevice, None = Undefined
    ,Access = 100, CommonSet = 101, ConnectionChannel = 102, ConnectionChannelExt = 103, DummyAgent = 104, Equipment = 105, INFO = 106
    ,Meter = 107, ModuleUSB = 108, Net = 109, Registrator = 110
    // Sandbox manager kind of the technological parameters folder.
    ,AssignTechParam = 111
}
