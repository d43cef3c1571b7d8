namespace Valnevia.Space.Dictionary.Opc
{
	/// <summary>
	/// Формат хранения словаря в ячейке результата таблицы "CfgDicObject"
	/// </summary>
	public enum OpcDicObjectFormat
	{
		/// <summary>
		/// Байт 0x1B и строка, заканчивающаяся нулем.
		/// </summary>
		v1 = 0,

		/// <summary>
		/// Четыре байта контрольной суммы для определения рассинхронизации между версией словаря на конфигураторе и на сервере.
		/// Строка-словарь в кодировке Юникод с нулевым терминатором. Последний байт типа строки DXF.
		/// </summary>
		v2 = 1
	}

	/// <summary>
	/// Формат хранения перечислимого типа в ячейке результата таблицы "CfgEnumDicOPC"
	/// </summary>
	public enum OpcEnumFormat
	{
		/// <summary>
		/// Два нулевых байта без информации.
		/// Строка, состоящая из элементов, разделённых двойными двоеточиями.
		/// Каждый элемент состоит из численного значения содержимого перечисления и его строковой интерпретации через символ ::.
		/// </summary>
		v1 = 0,

		/// <summary>
		/// Байт 0x1A и одна строка, аналогичная форматам v1 и v2, считанная из ядра (вставленная в ручную).
		/// В новом формате убран 0x1A (необходим для парсинга массива байтов, который имеет тип «строка DXF»).
		/// В таких не проинициализированных объектах в числовом значении содержится -2 вместо -1 для определенной части типа "Тип очереди опроса" 
		/// </summary>
		v2 = 1,
	}


	/// <summary>
	/// Коды свойств, чьи значения выгружаются в OPC словарь
	/// </summary>
	public enum OpcPropertyType
	{
		/// <summary>
		/// Неизвестен
		/// </summary>
		Unknown = -1,

		/// <summary>
		/// Наличие или отсутствие активности
		/// </summary>
		Activity = 65,

		/// <summary>
		/// Состояние КС
		/// </summary>
		ChannelState = 429,

		/// <summary>
		/// Отладочный вывод(4)
		/// </summary>
		Debug_4 = 437,

		/// <summary>
		/// Последовательный порт
		/// </summary>
		SerialPort = 442,

		/// <summary>
		/// Описание
		/// </summary>
		Description = 2641,

		/// <summary>
		/// Сетевой адрес (81)
		/// </summary>
		DeviceAddress81 = 81,

		/// <summary>
		/// Код прибора
		/// </summary>
		DeviceId3039 = 3039,

		/// <summary>
		/// Конфигурационный коэффициент трансформации напряжения
		/// </summary>
		CfgKU = 1511,

		/// <summary>
		/// Конфигурационный коэффициент трансформации тока
		/// </summary>
		CfgKI = 1512,

		/// <summary>
		/// Коэффициент трансформации напряжения
		/// </summary>
		IED_KU = 1760,

		/// <summary>
		/// Коэффициент трансформации тока
		/// </summary>
		IED_KI = 1761,

		/// <summary>
		/// Постоянная счётчика
		/// </summary>
		CfgMeterConst = 1504,

		/// <summary>
		/// Тип счётчика
		/// </summary>
		CfgMeterType = 1502,

		/// <summary>
		/// Тип прибора
		/// </summary>
		DeviceTypeName = 7989,

		/// <summary>
		/// ОТСУТСТВИЕ СВЯЗИ
		/// </summary>
		NoConnection = 382,

		/// <summary>
		/// ОТСУТСТВИЕ СВЯЗИ(403)
		/// </summary>
		NoConnection403 = 403,

		/// <summary>
		/// ОТСУТСТВИЕ СВЯЗИ(2027)
		/// </summary>
		NoConnection_2 = 2027,

		/// <summary>
		/// Текущее значение
		/// </summary>
		ValueNumber = 2028,

		/// <summary>
		/// Текущее значение(2029)
		/// </summary>
		ValueNumberCurrent = 2029,

		/// <summary>
		/// Текущее значение(2030)
		/// </summary>
		ValueNumberFromQueue = 2030,

		/// <summary>
		/// Сбой внутренней RAM
		/// </summary>
		FailInternalRAM = 1838,

		/// <summary>
		/// Сбой внутренней ROM
		/// </summary>
		FailInternalROM = 1840,

		/// <summary>
		/// Сбой внешней RAM
		/// </summary>
		FailExternalRAM = 1839,

		/// <summary>
		/// Сбой внешней ROM
		/// </summary>
		FailExternalROM = 1841,

		/// <summary>
		/// Сбой RTC
		/// </summary>
		FailRTC = 1844,

		/// <summary>
		/// Сбой добротности эталонного резистора №1
		/// </summary>
		FailEthalon1 = 1842,

		/// <summary>
		/// Сбой добротности эталонного резистора №2
		/// </summary>
		FailEthalon2 = 1843,

		/// <summary>
		/// РЕЗЕРВНОЕ ПИТАНИЕ
		/// </summary>
		ReservePower = 404,

		/// <summary>
		/// Reset
		/// </summary>
		Reset = 406,

		/// <summary>
		/// Формат СОЕВ
		/// </summary>
		FormatSOEV = 1700,

		/// <summary>
		/// Формат времени
		/// </summary>
		FormatTime = 1701,

		/// <summary>
		/// Формат настроек
		/// </summary>
		FormatSettings = 1702,

		/// <summary>
		/// Пороги максимумов
		/// </summary>
		MaxThresholds = 1726,

		/// <summary>
		/// Формат журнала событий
		/// </summary>
		FormatEvents = 1850,

		/// <summary>
		/// Ошибка
		/// </summary>
		Error = 709,

		/// <summary>
		/// Сбросить конфигурацию в значения по умолчанию
		/// </summary>
		ResetData = 1532,

		/// <summary>
		/// Серийный номер
		/// </summary>
		SerialNumber = 9016,

		/// <summary>
		/// coswF
		/// </summary>
		CosF = 738,

		/// <summary>
		/// coswF A
		/// </summary>
		CosFa = 1524,

		/// <summary>
		/// coswF B
		/// </summary>
		CosFb = 1525,

		/// <summary>
		/// coswF C
		/// </summary>
		CosFc = 1526,

		/// <summary>
		/// Pактивная
		/// </summary>
		PowerP = 733,

		/// <summary>
		/// Pактивная[A]
		/// </summary>
		PowerPa = 9051,

		/// <summary>
		/// Pактивная[B]
		/// </summary>
		PowerPb = 9052,

		/// <summary>
		/// Pактивная[C]
		/// </summary>
		PowerPc = 9053,

		/// <summary>
		/// Рполная
		/// </summary>
		PowerS = 735,

		/// <summary>
		/// Рполная[A]
		/// </summary>
		PowerSa = 9057,

		/// <summary>
		/// Рполная[B]
		/// </summary>
		PowerSb = 9058,

		/// <summary>
		/// Рполная[C]
		/// </summary>
		PowerSc = 9059,

		/// <summary>
		/// Pреактивная
		/// </summary>
		PowerQ = 734,

		/// <summary>
		/// Pреактивная[A]
		/// </summary>
		PowerQa = 9054,

		/// <summary>
		/// Pреактивная[B]
		/// </summary>
		PowerQb = 9055,

		/// <summary>
		/// Pреактивная[C]
		/// </summary>
		PowerQc = 9056,

		/// <summary>
		/// Напряжение A
		/// </summary>
		Ua = 730,

		/// <summary>
		/// Напряжение B
		/// </summary>
		Ub = 731,

		/// <summary>
		/// Напряжение C
		/// </summary>
		Uc = 732,

		/// <summary>
		/// Температура
		/// </summary>
		T = 739,

		/// <summary>
		/// Ток А
		/// </summary>
		Ia = 726,

		/// <summary>
		/// Ток B
		/// </summary>
		Ib = 727,

		/// <summary>
		/// Ток C
		/// </summary>
		Ic = 728,

		/// <summary>
		/// Частота
		/// </summary>
		F = 736,

		/// <summary>
		/// Запрос
		/// </summary>
		Query = 708,

		/// <summary>
		/// Количество импульсов
		/// </summary>
		Impulses = 702,

		/// <summary>
		/// Интервал
		/// </summary>
		Interval = 701,

		/// <summary>
		/// Начало
		/// </summary>
		Begin = 706,

		/// <summary>
		/// Конец
		/// </summary>
		End = 707,

		/// <summary>
		/// Время индикации
		/// </summary>
		Indication = 704,

		/// <summary>
		/// Знак
		/// </summary>
		Sign = 705,

		/// <summary>
		/// Потребление
		/// </summary>
		Consumption = 703,

		/// <summary>
		/// Фаза A
		/// </summary>
		AngleA = 6900,

		/// <summary>
		/// Фаза B
		/// </summary>
		AngleB = 6901,

		/// <summary>
		/// Фаза C
		/// </summary>
		AngleC = 6902,

		/// <summary>
		/// IP-адрес
		/// </summary>
		IPAddress = 742,

		/// <summary>
		/// Базовый адрес
		/// </summary>
		BaseAddress = 877,

		/// <summary>
		/// Номер порта TCP/IP
		/// </summary>
		TcpPort = 743,

		/// <summary>
		/// Версия
		/// </summary>
		Version = 401,

		/// <summary>
		/// Фиксированное время синхронизации
		/// </summary>
		TCTITData = 418,

		/// <summary>
		/// Размер адреса информационного объекта
		/// </summary>
		ObjectAddressSize = 1670,

		/// <summary>
		/// Размер кадра 104 протокола
		/// </summary>
		FrameSize = 445,

		/// <summary>
		/// Качество связи
		/// </summary>
		LinkQuality = 410,

		/// <summary>
		/// Буква версии
		/// </summary>
		VersionLetter = 1655,

		/// <summary>
		/// ОБЩАЯ НЕИСПРАВНОСТЬ
		/// </summary>
		Failure = 400,

		/// <summary>
		/// Пароль
		/// </summary>
		Password = 752,

		/// <summary>
		/// Суб-версия
		/// </summary>
		SubVersion = 402,

		/// <summary>
		/// Порог компрессии
		/// </summary>
		CompressionThreshold = 1650,

		/// <summary>
		/// Выполнить преобразование чисел
		/// </summary>
		ConvertValues = 1768,

		/// <summary>
		/// Файловые приоритеты в КС
		/// </summary>
		FilePriorityInChannel = 1343,

		/// <summary>
		/// Файловые приоритеты в КП
		/// </summary>
		FilePriorityInKP = 494,

		/// <summary>
		/// Причина ошибки выполнения ТУ
		/// </summary>
		TUFailReason = 379,

		/// <summary>
		/// Описание причины ошибки выполнения ТУ
		/// </summary>
		TUFailReasonString = 378,

		/// <summary>
		/// УСТ по каналам связи
		/// </summary>
		UstByChannels = 7589,

		/// <summary>
		/// Размер окна TCP
		/// </summary>
		WindowSize = 951,

		/// <summary>
		/// FILE.SIZE
		/// </summary>
		FileSize = 767,

		/// <summary>
		/// Режим ТУ
		/// </summary>
		TUMode = 1912,

		/// <summary>
		/// Режим обслуживания
		/// </summary>
		ServiceMode = 1964,

		/// <summary>
		/// Опрос состояния
		/// </summary>
		QueryState377 = 377,

		/// <summary>
		/// Команды ИУ
		/// </summary>
		SystemCommand = 495,

		/// <summary>
		/// Доступно диска
		/// </summary>
		DiskTotal = 1746,

		/// <summary>
		/// Свободно диска
		/// </summary>
		DiskFree = 1747,

		/// <summary>
		/// Память всего
		/// </summary>
		MemoryTotal = 1744,

		/// <summary>
		/// Памяти доступно
		/// </summary>
		MemoryFree = 1745,

		/// <summary>
		/// Запретить ТУ
		/// </summary>
		DenyTU = 1945,

		/// <summary>
		/// Скорость CAN интерфейса №1
		/// </summary>
		CAN1BaudRate = 1313,

		/// <summary>
		/// Скорость CAN интерфейса №2
		/// </summary>
		CAN2BaudRate = 1314,

		/// <summary>
		/// Сообщение для DISPATCHER
		/// </summary>
		MsgToDispatcher = 771,

		/// <summary>
		/// Событие
		/// </summary>
		Event = 488,

		/// <summary>
		/// КОД_СОБЫТИЯ
		/// </summary>
		EventCode = 489,

		/// <summary>
		/// Данные события
		/// </summary>
		EventData = 5960,

		/// <summary>
		/// СОСТОЯНИЕ
		/// </summary>
		State = 408,

		/// <summary>
		/// НЕИСПРАВНОСТЬ ПРИБОРА
		/// </summary>
		DeviceFail = 381,

		/// <summary>
		/// ЛОГИЧЕСКАЯ ОШИБКА
		/// </summary>
		LogicalError = 383,

		/// <summary>
		/// ЛОГИЧЕСКАЯ ОШИБКА(1914)
		/// </summary>
		LogicalErrorCode = 1914,

		/// <summary>
		/// ЛОГИЧЕСКАЯ ОШИБКА(1915)
		/// </summary>
		LogicalErrorCount = 1915,

		/// <summary>
		/// ЛОГИЧЕСКАЯ ОШИБКА(1917)
		/// </summary>
		LogicalErrorString = 1917,

		/// <summary>
		/// Имеются данные в памяти
		/// </summary>
		ContainsData = 405,

		/// <summary>
		/// Текущий КС
		/// </summary>
		CurrentChannel = 976,

		/// <summary>
		/// Указатель на начало файла атрибутов в КП
		/// </summary>
		FilePointer = 768,

		/// <summary>
		/// Тревожное сообщение
		/// </summary>
		Alarm = 331,

		/// <summary>
		/// Причина смены ТА УСТАВКИ
		/// </summary>
		ReasonChange = 345,

		/// <summary>
		/// ПРИЧИНА
		/// </summary>
		Reason = 710,

		/// <summary>
		/// Уставка
		/// </summary>
		Ust = 85,

		/// <summary>
		/// УСТ модулей во всех индексах<br/>РМС узла
		/// </summary>
		UstModules = 1783,

		/// <summary>
		/// УСТ КП во всех индексах
		/// </summary>
		UstKP = 956,

		/// <summary>
		/// Базовый адрес МЭК
		/// </summary>
		BaseIECAddress = 1661,

		/// <summary>
		/// Адрес МЭК
		/// </summary>
		AddressIEC = 1664,

		/// <summary>
		/// Адрес МЭК(1934)
		/// </summary>
		AddressValueIEC = 1934,

		/// <summary>
		/// Стартовый адрес ТС
		/// </summary>
		StartAddressTS = 721,

		/// <summary>
		/// Стартовый адреc ТС данных функциональных групп
		/// </summary>
		StartAddressTS1736 = 1736,

		/// <summary>
		/// Стартовый адреc ТС информационных групп
		/// </summary>
		StartAddressTS1784 = 1784,

		/// <summary>
		/// Стартовый адреc ТУ информационных групп
		/// </summary>
		StartAddressTU1737 = 1737,

		/// <summary>
		/// Стартовый адрес ТС состояния РМС
		/// </summary>
		StartAddressOfFailure = 1743,

		/// <summary>
		/// Стартовый адрес ТУ информационных групп
		/// </summary>
		StartAddressCommandTU = 1748,

		/// <summary>
		/// Стартовый адрес ТИ
		/// </summary>
		StartAddressTIT = 1738,

		/// <summary>
		/// Отказ внутренней RS-485
		/// </summary>
		FailureInternalRS485 = 1340,

		/// <summary>
		/// Отказ по I4-1
		/// </summary>
		FailureI41 = 1339,

		/// <summary>
		/// Обогрев
		/// </summary>
		Heating = 414,

		/// <summary>
		/// Наличие «220»
		/// </summary>
		ACOnline = 416,

		/// <summary>
		/// Ошибка конфигурации адреса
		/// </summary>
		AddrCfgError = 1686,

		/// <summary>
		/// Результат выполнения ТУ
		/// </summary>
		TuResult = 1683,

		/// <summary>
		/// Ошибка передачи файла
		/// </summary>
		FileTransferError = 1767,

		/// <summary>
		/// Период опроса ТИИ
		/// </summary>
		QueryPeriodTII = 397,

		/// <summary>
		/// Период опроса ТИТ
		/// </summary>
		QueryPeriodTIT = 398,

		/// <summary>
		/// Мигающий признак УСТ ТИ
		/// </summary>
		UstTI = 423,

		/// <summary>
		/// Мигающий признак УСТ ТИИ
		/// </summary>
		UstTII2 = 983,

		/// <summary>
		/// Мигающий признак УСТ ТИТ
		/// </summary>
		UstTIT = 421,

		/// <summary>
		/// Мигающий признак УСТ ТС
		/// </summary>
		UstTS3 = 984,

		/// <summary>
		/// Мигающий признак УСТ ТУ
		/// </summary>
		UstTSTU = 424,

		/// <summary>
		/// Период опрашивания измерений ТИТ
		/// </summary>
		FixedQueryPeriodTII = 1299,

		/// <summary>
		/// Период опрашивания измерений ТИИ
		/// </summary>
		FixedQueryPeriodTIT = 1300,

		/// <summary>
		/// Сетевой адрес (870)
		/// </summary>
		Number = 870,

		/// <summary>
		/// МАКСИМУМ(3040)
		/// </summary>
		MaxId = 3040,

		/// <summary>
		/// Тип адресации
		/// </summary>
		AddressingType = 3042,

		/// <summary>
		/// Единица измерения
		/// </summary>
		MeasureUnit = 8110,

		/// <summary>
		/// Единица измерения(8100)
		/// </summary>
		MeasureUnitDc = 8100,

		/// <summary>
		/// Описание(2649)
		/// </summary>
		Description1 = 2649,

		/// <summary>
		/// Тревога
		/// </summary>
		Alarm2 = 1834,

		/// <summary>
		/// Выходной диапазон
		/// </summary>
		OutputRange = 308,

		/// <summary>
		/// Дельта
		/// </summary>
		Delta = 312,

		/// <summary>
		/// ВЫПОЛНИТЬ
		/// </summary>
		RunCommand = 1679,

		/// <summary>
		/// Коэффициент
		/// </summary>
		Coefficient = 311,

		/// <summary>
		/// Максимум входного сигнала
		/// </summary>
		MaxInput = 310,

		/// <summary>
		/// Маска групп
		/// </summary>
		MaskGroups = 1770,

		/// <summary>
		/// Маска центров
		/// </summary>
		MaskCenters = 1769,

		/// <summary>
		/// Минимум входного сигнала
		/// </summary>
		MinInput = 309,

		/// <summary>
		/// Порог 4
		/// </summary>
		LoThreshold2 = 305,

		/// <summary>
		/// Порог 4(304)
		/// </summary>
		LoThreshold = 304,

		/// <summary>
		/// Порог 4(306)
		/// </summary>
		LoThreshold3 = 306,

		/// <summary>
		/// Порог 1
		/// </summary>
		HiThreshold = 303,

		/// <summary>
		/// Порог 1(302)
		/// </summary>
		HiThreshold2 = 302,

		/// <summary>
		/// Порог 1(301)
		/// </summary>
		HiThreshold3 = 301,

		/// <summary>
		/// Преобразование
		/// </summary>
		Transformation = 307,

		/// <summary>
		/// Время сработки 1
		/// </summary>
		HiTimeout2 = 313,

		/// <summary>
		/// Время сработки 1(315)
		/// </summary>
		HiTimeout = 315,

		/// <summary>
		/// Время сработки 4
		/// </summary>
		LoTimeout = 317,

		/// <summary>
		/// Время сработки 4(319)
		/// </summary>
		LoTimeout2 = 319,

		/// <summary>
		/// Время возврата 4(320)
		/// </summary>
		LoTimeoutUp2 = 320,

		/// <summary>
		/// Время возврата 4(318)
		/// </summary>
		LoTimeoutUp = 318,

		/// <summary>
		/// Время возврата 1(316)
		/// </summary>
		HiTimeoutUp = 316,

		/// <summary>
		/// Время возврата 1(314)
		/// </summary>
		HiTimeoutUp2 = 314,

		/// <summary>
		/// Маска групп для подсчёта потребления
		/// </summary>
		MaskGroupsCounters = 1771,

		/// <summary>
		/// Инверсия
		/// </summary>
		Inversion = 300,

		/// <summary>
		/// Рабочее состояние
		/// </summary>
		NormalState = 1812,

		/// <summary>
		/// Тип уставки
		/// </summary>
		Priority = 344,

		/// <summary>
		/// Да
		/// </summary>
		TextYes = 1810,

		/// <summary>
		/// Нет
		/// </summary>
		TextNo = 1811,

		/// <summary>
		/// Длительность импульсов
		/// </summary>
		TimeSwitching = 343,

		/// <summary>
		/// Длительность импульсов(325)
		/// </summary>
		TimeSwitching325 = 325,

		/// <summary>
		/// Время удержания
		/// </summary>
		TimeRetention = 326,

		/// <summary>
		/// Контроль целостности цепей
		/// </summary>
		ControlBreakLoop = 346,

		/// <summary>
		/// Приоритет
		/// </summary>
		Priority347 = 347,

		/// <summary>
		/// Время удержания
		/// </summary>
		HoldTime = 321,

		/// <summary>
		/// Адрес
		/// </summary>
		Address = 1753,

		/// <summary>
		/// Номер КС
		/// </summary>
		ChannelNumber = 1318,

		/// <summary>
		/// Интервал запрета наложения
		/// </summary>
		DeviationSuppressTime = 1321,

		/// <summary>
		/// Интервал запрета
		/// </summary>
		ThresholdSuppressTime = 1320,

		/// <summary>
		/// Интервал усреднения
		/// </summary>
		AveragingTime = 1322,

		/// <summary>
		/// Отклонение
		/// </summary>
		Deviation = 1324,

		/// <summary>
		/// Постоянная времени фильтра
		/// </summary>
		FilterTime = 1319,

		/// <summary>
		/// Период опроса ТИТ
		/// </summary>
		PollPeriodTIT = 1774,

		/// <summary>
		/// Период опроса ТУ
		/// </summary>
		PollPeriodTU = 1777,

		/// <summary>
		/// Период измерения
		/// </summary>
		PeriodMeasure1323 = 1323,

		/// <summary>
		/// Период измерения(2031)
		/// </summary>
		PeriodMeasure2031 = 2031,

		/// <summary>
		/// Вход
		/// </summary>
		InputTII = 327,

		/// <summary>
		/// Контроль КЗ цепей
		/// </summary>
		ControlShortCircuitLoop = 1329,

		/// <summary>
		/// Период опроса ТС
		/// </summary>
		PollPeriodTS = 1773,

		/// <summary>
		/// Измерения
		/// </summary>
		MeasurePeriodTS = 2031,

		/// <summary>
		/// Приоритет тревоги
		/// </summary>
		AlarmPriority = 1900,

		/// <summary>
		/// Работа ТУ
		/// </summary>
		ControlWorkTU = 1336,

		/// <summary>
		/// Пауза между повторами
		/// </summary>
		PauseBetweenAttempts = 1330,

		/// <summary>
		/// Количество повторов в периоде
		/// </summary>
		CountAttemptsInclude = 1338,

		/// <summary>
		/// Канал связи
		/// </summary>
		CascadeData = 8392,

		/// <summary>
		/// Отладка
		/// </summary>
		Debug = 744,

		/// <summary>
		/// Отладка
		/// </summary>
		DebugIU = 7008,

		/// <summary>
		/// Вариант отправки УСТ
		/// </summary>
		UstSendMode = 473,

		/// <summary>
		/// Путь к файлам
		/// </summary>
		FilesPath = 888,

		/// <summary>
		/// Опросить измерения
		/// </summary>
		QueryMeasures = 839,

		/// <summary>
		/// Источник информации о состоянии КС
		/// </summary>
		EventSource = 811,

		/// <summary>
		/// Качество связи
		/// </summary>
		LinkQuality835 = 835,

		/// <summary>
		/// Код для формирования СОЕВ для ИУ
		/// </summary>
		EventCodeForIU = 7003,

		/// <summary>
		/// Есть связь
		/// </summary>
		HaveLink = 812,

		/// <summary>
		/// Сетевой адрес (868)
		/// </summary>
		DeviceAddress868 = 868,

		/// <summary>
		/// Адрес ДП в агентах
		/// </summary>
		ParamAddress = 7514,

		/// <summary>
		/// Расширенный адрес ДП в агентах
		/// </summary>
		ParamAddressEx = 7524,

		/// <summary>
		/// Диапазон измерений
		/// </summary>
		AbsoluteDeviation = 7525,

		/// <summary>
		/// IEC адрес
		/// </summary>
		IECAddress = 7529,

		/// <summary>
		/// Коэффициент (7541)
		/// </summary>
		Coefficient7541 = 7541,

		/// <summary>
		/// Идентификатор объекта
		/// </summary>
		Title = 8065,

		/// <summary>
		/// Период опроса ДП
		/// </summary>
		PollPeriodParam = 7014,

		/// <summary>
		/// Период опроса ДП телеизмерений
		/// </summary>
		MeasurePeriodParam = 7555,

		/// <summary>
		/// Активность
		/// </summary>
		Activity425 = 425,

		/// <summary>
		/// Список измерений
		/// </summary>
		RDUList = 859,

		/// <summary>
		/// Опрос состояния (7212)
		/// </summary>
		QueryState = 7212,

		/// <summary>
		/// Передано
		/// </summary>
		Sended = 1393,

		/// <summary>
		/// Принимается
		/// </summary>
		Recieved = 1392,

		/// <summary>
		/// Время цикла опроса ИУ
		/// </summary>
		QueryCycle = 899,

		/// <summary>
		/// Конфигурационный коэффициент трансформации тока 2
		/// </summary>
		CfgKI863 = 863,

		/// <summary>
		/// Конфигурационный коэффициент трансформации напряжения 2
		/// </summary>
		CfgKU862 = 862,

		/// <summary>
		/// Пароль IU
		/// </summary>
		Password2000 = 2000,

		/// <summary>
		/// Период опроса событий ТА
		/// </summary>
		PollPeriodEvents = 7015,

		/// <summary>
		/// Период фиксированной синхронизации
		/// </summary>
		TimeSyncPeriod = 459,

		/// <summary>
		/// Значение управляющего сигнала
		/// </summary>
		TUValue = 7531,

		/// <summary>
		/// Постоянная времени фильтра(7001)
		/// </summary>
		TimeRetention7001 = 7001,

		/// <summary>
		/// Таймаут ТУ
		/// </summary>
		TUTimeout = 7002,

		/// <summary>
		/// Тип устройства(873)
		/// </summary>
		ValueType = 873,

		/// <summary>
		/// Тип устройства(874)
		/// </summary>
		ValueType874 = 874,

		/// <summary>
		/// Тип адреса ТВ
		/// </summary>
		ValueType7519 = 7519,

		/// <summary>
		/// Тип единицы измерения
		/// </summary>
		ValueType1663 = 1663,

		/// <summary>
		/// Интервал чтения осциллограмм
		/// </summary>
		OscListInterval = 7647,

		/// <summary>
		/// ИВН
		/// </summary>
		ChannelIndex = 1225,

		/// <summary>
		/// Ключевое свойство
		/// </summary>
		KeyProperty = 2034,

		/// <summary>
		/// Имя объекта
		/// </summary>
		ObjectName = 2035,

		/// <summary>
		/// Импортирован
		/// </summary>
		FromImport = 2036,

		/// <summary>
		/// Имя файла
		/// </summary>
		FileName = 7538,

		/// <summary>
		/// Принят в ручную
		/// </summary>
		FileRecieved = 885,

		/// <summary>
		/// Используемые номера
		/// </summary>
		UsedNumbers = 880,

		/// <summary>
		/// Режим синхронизации
		/// </summary>
		TimeSyncMode = 7005,

		/// <summary>
		/// Адрес для записи конфигурации
		/// </summary>
		IuConfigWrite = 7089,

		/// <summary>
		/// Адрес для чтения конфигурации
		/// </summary>
		IuConfigRead = 7097,

		/// <summary>
		/// Результат обращения
		/// </summary>
		IuResult = 7217,

		/// <summary>
		/// Полный путь к файлу конфигурации
		/// </summary>
		IuConfigFile = 7523,

		/// <summary>
		/// Автоматическое скачивание конфигурации
		/// </summary>
		AutoFileQuery = 7224,

		/// <summary>
		/// Номер для скачивания
		/// </summary>
		SelectNumber = 894,

		/// <summary>
		/// Начать чтение AATR
		/// </summary>
		Query8378 = 8378,

		/// <summary>
		/// Количество выбранных
		/// </summary>
		SelectedCount = 7154,

		/// <summary>
		/// Конец
		/// </summary>
		End8380 = 8380,

		/// <summary>
		/// Начало
		/// </summary>
		Begin8379 = 8379,

		/// <summary>
		/// Свежая осциллограмма
		/// </summary>
		NewOscillogram = 864,

		/// <summary>
		/// Номер ODR
		/// </summary>
		OscillogramNumber = 883,

		/// <summary>
		/// Обновить список
		/// </summary>
		UpdateList = 887,

		/// <summary>
		/// Описание файла
		/// </summary>
		FileDescription = 817,

		/// <summary>
		/// Отменить
		/// </summary>
		Cancel = 7228,

		/// <summary>
		/// Позиция (860)
		/// </summary>
		Position = 860,

		/// <summary>
		/// Предыдущая осциллограмма
		/// </summary>
		PreviousOscillogram = 879,

		/// <summary>
		/// Причина записи
		/// </summary>
		OscillogramReason = 875,

		/// <summary>
		/// Прогресс загузки осциллограмм
		/// </summary>
		OscillogramReadProgress = 7227,

		/// <summary>
		/// Путь к архиву
		/// </summary>
		OscillogramPath = 7232,

		/// <summary>
		/// Размер загружаемых файлов
		/// </summary>
		SelectedOscillogramsSize = 7155,

		/// <summary>
		/// Размер файла
		/// </summary>
		OscillogramSize = 7522,

		/// <summary>
		/// Загрузить
		/// </summary>
		DownloadSelectedOscillogram = 882,

		/// <summary>
		/// Скачать по номеру
		/// </summary>
		DownloadFileByNumber = 7009,

		/// <summary>
		/// Новая осциллограмма
		/// </summary>
		NextOscillogram = 881,

		/// <summary>
		/// Тип сортировки
		/// </summary>
		SortType = 857,

		/// <summary>
		/// Тип файлов осциллографа
		/// </summary>
		OscillogramFileType = 896,

		/// <summary>
		/// Количество осциллографа
		/// </summary>
		OscillogramsCount = 884,

		/// <summary>
		/// Время
		/// </summary>
		Time = 8375,

		/// <summary>
		/// Включить в скачивание
		/// </summary>
		SelectToDownload = 895,

		/// <summary>
		/// These members and the ones after them carry no descriptions. Their names are the only
		/// in-code label for each numeric property code, so a code should only be changed to match
		/// the dictionary data.
		/// </summary>
		StringValue = 8077,
		Index = 834,
		OscillogramType = 7500,
		IuModification = 889,
		ChannelDelay = 7007,
		WriteParameters = 7518,
		IuPortNumber = 7508,
		TuNumber = 869,
		EventsTransfer = 7233,
		EventType = 815,
		HiThresholdActivity = 7077,
		HiHiThresholdActivity = 7076,
		LoThresholdActivity = 7078,
		LoLoThresholdActivity = 7079,
		HiThreshold7091 = 7091,
		HiHiThreshold7090 = 7090,
		/// <summary>
		/// This member and the other numeric suffixes in this enum (7081, 7091, 7090, 7532 and so
		/// on) mark a second property code that shares a name with another member. The suffix is
		/// the code itself.
		/// </summary>
		AveragingTime7081 = 7081,
		Hysteresis = 7082,
		IuModificationModbus = 7206,
		DeviceVersion = 9068,
		BaseIECAddress7532 = 7532,
		StartAddressTS7226 = 7226,
		StartAddressTU858 = 858,
		AutoAddrConv = 7004,
		DeviceTime = 1290,
		DeviceTime780 = 780,
		QueryDirectIU = 6001,
		WriteUI1 = 6005,
		/// <summary>
		/// Configuration_File and Configuration_File_Operation keep their underscore spelling.
		/// Renaming any member breaks code or stored text that refers to it by name, such as
		/// Enum.Parse input, even though the numeric value is unchanged.
		/// </summary>
		Configuration_File = 6010,
		Configuration_File_Operation = 6011,
		ValueToWriteUI1 = 6014,
		TimeDiff = 1918,
		ObjectNameSynonym = 2041,
		TypeProtocol = 866,
		DoEvent = 856,
		LengthAdres = 867,
		VersionIU = 836,
		TypeBMRZ = 892,
		TypeIED = 7506,
		/// <summary>
		/// Analog1 and Analog6, Discrete1 and Discrete8, PeriodSurveyGroup1 and
		/// PeriodSurveyGroup16, and PeriodSurveyJournal0 and PeriodSurveyJournal15 name only the
		/// ends of each code run. For example, Analog1 is 7557 and Analog6 is 7562, six consecutive
		/// codes. Any member between them exists only as a cast integer.
		/// </summary>
		Analog1 = 7557,
		Analog6 = 7562,
		Discrete1 = 7573,
		Discrete8 = 7580,
		PeriodSurveyTotal = 7630,
		PeriodSurveyGroup1 = 7631,
		/// <summary>
		/// PeriodSurveyGroup1 to PeriodSurveyGroup16 spans 7631 to 7646, which is 16 codes.
		/// PeriodSurveyJournal0 to PeriodSurveyJournal15 spans 7189 to 7204, also 16 codes. An
		/// index can be turned into a code by adding it to the first member, for example 7631 + 3 =
		/// 7634 for group 4.
		/// </summary>
		PeriodSurveyGroup16 = 7646,
		PeriodSurveyJournal0 = 7189,
		PeriodSurveyJournal15 = 7204,
		ClearQueue = 409,
		LengthOverallASDUaddresses = 831,
		LengthAddressField = 832,
		TeamSurveyGroups = 1699,
		SettingsIUReset = 7503,
		NumberFile = 7534,
		EnquiryFile = 7535,
		TypeArhive = 886,
		ControlToChange = 8184,
		ValueConfForm = 1893,
		SequenceBytes = 7520,
		SequenceWords = 7521,
		TransmissionSpeed = 821,
		BitData = 865,
		NumberOfStopBits = 474,
		NumberRepeat = 829,
		SelectedCommunicationInterface = 7501,
		SelectedCommunicationInterfaceReserve = 7153,
		StrongTyping = 2043,
		AnswerTimeOut = 822,
		Parity = 472,
		Cooperation = 7122,
		Reservation = 7548,
		RateForCAN = 7554,
		IPAddressPool = 7590,
		COMPortNumber = 871,
		COMPortNumberReserv = 7152,
		Check_Including_Name = 7502,
		TCPReserv = 7591,
		VirtualModule = 2040,
		DataSource = 1820,
		DataSource2 = 1882,
		/// <summary>
		/// DataSource1 to DataSource3 are 1881 to 1883, with DataSourceFormula at 1884 right after
		/// them. DataSourceEx1 to DataSourceEx9 are 2053 to 2061, following DataSourceFormulaEx at
		/// 2052.
		/// </summary>
		DataSource1 = 1881,
		DataSource3 = 1883,
		DataSourceFormula = 1884,
		DataSourceVar = 2022,
		DataSourceFormulaEx = 2052,
		DataSourceEx1 = 2053,
		DataSourceEx2 = 2054,
		DataSourceEx3 = 2055,
		DataSourceEx4 = 2056,
		DataSourceEx5 = 2057,
		DataSourceEx6 = 2058,
		DataSourceEx7 = 2059,
		DataSourceEx8 = 2060,
		DataSourceEx9 = 2061,
		MaxTimeDifference = 2065,
		DataReceiver = 2066,
		/// <summary>
		/// The Value*, NewValue* and ValueI1 members name codes by data type: R8, UI4, Bool, I1.
		/// Several other codes in this range have no member.
		/// </summary>
		ValueBothR8 = 289,
		ValueR8 = 294,
		ValueQueueR8 = 295,
		ValueCurrentUI4 = 296,
		ValueQueueUI4 = 297,
		ValueBothUI4 = 290,
		ValueBothBool = 291,
		ValueBothR8_2 = 292,
		ValueBool = 298,
		ValueQueueBool = 299,
		NewValueBool = 1794,
		NewValueR8 = 1795,
		NewValueUI4 = 1796,
		ValueI1 = 1697,
		/// <summary>
		/// ComPortNumber has the same value as SerialPort (442). An enum with duplicate values
		/// gives one name for both when formatted, so ToString and Enum.GetName may print
		/// SerialPort for a ComPortNumber value. Switch statements cannot list both as separate
		/// cases.
		/// </summary>
		ComPortNumber = 442,
		ReservType = 989,
		ReservChannelEnable2 = 936,
		ReservChannel2 = 974,
		ReservChannelEnable3 = 937,
		ReservChannel3 = 975,
		DependentChannel = 990,
		TunnelObject = 7980,
		CfgBaudRate = 1518,
		DataTimestamp = 985,
		ConfigurationData = 740,
		HostName = 751,
		FileName1380 = 1380,
		TeamSurveyGroupsMeters = 1781,
		TeamSurveyGroupsPeriod = 1785,
		TeamSurveyMetersPeriod = 1856,
		NoConnectionCount = 797,
		DataFilter = 467,
		CurrentValue1698 = 1698,
		/// <summary>
		/// StatusTUCommand repeats TuResult (1683), so the two are indistinguishable at run time. A
		/// dictionary keyed by this enum treats them as one key, and adding both throws on the
		/// duplicate.
		/// </summary>
		StatusTUCommand = 1683,
		StatusTUCommandString = 1684,
		AcceptCommandTu = 1861,
		TSInfoType = 1662,
		ExprValueDataType = 2064,
		Value_Bool = 7231,
		/// <summary>
		/// LimitHiHiHi through LimitLoLoLo (301 to 306) are aliases of HiThreshold3, HiThreshold2,
		/// HiThreshold, LoThreshold, LoThreshold2 and LoThreshold3. Either name can be used in
		/// code, but formatting a value may return the other name. Comparisons by value are
		/// unaffected.
		/// </summary>
		LimitHiHiHi = 301,
		LimitHiHi = 302,
		LimitHi = 303,
		LimitLo = 304,
		LimitLoLo = 305,
		LimitLoLoLo = 306,
		/// <summary>
		/// The Dc limits run in reverse order of severity: LimitHiHiDc 8060, LimitLoLoDc 8061,
		/// LimitHiDc 8062, LimitLoDc 8063. The codes cannot be worked out from the order of the
		/// names.
		/// </summary>
		LimitLoDc = 8063,
		LimitHiDc = 8062,
		LimitLoLoDc = 8061,
		LimitHiHiDc = 8060,
		/// <summary>
		/// AddressSpaceGuid is a plain integer code like the others. The enum's underlying type is
		/// int, so every value here must fit in Int32.
		/// </summary>
		AddressSpaceGuid = 2700,
		JournalQuery = 8385,
		TimeSynchronization = 419,
		QueryProfileNumber = 8381,
		QueryType = 8382,
		TUFailReason8421 = 8421,
		Validity = 8376,
		ProfileNumber = 8374,
		TarifNumber = 8372,
		ProfileType = 8373,
		OutputRange322 = 322,
		NullLimitsDisable = 1902,
		/// <summary>
		/// LimitLo1692 and LimitHi1693 are separate codes from LimitLo (304) and LimitHi (303).
		/// They compare unequal to them despite the similar names.
		/// </summary>
		LimitLo1692 = 1692,
		LimitHi1693 = 1693,
		BinData = 407,
		ConBinData = 466,
		ObsExpressionType = 1959,
		ObsExpressionPow = 2021,
		ObsLogExpressionType = 1960,
		ObsLogExpressionConst = 2051,
		TransferDisabled = 455,
		CurrentServerRole = 2046,
		DoNotRecieveData = 2072,
		CurrentRoute = 412,
		TcpPort2 = 2025,
		TcpPort2Enabled = 2063,
		ConnectionMode = 1807,
		IgnoreQuality = 2092,
		/// <summary>
		/// This is the last member. A code with no member can still be held by casting an integer,
		/// but it formats as the number and Enum.IsDefined returns false for it.
		/// </summary>
		EnergyDayProfileQueryPeriod = 2112
	}

	/// <summary>
	/// Перечень режимов записи уставок для записи
	/// </summary>
	public enum SetupsWriteMode
	{
		/// <summary>
		/// Auto is 0, the default value of the enum, so an unset field or a zero read from storage
		/// means Auto.
		/// </summary>
		Auto = 0,
		/// <summary>
		/// The values are fixed at 0, 1 and 2. Reordering or inserting members does not shift them,
		/// but any integer outside this set can still be cast into the enum and should be checked
		/// with Enum.IsDefined where it is read.
		/// </summary>
		ByCommand = 1,
		Disabled = 2
	}
}
