/*
 * Names the numeric property ids as members of an int-backed enum. Code can compare, switch on or
 * cast these ids by name. Values are set explicitly and declaration order carries no meaning, so
 * ids jump back and forth through the list. Many names share one id, either by repeating a literal
 * or by naming another member, and each such name is an alias of the same value. The using
 * directive is there for the DescriptionAttribute on some members, which can be read back only by
 * reflection on the member's field.
 */
using System.ComponentModel;

namespace Valnevia.Data.Space
{
	/// <summary>
	/// The explicit int base fixes the underlying size. Casting any int to this type succeeds even
	/// when no member has that value: ToString then yields the digits and Enum.IsDefined returns
	/// false, so an id that comes in as a number must be checked before its name is relied on.
	/// </summary>
	public enum PropertyType : int
	{
		/// <summary>
		/// The five negative members and NoProperty are the only values below 1, so a test such as
		/// value &gt; 0 separates them from every positive id; OpcNumber at -5 is the lowest value
		/// in the enum.
		/// </summary>
		OpcNumber = -5,
		OpcParentObjectDefinition = -4,
		OpcObjectDefinition = -3,
		PrintName = -2,
		AnyProperty = -1,
		/// <summary>
		/// Zero is the enum's default, so an unassigned field of this type or default(PropertyType)
		/// reads as NoProperty.
		/// </summary>
		NoProperty = 0,
		/// <summary>
		/// Values are not sorted: URL at 1860 sits before ARK2Forever at 1. The compiler accepts a
		/// repeated value without warning, so a new id must be checked against the whole list, or
		/// it silently becomes an alias of an existing member.
		/// </summary>
		URL = 1860,
		ARK2Forever = 1,
		RangeMechOutTable = 3,
		QueryTimeMode = 4,
		SyncMax = 9,
		SyncMin = 11,
		PeriodCorr = 13,
		BaseAddressObjInf = 16,
		DirectConnection = 17,
		MaxIdCounterUchet = 18,
		AddressObjInf = 21,
		/// <summary>
		/// AddressObjInf1 to AddressObjInf8 take 22 to 29 without gaps, so the nth one is
		/// AddressObjInf1 + (n - 1); for n = 5 that gives 26, AddressObjInf5. AddressObjInf at 21
		/// sits just before the run.
		/// </summary>
		AddressObjInf1 = 22,
		AddressObjInf2 = 23,
		AddressObjInf3 = 24,
		AddressObjInf4 = 25,
		AddressObjInf5 = 26,
		AddressObjInf6 = 27,
		AddressObjInf7 = 28,
		AddressObjInf8 = 29,
		TcpPort = 32,
		PhthaseManagement = 2017,
		AddressFail = 34,
		DeviceAddress = 40,
		Activity = 44,
		BaseNumberChannel = 48,
		TimeSyncEventDelta = 53,
		SelfSyncBiasOn = 54,
		SelfSyncBiasOff = 55,
		SoftwareVersion = 56,
		SuicideTimeoutAfter = 67,
		InternalTimeoutTM = 68,
		SuicideTimeoutBefore = 69,
		Time = 72,
		TimeStampData = 75,
		TimeRetention = 101,
		ModuleReservePower = 105,
		Station = 120,
		/// <summary>
		/// Only these two poll-interval ids are named. The 14 values between them, 122 to 135, have
		/// no member here, so Group1PollInterval + 4 yields 125, whose ToString is just the digits.
		/// </summary>
		Group1PollInterval = 121,
		Group16PollInterval = 136,
		ExecuteCommand = 173,
		SerialPortNumber = 643,
		AllowedCommunicationInterfaces = 157,
		SelectedCommunicationInterface = 158,
		TerminateIC = 160,
		FormEI = 161,
		ConfirmIC = 162,
		ConfirmCS = 163,
		GiveState = 164,
		TimestampCurr = 165,
		ReportTU = 171,
		ExitOnFirstAnswer = 176,
		WriteOffFileInterval = 252,
		KfUseMode = 259,
		UseModules = 261,
		UseScheduling = 264,
		IECGOSTCOTs = 268,
		TimeSyncEventLogRecordsCount = 279,
		EventLogRecordsCount = 280,
		KU = 310,
		KI = 311,
		MaxLogSize = 332,
		ThreeWiredModem = 347,
		MonitoringLossTime = 350,
		MonState = 351,
		StartAddressCommandTU = 359,
		StartAddressTIT = 362,
		StartAddressTS = 363,
		StartAddressTU = 364,
		NotResetFargo = 365,
		DeclineUnixTime = 366,
		NotifyDataQueue = 367,
		NotifyAbsentTime = 368,
		/// <summary>
		/// 393 is also PhoneNumber. Names that share a value compare equal, and a switch cannot
		/// list both as cases. ToString or Enum.GetName on that value returns one of the names with
		/// no documented choice, so code must not depend on which name comes back.
		/// </summary>
		TelephoneNumber = 393,
		NumberInput = 394,
		ModemResetActivity = 398,
		Allow2BytedAnswer = 402,
		LogLength = 404,
		CommonDataPriority = 406,
		QueryAuxData = 413,
		InquireTariff1 = 421,
		InquireTariff2 = 422,
		InquireTariff3 = 423,
		Debug = 431,
		QuerySelfDiag = 1894,
		DebugModem = 437,
		DebugChannel = 438,
		LogDefAddr = 441,
		ClearBufferData = 443,
		MemoryTotal = 450,
		MemoryFree = 451,
		IsPasswordInHex = 452,
		IUParams = 459,
		BuiltInTS = 462,
		OscListInterval = 466,
		InitialZoneLong = 468,
		ShrinkLogPeriod = 469,
		TOAnswBegEnd = 470,
		MinCycCycle = 471,
		TOWaitCarrier = 474,
		PollingPeriod = 475,
		/// <summary>
		/// PollingPeriodGroup1 to PollingPeriodGroup16 are consecutive, 2622 to 2637, so group n
		/// maps to PollingPeriodGroup1 + (n - 1); group 16 gives 2637. PollingPeriod at 475 is not
		/// part of this run.
		/// </summary>
		PollingPeriodGroup1 = 2622,
		PollingPeriodGroup2 = 2623,
		PollingPeriodGroup3 = 2624,
		PollingPeriodGroup4 = 2625,
		PollingPeriodGroup5 = 2626,
		PollingPeriodGroup6 = 2627,
		PollingPeriodGroup7 = 2628,
		PollingPeriodGroup8 = 2629,
		PollingPeriodGroup9 = 2630,
		PollingPeriodGroup10 = 2631,
		PollingPeriodGroup11 = 2632,
		PollingPeriodGroup12 = 2633,
		PollingPeriodGroup13 = 2634,
		PollingPeriodGroup14 = 2635,
		PollingPeriodGroup15 = 2636,
		PollingPeriodGroup16 = 2637,
		PeriodInquireTechProf = 481,
		TimeSyncPeriod = 487,
		TOPauseCycATA = 485,
		TOOffHookCycATA = 486,
		EventLogsQueryPeriod = 489,
		PeriodMeasureTII = 491,
		PeriodMeasureTIT = 492,
		PeriodMeasureTS = 493,
		StartBaudRate = 494,
		OnlyStartBaudRate = 495,
		EventsQueryPeriod = 500,
		MechOut = 502,
		ExchangeProf1and2 = 503,
		CommProfilePriority = 538,
		IndicationPriority = 541,
		EventsPriority = 542,
		TechProfilePriority = 543,
		BkScanCOT = 547,
		CheckBusyChannel = 549,
		WaitSyncTime = 554,
		QueryLogSize = 555,
		Numero137Buffs = 556,
		IECObjAddrSize = 557,
		WinSize = 558,
		LCDLogSize = 560,
		AccSrvLogSize = 561,
		SpvisLogSize = 562,
		SborLogSize = 563,
		TimeSyncLogSize = 564,
		SaveToDBLogSize = 565,
		TSTIILogSize = 566,
		PermitSystem = 578,
		PermitBuffM = 579,
		PermitFileT = 583,
		PermitCmdTU = 588,
		CP24 = 593,
		LogicalSubtype = 595,
		IECTitSVA = 597,
		/// <summary>
		/// 598 is also ModeReceiveSettTIT further down, so either name matches a stored 598.
		/// </summary>
		HashTITMode = 598,
		IECPrioPolicy = 599,
		SmartSyncRCH = 600,
		ReservePower = 605,
		SwitchSpeed = 609,
		Reset = 611,
		PermitClockSync = 622,
		SyncDifference = 626,
		TcOffset = 638,
		JournalsAutoCorr = 648,
		CommandsStrings = 651,
		CompatibilityMode = 1512,
		IntAddrInOut = 650,
		TimeOut = 662,
		ModemResetTimeout = 671,
		/// <summary>
		/// TimeoutT0 to TimeoutT3 run from 673 to 676, but TimeoutT4 jumps to 1764, so an offset
		/// from TimeoutT0 holds only up to T3. 674 is also ConnectionTimeOutT1.
		/// </summary>
		TimeoutT0 = 673,
		TimeoutT1 = 674,
		TimeoutT2 = 675,
		TimeoutT3 = 676,
		TimeoutT4 = 1764,
		Timeout1Threshold = 679,
		Timeout2Threshold = 683,
		CurrentChannel = 690,
		TypeReserve = 695,
		DoCorrectTime = 700,
		TypeEvent = 708,
		TypeStation = 704,
		AllwaysAckSync = 711,
		EDT = 716,
		CurrStat = 727,
		LevelDebug = 728,
		AccessLevel = 729,
		Settings = 730,
		ModemCommandFile = 745,
		UseTelemechanics = 746,
		DataFormat = 753,
		IECAckFormat = 754,
		/// <summary>
		/// The declared order QM0, QM1, QE1, QE0 follows the values 759 to 762, so QE1 is below
		/// QE0. The BaseSize members use 950 QM0, 951 QM1, 952 QE0 and 953 QE1, so the offset
		/// between the two sets is 191 for QM0 and QM1, 192 for QE1 and 190 for QE0; no single
		/// offset maps one set onto the other.
		/// </summary>
		QM0 = 759,
		QM1 = 760,
		QE1 = 761,
		QE0 = 762,
		SaveTechProfileAsComm = 649,
		ConsiderTimeTransitionRules = 958,
		TypeParameter = 797,
		/// <summary>
		/// 932 is also DebugTimers.
		/// </summary>
		DebugTimes = 932,
		MaskDozedCurr = 938,
		InquireTariff4 = 940,
		PathEvent = 947,
		MaxMemAlloc = 949,
		MaxArchiveRecordCount = 956,
		ErrorLogSize = 959,
		ArchiveStorageSize = 960,
		DataQueueStorageSize = 961,
		EventLogStorageSize = 962,
		SizeData = 963,
		IndicationStorageSize = 964,
		LogStorageSize = 965,
		/// <summary>
		/// 966, 967 and 968 are repeated as literals by NumberOfMonthsToStoreProfiles,
		/// NumberOfYearsToStoreMonthData and NumberOfYearsToStoreYearData, and StorageDeep's 1952
		/// by NumberOfMonthsToStoreData, so each pair has to be renumbered together.
		/// </summary>
		DayDataStorageDeep = 966,
		MonthDataStorageDeep = 967,
		YearDataStorageDeep = 968,
		StorageDeep = 1952,
		SizeApplicationPO = 969,
		DebugControllerServer = 970,
		DebugTelemechanics = 971,
		DebugSubblocks = 972,
		DebugRetranslation = 973,
		DebugMsgService = 974,
		SizeSystemPO = 976,
		PeriodTemp = 984,
		SerialNumber = 987,
		BaseSizeQE0 = 952,
		BaseSizeQE1 = 953,
		BaseSizeQM0 = 950,
		BaseSizeQM1 = 951,
		BaseSize = 948,
		/// <summary>
		/// MonitorData1 to MonitorData10 are 1010 to 1019 in sequence. MonitorData9 at 1018 has the
		/// same value as Formula, so a stored 1018 matches both names.
		/// </summary>
		MonitorData1 = 1010,
		MonitorData2 = 1011,
		MonitorData3 = 1012,
		MonitorData4 = 1013,
		MonitorData5 = 1014,
		MonitorData6 = 1015,
		MonitorData7 = 1016,
		MonitorData8 = 1017,
		MonitorData9 = 1018,
		MonitorData10 = 1019,
		TypeName = 1058,
		LossPercentage = 1060,
		ManualData = 1062,
		UseAccounting = 1172,
		PorogRegTemp = 1214,
		InquireMonthProf = 1343,
		QueryDayProfile = 1344,
		QueryProfile1 = 1345,
		/// <summary>
		/// These four ids interleave: KU_Numerator 1355, KU_Denominator 1356, KI_Numerator 1357,
		/// KI_Denominator 1358. The declared order here does not match the numeric order.
		/// </summary>
		KU_Numerator = 1355,
		KI_Numerator = 1357,
		KU_Denominator = 1356,
		KI_Denominator = 1358,
		InquireProf2 = 1376,
		MaxDiffTime = 1407,
		PeriodQueryTU = 1420,
		PeriodQueryTS = 1423,
		KU_Delim = 1428,
		KI_Delim = 1429,
		TypeInterface = 1446,
		/// <summary>
		/// The aliases IP and Ip near the end name this member, so they follow it if it is
		/// renumbered, and they differ from each other only in letter case.
		/// </summary>
		IPAddress = 20,
		/// <summary>
		/// 1448 is also AllowedIP.
		/// </summary>
		IPAddressClient = 1448,
		DebugIU = 1449,
		MaskChannels = 1460,
		EncryptionKey = 1461,
		QueryDebug = 1490,
		QueryProfilePhaseA = 1504,
		QueryProfilePhaseB = 1505,
		QueryProfilePhaseC = 1506,
		TypeMeter = 1716,
		ID_IED = 1718,
		QueryEventLogs = 1744,
		ErrorCount = 1745,
		Stage = 1747,
		PeriodMeasure = 1750,
		MaxMessageSize = 1754,
		HotReserve = 1755,
		TypeObject = 1757,
		AbsoluteAperture = 1759,
		Denominator = 1760,
		PorogTimeoutT1 = 1761,
		PorogTimeoutT2 = 1762,
		/// <summary>
		/// PorogTimeoutT1 and T2 are 1761 and 1762, but T3 and T4 are 1765 and 1766, with 1764 held
		/// by TimeoutT4 and 1763 unnamed, so the four do not form one run.
		/// </summary>
		PorogTimeoutT3 = 1765,
		PorogTimeoutT4 = 1766,
		/// <summary>
		/// Energy1 to Energy4 are consecutive, 1767 to 1770, so Energy1 + (n - 1) gives the nth.
		/// </summary>
		Energy1 = 1767,
		Energy2 = 1768,
		Energy3 = 1769,
		Energy4 = 1770,
		MaxIdCounterIU = 1771,
		Host2 = 1773,
		DebugRadioClock = 1772,
		DebugService = 1775,
		TempLogRecordsCount = 1776,
		TypeServer = 1778,
		NumberInput2 = 1780,
		DiagEventLogStorageSize = 1781,
		DigitIdent = 1782,
		DebugWatchdog = 1783,
		IuOpcUserId = 1784,
		IuOpcPrintName = 1785,
		TemplateCsv = 1787,
		Options = 1800,
		NTP = 1820,
		NTPServer = 1821,
		Task = 1832,
		TypeBMRZ = 1834,
		Teploenergetic = 1835,
		Load = 1836,
		Constant = 1842,
		Capabilities = 1843,
		NTPLogSize = 1844,
		ChangeValue = 1845,
		QueryByUspd = 1849,
		Profile2WriteArhiv = 1855,
		TM_prdata = 1856,
		SequenceWords = 1857,
		SequenceBytes = 1858,
		Sended = 2128,
		Recieved = 2129,
		QueryCounter = 2130,
		AnswerCounter = 2131,
		ClientSystemTitle = 2290,
		ServerLogicalName = 2291,
		ConnectionWaitTimeout = 1823,

		/// <summary>
		/// Модем эмулирует 7E1 на базе 8N1
		/// </summary>
		Software7E1_7O1Emulation = 1510,

		/// <summary>
		/// Тип входа
		/// </summary>
		TypeInputTII = 107,

		/// <summary>
		/// Data
		/// </summary>
		Data = 184,

		/// <summary>
		/// Единицы измерений
		/// </summary>
		MeasureUnit = 211,

		DelaySaveInDb = 216,

		SuppressQueries = 222,

		/// <summary>
		/// Номер канала
		/// </summary>
		IdentChannel = 240,

		ServerName = 245,

		/// <summary>
		/// Путь и имя файла
		/// </summary>
		FileName = 246,

		ResetOnInterval = 253,

		/// <summary>
		/// Код события
		/// </summary>
		EventCode = 278,

		SameSequence = 286,
		MACAddress = 340,
		MaskCenters = 343,

		/// <summary>
		/// Разрешить работу с модемом
		/// </summary>
		UsingModem = 346,

		SubversionPO = 497,
		SqueezeLength = 508,

		/// <summary>
		/// С фиксированной доб. часть
		/// </summary>
		FixedImplied = 515,

		EnableSettingsReserveChannel = 524,
		EnableSqueeze = 528,

		/// <summary>
		/// Имя
		/// </summary>
		EventDescription = 640,

		TypeProtocol = 702,

		/// <summary>
		/// GUID
		/// </summary>
		GUID = 774,

		NameChannelServer = 1443,
		/// <summary>
		/// 818 is also ID.
		/// </summary>
		UIDObject = 818,

		/// <summary>
		/// Временная зона
		/// </summary>
		TimeZone = 855,

		/// <summary>
		/// Терминал модуля связи
		/// </summary>
		DebugPluginManager = 928,

		/// <summary>
		/// Терминал СПОС
		/// </summary>
		DebugExchangeServer = 929,

		EnableDaylight = 1390,
		DaylightTransitionRules = 1003,

		/// <summary>
		/// &quot;Номер резервного канала для объекта&quot;
		/// </summary>
		NumberReserveChannel = 988,

		/// <summary>
		/// &quot;Номер резервного канала для интерфейса ОРС-сервера&quot;
		/// </summary>
		NumberReserveChannelOPC = 1433,
		NumberSectionLinkIni = 989,

		/// <summary>
		/// &quot;Состояние импорта&quot;
		/// </summary>
		StateImport = 1249,

		CommercialAccounting = 1057,

		/// <summary>
		/// Разрешить ассоциировать по имени с пользовательским разделом опроса
		/// </summary>
		LevelAssociateSection = 1466,

		/// <summary>
		/// Включить таблицу настроек
		/// </summary>
		EnableSeparateConfig = 1502,

		/// <summary>
		/// Настроечная таблица
		/// </summary>
		SeparateConfigData = 1503,

		/// <summary>
		/// Коментарий 
		/// </summary>
		CommentObject = 1706,
		SelectExecution = 1917,
		Status = 1913,

		Tx485Activity = 175,
		LogicalType = 326,
		RTSPause = 484,
		Host = 247,
		UseTimeZone = 269,
		ModificationDevice = 348,
		

		Use_ratio_all_Tit = 257,

		ModeReceiveSettTIT = 598,
		MaskGroups = 341,
		TimeSuppressionOfRejection = 97, 
		TimeSuppressionThreshold = 98,
		AveragingTime = 102,
		OutputRangeOfSensor = 177,
		Inversion = 248,
		Coefficient = 309,
		MaximumInput = 328,
		MinimumInput = 344,
		Description = 1491,
		Deviation = 428,
		Inaccuracy = 1341,
		/// <summary>
		/// Threshold1 to Threshold4 are consecutive, 504 to 507, but Threshold5 is 510 and
		/// Threshold6 is 512. Threshold1 + 4 therefore gives 508, which is SqueezeLength, not
		/// Threshold5.
		/// </summary>
		Threshold1 = 504,
		Threshold2 = 505,
		Threshold3 = 506,
		Threshold4 = 507,
		Threshold5 = 510,
		Threshold6 = 512,
		FilterTime = 516,
		Transformation = 518,
		Priority = 530,

		AuxDataPriority = 531,

		ControlBreakLoop = 307,

		TimeSwitching = 95,

		ControlWorkTU = 306,
		StandardAddressesWithTU = 267,

		HoldTime = 93,

		PauseBetweenAttempts = 455,
		CountAttemptsInclude = 770,
		AuxQueryPeriod = 477,

		QueryPeriodOffset = 1514,

		DeviceAddressStructure = 1256,

		ClientAddress = 1254,
		LogicalDeviceAddress = 1253,
		CancelCommand = 1378,
		LogicName = 1388,
		/// <summary>
		/// Command, CommandProgress, CommandsProgress and CommandState occupy 1350 to 1353, while
		/// CommandResult sits apart at 608. Progress and ProgressMessage at the end name
		/// CommandProgress and CommandState.
		/// </summary>
		Command = 1350,
		CommandState = 1353,
		CommandProgress = 1351,
		CommandsProgress = 1352,
		CommandResult = 608,

		TypeStructPO = 1375,
		Name = 411,
		Memo = 1024,
		/// <summary>
		/// 453 is repeated as a literal by Password and named by DevicePassword. Renumbering this
		/// member moves DevicePassword with it, while Password stays on 453.
		/// </summary>
		PasswordFirstLevel = 453,
		PasswordSecondLevel = 454,
		PasswordThridLevel = 1477,
		StartProtocol = 1257,
		PhoneNumber = 393,

		/// <summary>
		/// 775 is named by OperationalAttributeNumber and NUMBER, which follow this member, and
		/// repeated as a literal by ObjNumber, which does not.
		/// </summary>
		ObjectNumber = 775,
		MeasurementPointCode = 939,
		RS485Mode = 31,
		DataBits = 282,
		CountLogicChannels = 283,
		CommandRepeatCount = 284,
		CommandRepeatCountReserve = 2601,
		StopBits = 287,
		ControlDb = 301,
		Parity = 302,
		MaxErrorsCount = 333,
		TimeoutCalculationMode = 590,
		DTRControl = 602,

		BaudRate = 632,
		TypeChannel = 697,

		ModemType = 701,

		AllowedIP = 1448,
		/// <summary>
		/// State and ObjectState share one line but are two members with different values, 646 and
		/// 1391.
		/// </summary>
		State = 646, ObjectState = 1391,
		DebugLevel1 = 434,
		DebugLevel2 = 435,
		DebugLevel3 = 436,
		DebugLevel6 = 439,
		LogManager = 440,
		ActivityPeriod = 465,
		ActivityInterval = 251,
		ActivityControl = 724,
		ActivityBegin = 357,
		HaveConnection = 384,
		PollDevice = 1738,
		CareAboutConnectionTime = 744,
		/// <summary>
		/// Begin times 1 to 4 are 77 to 80 and end times 81 to 84, so the end id for slot n is the
		/// begin id plus 4; slot 2 pairs 78 with 82.
		/// </summary>
		ActivityBeginTime1 = 77,
		ActivityBeginTime2 = 78,
		ActivityBeginTime3 = 79,
		ActivityBeginTime4 = 80,
		ActivityEndTime1 = 81,
		ActivityEndTime2 = 82,
		ActivityEndTime3 = 83,
		ActivityEndTime4 = 84,
		FrameSize = 200,

		DataFieldSize = 1374,
		ConnectionTimeLimit = 408,
		ConnectionTimeOutNoLink = 667,
		ConnectionTimeOut = 672,
		/// <summary>
		/// 674 is TimeoutT1's value as well.
		/// </summary>
		ConnectionTimeOutT1 = 674,//Таймаут 1 (T1)
		QualityControl = 725,
		/// <summary>
		/// 668 is repeated as the literal Timeout and named by the alias AnswerTimeout, whose
		/// spelling differs only in letter case. A case-insensitive name lookup matches both, and
		/// both give 668.
		/// </summary>
		AnswerTimeOut = 668,
		OpeningTimeOut = 670,
		RemoteChangingParameters = 721,
		AnswerEndTimeOut = 669,
		DataReceiving = 520,

		LogFilesPath = 552,
		LogFileName = 2266,
		
		FolderFiles = 1248,
		DisconnectOnIdleTimeOut = 430,
		AsyncMode = 47,
		DisconnectAfterManyErrors = 429,
		/// <summary>
		/// Value (232) and VALUE (2816) differ only in letter case but hold different ids, so a
		/// name lookup that ignores case cannot tell them apart. ScheduleYear at the end is an
		/// alias of this member.
		/// </summary>
		Value = 232,
		RoleMainReserve = 1710,
		ServiceMode = 1713,
		TCPIPMode = 934,
		MaskSubnet = 1458,
		NetGate = 1459,

		OfflineMode = 1346,
		VerificationDate = 1365,
		ProfileER = 1369,
		ProfileOm2000 = 1370,
		ProfileSCADAValnevia = 1371,
		MaxDevices = 1507,
		MaxControllers = 1508,
		Mode = 591,
		ModeOfClock = 1402,
		NetSize = 1259,
		NetKey = 1260,
		ModemControl = 726,
		IdleRestartTimeout = 1381,
		APN = 1382,
		ConnectionDelay = 1403,
		ConnectionMode = 1386,

		PhoneNumber2 = 1384,
		PhoneNumber3 = 1385,
		TypeDeviceUchet = 1427,
		ValueType = 1432,
		SubtypeDeviceUchet = 1485,
		TypesForReplace = 1486,
		PluginData = 1405,
		PluginWorkMode = 1380,
		Thresholds = 1392,
		MonitoredValue = 1393,
		Actions = 1394,
		MainChannel = 1831,
		BeginTimeCorrectionPeriod = 1411,
		EndTimeCorrectionPeriod = 1412,
		/// <summary>
		/// 1018 is also MonitorData9.
		/// </summary>
		Formula = 1018,
		ClassA = 1362,
		ClassR = 1363,
		ObjectCosem = 1470,
		Xaml = 1401,
		DataAccessSecurityLevel = 1480,
		Phase = 1495,
		Ground = 1496,
		PhaseA = 1497,
		PhaseB = 1498,
		PhaseC = 1499,
		PhaseAInterpretation = 1703,
		PhaseBInterpretation = 1704,
		PhaseCInterpretation = 1705,
		SortMethod = 1467,
		ProfileEntries = 1468,
		EntriesInUse = 1469,

		/// <summary>
		/// 1404 is also IntegrationPeriod, which repeats the number as a literal.
		/// </summary>
		CapturePeriod = 1404,

		ContractTimeBegin = 1700,
		ContractTimeEnd = 1701,
		ContractTimeEndFact = 1702,
		AverInterval = 1410,
		AccountingChannel = 1395,
		LEDEnergy = 1398,
		TariffActivationTime = 1431,
		EventsTimestamp = 1739,
		ProfileTimestamp = 1740,
		ProfileDailyTimestamp = 1741,
		ProfileMonthlyTimestamp = 1742,
		LastCorrectionTime = 1743,
		Begin = 356,
		End = 300,

		QueryDelayPeriod = 1085,
		ErrorsCounterResetTimeout = 1087,

		NoAnswerCount = 657,
		TimeShift = 945,
		Demo = 975,
		KeyBeep = 979,
		EscToSplash = 980,
		ScrollOneString = 981,
		Timestamp = 1748,
		Season = 620,
		Comment = 1749,
		/// <summary>
		/// Same value as DebugTimes, 932.
		/// </summary>
		DebugTimers = 932,
		DebugPluginTimers = 933,
		LengthTotalAddresses = 203,
		LengthAddressField = 199,
		OpcTag = 1797,
		Compression = 1798,
		Level3TemplateSelect = 1799,
		Initiator = 1822,
		ControlCRC = 1830,
		TarifCount = 1833,
		BalanceTreshhold = 1484,
		UseBalanceProfile = 1839,
		SessionDuration = 208, 
		SwitchTimeout = 1050, 
		TimeSyncParams = 1865,
		QueryParams = 1866, 
		AddDevicesAutomaticaly = 1869,
		SupplyItem_06 = 1886, 
		FIO = 1900, 
		/// <summary>
		/// Дата составления акта
		/// </summary>
		DateInput = 1909,
		Number = 1903, 
		ContractNumber = 1898, 
		SealNumber = 1899, 
		CategoryPerson = 1895, 
		OpcServer = 1938, 
		IsOn = 1931, 
		GraphVisualOptions = 1940, 
		GraphDataBindings = 1944, 
		GraphGroupProperties = 1950,
		LineLength = 1030, 
		/// <summary>
		/// 833 is also NomVoltage; NomCurrent takes the next id, 834.
		/// </summary>
		NominalU = 833, 
		TransWindingType = 1937, 
		TransConnectionType = 1939,
		Grounded = 1954,
		Phases = 1933,
		NormalOpen = 1934,
		SwitchOnCount = 1935,
		LocalName = 1936,
		InitializationString = 1946,
		InitializationString2 = 1947,
		InitializationString3 = 1948,
		OscilloNumber = 1951,
		OscilloType = 1953,
		/// <summary>
		/// Same value as UIDObject, 818, and different from GUID (774), which UniqueID names.
		/// </summary>
		ID = 818,
		Args = 1956,
		Block = 1981,
		LossesKZ = 1231, 
		LossesXX = 1232, 
		Ixx = 1963, 
		VoltageKZ = 1964,
		NomPowerTrans = 1234,
		SpecActResistance = 1986,
		SpecificCapacity = 2198,
		CountCores = 2202,
		CableSection = 2203,
		SpecReactResistance = 1987,
		CoefPowerTransWindings = 1988,
		CountParallelCables = 1989,
		TopologyInputPoint = 1990,
		GroupName = 1994,
		IsBalance = 1992,
		CellType = 1993,
		Code = 2065,
		BusSectionNum = 2067,
		SubstationType = 2068,
		Consumer = 1995,
		GuidUserEditor = 1999,
		OpcObjectId = 2015,
		OpcObjectParentId = 2016, 
		Cim_OperationInProgress = 2028,
		/// <summary>
		/// The step-related members fill 2021 to 2028 with one id each, declared out of numeric
		/// order.
		/// </summary>
		StepMax = 2022,
		StepMin = 2023,
		NeutralVoltage = 2026,
		NeutralStep = 2021,
		TriggerLoading = 2027,
		StepChangePhase = 2025,
		StepIncreaseVolage = 2024,
		PassportShortName = 2172,
		AuthenticationKey = 2241,
		MasterKey = 2242,
		SecurityPolicy = 2243,
		BroadcastKey = 2244,
		EncryptionAlgorithm = 2245,
		CurrentRoute = 2263, 
		ProtectionReset = 2302, 
		TunnelNumber = 2324, 
		AutoAcknowledgment = 2350, 
		ChannelsCount = 2362, 
		FunctionForRead = 2378, 
		FunctionForWrite = 2379,
		RequestGrouping = 2377,
		Error = 2376, 
		ChannelThreadsCount = 2597, 
		ChannelReturnTimeout = 2442, 
		SwitchingDisabled = 2600, 
		ChannelIdleTimeout = 2443, 
		PhoneNumberReserve = 1070, 
		ReserveChannel = 1868, 
		PipeType = 2608, 
		Manufacturer = 2619, 
		ManualMeter = 2621, 
		EnergyDayProfileQueryPeriod = 2641,
		/// <summary>
		/// These four repeat StorageDeep, DayDataStorageDeep, MonthDataStorageDeep and
		/// YearDataStorageDeep by number rather than by name, so they do not follow a renumbering
		/// of those members.
		/// </summary>
		NumberOfMonthsToStoreData = 1952, 
		NumberOfMonthsToStoreProfiles = 966, 
		NumberOfYearsToStoreMonthData = 967, 
		NumberOfYearsToStoreYearData = 968,
		UseInDiagnostics = 1957,
		/// <summary>
		/// A description is read through the member's field, for example
		/// typeof(PropertyType).GetField("UserName") and then
		/// GetCustomAttribute&lt;DescriptionAttribute&gt;(). Members without the attribute, such as
		/// NomCurrent, yield null.
		/// </summary>
		[Description("Имя пользователя")]UserName = 1383,
		/// <summary>
		/// Password repeats 453. A lookup that first turns the value into a name with ToString may
		/// land on PasswordFirstLevel, which has no Description, and so find none.
		/// </summary>
		[Description("Пароль")]Password = 453, 
		[Description("Таймаут")]Timeout = 668, 
		[Description("Email отправителя")]SenderEmail = 1916, 
		/// <summary>
		/// 44 is also Activity, and Enable names Activity, so all three match the same value.
		/// </summary>
		[Description("Активность")]IsEnabled = 44, 
		[Description("Номер объекта")]ObjNumber = 775, 
		[Description("Номинальное напряжение")]NomVoltage = 833, 
		NomCurrent = 834, 
		[Description("Цех")]Department = 1840, 
		[Description("Тип скважины")]WellType = 1841, 
		[Description("Фонд скважины")]WellStock = 1991,
		[Description("Режим работы скважины")]WellWorkMode = 2014, 
		[Description("Температура")]Temperature = 1812, 
		[Description("Номинальная подача")]NomSupply = 1802,
		[Description("Номинальный КПД")] NomEfficiency = 1803,
		[Description("Номинальный напор")] NomPressure = 1806, 
		[Description("Коэф. полинома зависимости давления от подачи")] DependensePressureFromSupplyPolynom = 1807, 
		[Description("Номинальная мощность")] NomPower = 1808, 
		[Description("Плотность жидкости(перенесено в канал)")] Density_Deprecated = 1813, 
		[Description("Статус оборудования")] DeviceStatus = 1814,
		[Description("Тип оборудования")] EquipmentType = 1815, 
		[Description("Коэф. полинома зависимости КПД от подачи")] DependenseEffFromSupplyPolynom = 1816, 
		[Description("Зависимость КПД и давления насоса от подачи")]GraphDependencyKpdAndPressureOfSupply = 1818,
		[Description("Период интегрирования")] IntegrationPeriod = 1404, 
		[Description("Частота")] Frequency = 1805, 
		[Description("Тип электродвигателя")] EngineType = 2053, 
		RotorCurrent = 2166, 
		StartingCurrent = 2167, 
		WiringSchema = 2168, 
		ExplosionProtectionLevel = 2185, 
		ExplosionProtectionKind = 2186, 
		ExplosionProtection = 2187, 
		Design = 2188, 
		/// <summary>
		/// Pressure and NomPressure both carry 1806 with different descriptions. Which description
		/// a value-based lookup finds depends on the name the runtime returns for 1806.
		/// </summary>
		[Description("Напор")] Pressure = 1806, 
		[Description("Глубина обновления данных")] DataDepthUpdate = 1847, 
		[Description("Глубина запроса данных")] DataDepthQuery = 1848, 
		[Description("Значение фильтра")] FilterValue = 1819, 
		[Description("Тип свойства")]PropertyType = 1955, 
		[Description("Формула РК")]FormulaCalcChannel = 1850, 
		[Description("Разделитель строк")]Separator = 1852, 
		[Description("Тип канала")]ChannelType = 1853, 
		[Description("Время начала")]TimeToStart = 1870, 
		[Description("Период повтора")]PeriodRepeat = 1871, 
		[Description("Действие расписания")]ScheduleAction = 1872, 
		[Description("Значение параметра")]ParamValue = 1873, 
		[Description("Порядок выполнения")]ExecutionOrder = 1874, 
		[Description("Приоритет задания")]TaskPrio = 1875, 
		[Description("GUID пользователя")]UserOwnerGuid = 1876, 
		[Description("Прочитано?")]IsReaded = 2050, 
		[Description("Сообщение")]Message = 1877, 
		[Description("Состояние заявки")]UserRequestState = 1878, 
		[Description("GUID/ФИО исполнителя")]Executor = 1879, 
		[Description("Месторождение")]Deposit = 1880, 
		[Description("ТПП")]TPP = 2000, 
		[Description("Энергообъект")]EnergyObject = 1881, 
		[Description("Инверсия")]Inverse = 1883, 
		[Description("Тип селектора объектов")]ObjSelectorType = 1884, 
		[Description("Признак сохранения результатов")]IsSaveResult = 1885, 
		[Description("Подтип алгоритма")]AlgorithmSubtype = 1887, 
		[Description("Тип параметра")]ParameterType = 1888, 
		[Description("Значение по умолчанию")]DefaultValue = 1889, 
		[Description("Тип дескриптора")]DescriptorType = 1890, 
		[Description("Путь к объекту")]Path = 1891, 
		[Description("Permission")]PermissionName = 1892, 
		[Description("По умолчанию?")]IsDefault = 1893, 
		[Description("Вес")]Weight = 1896, 
		[Description("Номинальный CosFi")]CosFi = 1897, 
		[Description("Получение системных сообщений")]ReceiveSistemMessage = 1915,
		[Description("Зависимость КПД насоса от подачи")] DependencyKpdOfSupply = 1804,
		[Description("Перекачиваемая среда")] PumpedMedium = 1918, 
		[Description("Период запроса данных вх. параметров для РК")] CalcPeriod = 1949, 
		[Description("TCP порт DAS")] TCPDasPort = 2031, 
		[Description("TCP порт АСПД")] TCPAspdPort = 2030, 
		[Description("Временная зона комм. сервера")] TZCServer = 2033, 
		[Description("Временная зона удал. сервера")] TZRServer = 2034, 
		[Description("Подписаться на изменения")] SubscribeToChanges = 2035, 
		[Description("Синхронизироваться при запуске")] SyncStarting = 2036, 
		[Description("Использовать список каналов")]AllowUseChannels = 2032, 
		[Description("Обновлять показания")]AllowImportMeterings = 2037, 
		[Description("Алгоритм синхронизации измерений")]AlgorithmSyncMeterings = 2038,
		[Description("Обновлять объекты и свойства")]AllowUpdateObjectsAndProperties = 2040, 
		[Description("Проверять по именам")]AllowCheckByName = 2041, 
		[Description("Удалять несинхронизированные объекты")]AllowDeleteNotSyncObjects = 2043, 
		[Description("Полностью удалять объекты")]AllowDeleteObject = 2044, 
		ReportId = 2045, 
		IsCurrent = 2046, 
		FileId = 2057, 
		MeasureProfile = 2114, 
		CacheType = 2115, 
		NonCachePeriod = 2116, 
		Bounds = 2133, 
		ConsiderInDistribution = 2160, 
		TimeOffset = 2640, 
		HouseNumber = 2071, 
		Housing = 2072, 
		Apartment = 2073, 
		TariffParams = 2074, 
		BalanceGroupType = 2113, 
		ReverseConnection = 2121, 
		ActivePowerLossesPercent = 2122, 
		ActivePowerLosses_kVt = 2123, 
		BuildingType = 2132,
		VoltageLevel = 2136,
		InstallTime = 2139,
		ManufacturedDate = 2140, 
		PowerAsString = 2141,
		Quantity = 2142,
		ChangingDate = 1924, 
		MeasureType = 1926,
		ElectricSafetyGroup = 2145,
		CategoryOfPersonal = 2146,
		Birthday = 2147,
		PositionOfPersonal = 2144,
		RepairLaborCosts = 2143, 
		WindingsConnGroup = 2151,
		InventoryNum = 2152,
		UserAccountGuid = 2153,
		ExamDateFact = 2155,
		PermissionsOfPersonal = 2162,
		Over1000volt = 2163,
		JsonData = 2165,
		ActivePower = 1228,
		Type = 2170,
		HasSubobjects = 2171,
		PrimaryCurrent = 2180,
		SecondaryCurrent = 2181,
		TemperatureRange = 2182,
		CapacitorCapacitance = 2183,
		BreakingPower = 2184,
		Purpose = 2189,
		FileExtention = 2191,
		Conditions = 2199,
		ConvUnits = 2200,
		IsOutsideOrg = 2201,
		PositionIdOfPersonal = 2253,
		OilObjectType = 2255,
		FeederCell = 2257,
		RegionalOffice = 2301,

		/// <summary>
		/// The members after this one are written with leading commas. The aliases among them take
		/// their value from the member they name and change with it. The new ids run from 2642 to
		/// 2820 with gaps: 2646 to 2700, 2704 to 2749 and 2751 to 2799 have no name.
		/// </summary>
		CimDiscreteNormalValue = 1979
    ,Blob = 2642
    ,ChannelT = 2643
    ,DocumentT = 2644
    ,String = 2645
    ,TargetId = 2701
    ,UserId = 2702
    ,Cim_Control_Command = 2703
    // Swift configurator names: the same properties under the configurator's names, then its own.
    ,AnswerTimeout = AnswerTimeOut, DataFiledSize = DataFieldSize, DebugMode = Debug, DebugLowLevel = DebugChannel, DeviceAccessLevel = AccessLevel, DeviceAddressRaw = DeviceAddress, DevicePassword = PasswordFirstLevel, DevicePolling = PollDevice, DeviceSerialNo = SerialNumber, DeviceSwitchTimeout = TimeSwitching, DisconnectTimeout = DisconnectOnIdleTimeOut, Enable = Activity, IP = IPAddress, PORT = TcpPort, PortNumber = SerialPortNumber, RS485 = RS485Mode, InitString = InitializationString, ModemFlag = UsingModem, Note = Comment, LChannelEventCode = EventCode, RepeatCount = CommandRepeatCount, ParamProfile = Data, prDataProfile = Data, ScheduleYear = Value
    ,DLMSSpecs = 2750
    // Space services names: the same properties under the rules' names, then their own.
    ,OperationalAttributeNumber = ObjectNumber, NUMBER = ObjectNumber, DeviceSerialNumber = SerialNumber, Ip = IPAddress, UniqueID = GUID
    ,ExternalKeyName = 2800, ExternalKeyType = 2801, ExternalKeyValue = 2802, FilterPriority = 2803, ForGenieObjectsConjux = 2804, LocationLatitude = 2805
    ,ModbusCommunicationCenterInfCenterAdress = 2806, OBJ_CONTROLLER_DIR_CONFIG_FILES = 2807, PrintOPCID = 2808, RTPSPhysicalParameters = 2809
    ,RTPSSoundCapacity = 2810, SERVICE_CONTROLLER_PROP_TM_STRUCT_VERSION = 2811, Security = 2812
    ,VALUE = 2816, value_of_country_code = 2813, value_of_region_code = 2814, value_of_city_code = 2815
    // Sandbox manager names of the command properties.
    ,Progress = CommandProgress, ProgressMessage = CommandState, CommandUserName = UserName
    // Sandbox manager properties: the reserve channel number, the definition's OPC mark (same id as TagID.ForOPC), the item's disabled mark.
    ,AssignNetSettingsChannel = 2817, ForOPC = 2818, OPCItemIsDisabled = 2819
    // The dictionary's version (on its object -2); a server dictionary older than the configurator's is refused.
    ,DictionaryVersion = 2820
}
}
