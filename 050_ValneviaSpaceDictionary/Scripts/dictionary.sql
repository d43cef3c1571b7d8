-- Dictionary of the address space: schema and a small starting dictionary.
-- Plain SQL that SQLite and PostgreSQL both run (unquoted names; PostgreSQL folds them to lower
-- case, and the loaders' [bracketed] names reach it unbracketed through the connection wrapper).
-- The configurator adds rows to the same tables; keep ids stable, they are the enum values the
-- code reads (ObjectConsts, ObjectType, PropertyType, TagID, Relation).

-- OPC part (OpcDictionary): value lists, OPC properties and objects.
CREATE TABLE DicEnums (ID INTEGER PRIMARY KEY, NAME VARCHAR(255) NOT NULL);
CREATE TABLE Enums (ID INTEGER PRIMARY KEY, ParentID INTEGER NOT NULL, Name VARCHAR(255) NOT NULL, Value INTEGER NOT NULL, ValueEnum VARCHAR(255) NOT NULL, ValueKP VARCHAR(255));
CREATE TABLE DicProperty (ID INTEGER PRIMARY KEY, Name VARCHAR(255) NOT NULL, Description VARCHAR(1024), DataType INTEGER NOT NULL, DefaultValue VARCHAR(1024), Required BOOLEAN NOT NULL, AccessRight INTEGER, EnumID INTEGER, UseMax BOOLEAN NOT NULL, MaxValue DOUBLE PRECISION, UseMin BOOLEAN NOT NULL, MinValue DOUBLE PRECISION, Editable BOOLEAN NOT NULL, Protect BOOLEAN NOT NULL, Invisible INTEGER);
CREATE TABLE DicObject (ID INTEGER PRIMARY KEY, Name VARCHAR(255) NOT NULL, ParentID INTEGER, UserID INTEGER, MinNum INTEGER, MaxNum INTEGER, PrintName VARCHAR(255), UseNumber BOOLEAN NOT NULL);
CREATE TABLE RelPropertyObject (IDObject INTEGER NOT NULL, IDProperty INTEGER NOT NULL);
CREATE TABLE RelObjects (OwnerID INTEGER NOT NULL, ParentID INTEGER NOT NULL);

-- Configuration part (SpaceDictionary).
CREATE TABLE CfgMeasureUnits (ID SMALLINT PRIMARY KEY, Name VARCHAR(64), FullName VARCHAR(255));
CREATE TABLE CfgDicPropCategory (ID SMALLINT PRIMARY KEY, Name VARCHAR(255) NOT NULL, ValueType SMALLINT NOT NULL);
CREATE TABLE CfgDicType (ID SMALLINT PRIMARY KEY, Name VARCHAR(255) NOT NULL);
CREATE TABLE CfgDicObjectSubType (ID SMALLINT PRIMARY KEY, Name VARCHAR(255) NOT NULL, MaskOutput VARCHAR(255), DigitsCountOPC SMALLINT NOT NULL);
CREATE TABLE CfgDicObject (ID INTEGER PRIMARY KEY, Name VARCHAR(255) NOT NULL, ParentID SMALLINT NOT NULL, SubType SMALLINT NOT NULL, PrintName VARCHAR(255), ImageFile VARCHAR(255), Description VARCHAR(1024), DicObject INTEGER, ParentDicObject INTEGER, ObjectNumberOPC INTEGER, SortGroup INTEGER);
CREATE TABLE CfgDicTags (ID SMALLINT PRIMARY KEY, Name VARCHAR(255) NOT NULL, Description VARCHAR(1024));
CREATE TABLE CfgRelTagsObject (IDFunction SMALLINT NOT NULL, IDObject INTEGER NOT NULL);
CREATE TABLE CfgDicTypeProperty (ID INTEGER PRIMARY KEY, Name VARCHAR(255) NOT NULL);
CREATE TABLE CfgDicProperty (ID INTEGER PRIMARY KEY, TypePropertyID INTEGER NOT NULL, Type SMALLINT NOT NULL);
CREATE TABLE CfgRelPropertyObject (ID INTEGER PRIMARY KEY, IDObject INTEGER NOT NULL, IDProperty INTEGER NOT NULL, DefaultValue VARCHAR(1024), RangeValue VARCHAR(1024), Description VARCHAR(1024), EnumID INTEGER NOT NULL, AccessRight INTEGER, MeasureUnits SMALLINT, ConstraintValue VARCHAR(1024), SortGroup INTEGER, DicProperty INTEGER, ProtocolSpecific VARCHAR(1024));
CREATE TABLE CfgRelObjects (ID INTEGER PRIMARY KEY, OwnerID INTEGER NOT NULL, ParentID INTEGER NOT NULL, MinNum INTEGER NOT NULL, MaxNum INTEGER NOT NULL, RangeNum VARCHAR(64), RelType SMALLINT NOT NULL, ForOPC BOOLEAN NOT NULL, GroupID SMALLINT NOT NULL);
CREATE TABLE CfgRelTagsProperty (FunctionID SMALLINT NOT NULL, PropertyID INTEGER NOT NULL);

-- Value lists: 0 is "no list", every property row names one.
INSERT INTO DicEnums (ID, NAME) VALUES (0, 'Нет');
INSERT INTO DicEnums (ID, NAME) VALUES (1, 'Скорость обмена');
INSERT INTO Enums (ID, ParentID, Name, Value, ValueEnum, ValueKP) VALUES (1, 1, '9600', 0, '9600', '0');
INSERT INTO Enums (ID, ParentID, Name, Value, ValueEnum, ValueKP) VALUES (2, 1, '19200', 1, '19200', '1');

-- Units: 0 is the fallback unit.
INSERT INTO CfgMeasureUnits (ID, Name, FullName) VALUES (0, '', 'Без единиц');
INSERT INTO CfgMeasureUnits (ID, Name, FullName) VALUES (1, 'с', 'Секунда');

-- Property categories: ValueType is PropertyValueType (3 I4, 5 R8, 7 Date, 8 String, 11 Bool).
INSERT INTO CfgDicPropCategory (ID, Name, ValueType) VALUES (1, 'Целое', 3);
INSERT INTO CfgDicPropCategory (ID, Name, ValueType) VALUES (2, 'Строка', 8);
INSERT INTO CfgDicPropCategory (ID, Name, ValueType) VALUES (3, 'Вещественное', 5);
INSERT INTO CfgDicPropCategory (ID, Name, ValueType) VALUES (4, 'Дата', 7);
INSERT INTO CfgDicPropCategory (ID, Name, ValueType) VALUES (5, 'Логическое', 11);

-- Object kinds (ObjectType) and subtypes (ObjectSubtype).
INSERT INTO CfgDicType (ID, Name) VALUES (-1, 'ИВК');
INSERT INTO CfgDicType (ID, Name) VALUES (0, 'Логический канал');
INSERT INTO CfgDicType (ID, Name) VALUES (1, 'Устройство');
INSERT INTO CfgDicType (ID, Name) VALUES (8, 'Группа');
INSERT INTO CfgDicType (ID, Name) VALUES (13, 'Устройство (агент)');
INSERT INTO CfgDicObjectSubType (ID, Name, MaskOutput, DigitsCountOPC) VALUES (0, 'Без подтипа', '', 0);

-- Object definitions (ID = ObjectConsts, ParentID = ObjectType).
INSERT INTO CfgDicObject (ID, Name, ParentID, SubType, PrintName, ImageFile, Description, DicObject, ParentDicObject, ObjectNumberOPC, SortGroup) VALUES (0, 'PhysicRoot', -1, 0, 'Физическая структура', NULL, NULL, NULL, NULL, NULL, 1);
INSERT INTO CfgDicObject (ID, Name, ParentID, SubType, PrintName, ImageFile, Description, DicObject, ParentDicObject, ObjectNumberOPC, SortGroup) VALUES (1, 'LogicRoot', -1, 0, 'Логическая структура', NULL, NULL, NULL, NULL, NULL, 2);
INSERT INTO CfgDicObject (ID, Name, ParentID, SubType, PrintName, ImageFile, Description, DicObject, ParentDicObject, ObjectNumberOPC, SortGroup) VALUES (34, 'CommunicationRoot', -1, 0, 'Связь', NULL, NULL, NULL, NULL, NULL, 3);
INSERT INTO CfgDicObject (ID, Name, ParentID, SubType, PrintName, ImageFile, Description, DicObject, ParentDicObject, ObjectNumberOPC, SortGroup) VALUES (600033, 'Group', 8, 0, 'Группа', NULL, NULL, NULL, NULL, NULL, NULL);
INSERT INTO CfgDicObject (ID, Name, ParentID, SubType, PrintName, ImageFile, Description, DicObject, ParentDicObject, ObjectNumberOPC, SortGroup) VALUES (1040032, 'SpodesDevice', 1, 0, 'Счётчик СПОДЭС', NULL, NULL, NULL, NULL, NULL, NULL);
INSERT INTO CfgDicObject (ID, Name, ParentID, SubType, PrintName, ImageFile, Description, DicObject, ParentDicObject, ObjectNumberOPC, SortGroup) VALUES (1041032, 'SpodesDeviceAgent', 13, 0, 'Счётчик СПОДЭС (агент)', NULL, NULL, NULL, NULL, NULL, NULL);
INSERT INTO CfgDicObject (ID, Name, ParentID, SubType, PrintName, ImageFile, Description, DicObject, ParentDicObject, ObjectNumberOPC, SortGroup) VALUES (1050002, 'ConnectDirectTcpIp', 0, 0, 'Прямое TCP/IP', NULL, NULL, NULL, NULL, NULL, NULL);

-- Tags (TagID) and which objects carry them.
INSERT INTO CfgDicTags (ID, Name, Description) VALUES (34, 'Historical', 'Свойство хранит историю значений');
INSERT INTO CfgDicTags (ID, Name, Description) VALUES (71, 'Hidden', 'Не показывать');
INSERT INTO CfgDicTags (ID, Name, Description) VALUES (65, 'ClassElectricMeter', 'Электросчётчик');
INSERT INTO CfgRelTagsObject (IDFunction, IDObject) VALUES (65, 1040032);
INSERT INTO CfgRelTagsObject (IDFunction, IDObject) VALUES (65, 1041032);

-- Property kinds (ID = PropertyType) and base properties (Type = category).
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (32, 'TcpPort');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (40, 'DeviceAddress');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (232, 'Value');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (494, 'StartBaudRate');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (774, 'GUID');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (775, 'ObjectNumber');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (987, 'SerialNumber');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (1749, 'Comment');
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (32, 32, 1);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (40, 40, 1);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (232, 232, 3);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (494, 494, 1);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (774, 774, 2);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (775, 775, 1);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (987, 987, 2);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (1749, 1749, 2);

-- Properties of the objects (IDProperty = CfgDicProperty.ID). RangeValue "[min..max]" bounds a value.
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (1, 600033, 1749, '', NULL, 'Комментарий', 0, 0, NULL, NULL, 1, NULL, NULL);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (2, 1040032, 987, '', NULL, 'Заводской номер', 0, 0, NULL, NULL, 1, NULL, NULL);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (3, 1040032, 40, '16', '[1..65535]', 'Адрес устройства', 0, 0, NULL, NULL, 2, NULL, NULL);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (4, 1040032, 232, '0', NULL, 'Показание', 0, 0, NULL, NULL, 3, NULL, NULL);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (5, 1040032, 775, '1', NULL, 'Номер', 0, 0, NULL, NULL, 4, NULL, NULL);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (6, 1041032, 40, '16', '[1..65535]', 'Адрес устройства', 0, 0, NULL, NULL, 1, NULL, NULL);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (7, 1041032, 494, '0', NULL, 'Скорость обмена', 1, 0, NULL, NULL, 2, NULL, NULL);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (8, 1050002, 32, '4059', '[1..65535]', 'TCP порт', 0, 0, NULL, NULL, 1, NULL, NULL);
INSERT INTO CfgRelTagsProperty (FunctionID, PropertyID) VALUES (34, 4);

-- Relations between definitions (RelType = Relation: 0 Contains, 4 LinkObject; MaxNum bounds the count).
INSERT INTO CfgRelObjects (ID, OwnerID, ParentID, MinNum, MaxNum, RangeNum, RelType, ForOPC, GroupID) VALUES (1, 0, 600033, 0, 1000, NULL, 0, FALSE, 0);
INSERT INTO CfgRelObjects (ID, OwnerID, ParentID, MinNum, MaxNum, RangeNum, RelType, ForOPC, GroupID) VALUES (2, 600033, 600033, 0, 1000, NULL, 0, FALSE, 0);
INSERT INTO CfgRelObjects (ID, OwnerID, ParentID, MinNum, MaxNum, RangeNum, RelType, ForOPC, GroupID) VALUES (3, 600033, 1040032, 0, 1000, NULL, 0, FALSE, 0);
INSERT INTO CfgRelObjects (ID, OwnerID, ParentID, MinNum, MaxNum, RangeNum, RelType, ForOPC, GroupID) VALUES (4, 1, 600033, 0, 1000, NULL, 0, FALSE, 0);
INSERT INTO CfgRelObjects (ID, OwnerID, ParentID, MinNum, MaxNum, RangeNum, RelType, ForOPC, GroupID) VALUES (5, 34, 1050002, 0, 1000, NULL, 0, FALSE, 0);
INSERT INTO CfgRelObjects (ID, OwnerID, ParentID, MinNum, MaxNum, RangeNum, RelType, ForOPC, GroupID) VALUES (6, 1050002, 1041032, 0, 1000, NULL, 0, FALSE, 0);
INSERT INTO CfgRelObjects (ID, OwnerID, ParentID, MinNum, MaxNum, RangeNum, RelType, ForOPC, GroupID) VALUES (7, 1041032, 1040032, 0, 1, NULL, 4, FALSE, 0);

-- ==== Space services (048 rules, copy, search): rows the rules read ====
-- The storage of external devices (tag ExternalDevices): a device added through a channel is made
-- there, and the channel gets the device's agent linked to it.
INSERT INTO CfgDicTags (ID, Name, Description) VALUES (13001, 'ExternalDevices', 'Хранилище внешних устройств');
INSERT INTO CfgDicObject (ID, Name, ParentID, SubType, PrintName, ImageFile, Description, DicObject, ParentDicObject, ObjectNumberOPC, SortGroup) VALUES (1040101, 'PknOutsideDevices', 8, 0, 'Внешние устройства', NULL, NULL, NULL, NULL, NULL, NULL);
INSERT INTO CfgRelTagsObject (IDFunction, IDObject) VALUES (13001, 1040101);
INSERT INTO CfgRelObjects (ID, OwnerID, ParentID, MinNum, MaxNum, RangeNum, RelType, ForOPC, GroupID) VALUES (101, 0, 1040101, 0, 1, NULL, 0, FALSE, 0);
INSERT INTO CfgRelObjects (ID, OwnerID, ParentID, MinNum, MaxNum, RangeNum, RelType, ForOPC, GroupID) VALUES (102, 1040101, 1040032, 1, 1000, NULL, 0, FALSE, 0);
-- The agent's connection address (PropertyType.VALUE, a string) that the communication search reads.
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (2816, 'VALUE');
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (2816, 2816, 2);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (101, 1041032, 2816, '', NULL, 'Адрес связи', 0, 0, NULL, NULL, 3, NULL, NULL);
-- OPC kinds for the old OPC store (048 Opc): the root, a channel with an address and a protected
-- (encrypted) password. DicObject.ParentID is the OPC object type (-1 root, 0 channel), UserID the subtype.
INSERT INTO DicProperty (ID, Name, Description, DataType, DefaultValue, Required, AccessRight, EnumID, UseMax, MaxValue, UseMin, MinValue, Editable, Protect, Invisible) VALUES (1, 'Адрес', 'Адрес канала', 8, '', FALSE, 3, 0, FALSE, 0, FALSE, 0, TRUE, FALSE, 0);
INSERT INTO DicProperty (ID, Name, Description, DataType, DefaultValue, Required, AccessRight, EnumID, UseMax, MaxValue, UseMin, MinValue, Editable, Protect, Invisible) VALUES (2, 'Пароль', 'Пароль канала', 8, '', FALSE, 3, 0, FALSE, 0, FALSE, 0, TRUE, TRUE, 0);
INSERT INTO DicObject (ID, Name, ParentID, UserID, MinNum, MaxNum, PrintName, UseNumber) VALUES (1, 'Адресное пространство', -1, -1, 0, 0, 'Адресное пространство', FALSE);
INSERT INTO DicObject (ID, Name, ParentID, UserID, MinNum, MaxNum, PrintName, UseNumber) VALUES (2, 'Канал', 0, -1, 1, 100, 'Канал', TRUE);
INSERT INTO RelPropertyObject (IDObject, IDProperty) VALUES (2, 1);
INSERT INTO RelPropertyObject (IDObject, IDProperty) VALUES (2, 2);
INSERT INTO RelObjects (OwnerID, ParentID) VALUES (1, 2);

-- ==== Sandbox manager (045, 046): rows it reads ====
-- Tags: OPC (same id as the ForOPC property), objects for every sandbox, properties not followed after their first value.
INSERT INTO CfgDicTags (ID, Name, Description) VALUES (2818, 'ForOPC', 'Объект для OPC (песочницы плагинов)');
INSERT INTO CfgDicTags (ID, Name, Description) VALUES (32300, 'ForRSObserver', 'Объект для всех песочниц');
INSERT INTO CfgDicTags (ID, Name, Description) VALUES (32301, 'NoPluginValueControll', 'Значение не отслеживается плагином');
-- The technological parameters folder kind, and the properties: reserve channel number, OPC mark of a definition, item disabled (-100).
INSERT INTO CfgDicType (ID, Name) VALUES (111, 'Технологические параметры');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (2817, 'AssignNetSettingsChannel');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (2818, 'ForOPC');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (2819, 'OPCItemIsDisabled');
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (2817, 2817, 1);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (2818, 2818, 1);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (2819, 2819, 1);
-- The TCP/IP channel goes to the sandboxes (its link from the communication root is for OPC) as the OPC channel (DicObject 2),
-- its address as the OPC address (DicProperty 1).
UPDATE CfgRelObjects SET ForOPC = TRUE WHERE ID = 5;
INSERT INTO CfgRelTagsObject (IDFunction, IDObject) VALUES (2818, 1050002);
UPDATE CfgDicObject SET DicObject = 2 WHERE ID = 1050002;
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (201, 1050002, 2818, '1', NULL, 'Для OPC', 0, 0, NULL, NULL, 9, NULL, NULL);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (202, 1050002, 2816, '', NULL, 'Адрес', 0, 0, NULL, NULL, 2, 1, NULL);
-- A command the TCP/IP channel runs through its sandbox (047's ExecutorService); its kind (16) and its result (700001) are in 023's commands-dictionary.sql.
INSERT INTO CfgDicObject (ID, Name, ParentID, SubType, PrintName, ImageFile, Description, DicObject, ParentDicObject, ObjectNumberOPC, SortGroup) VALUES (700010, 'QueryCurrentData', 16, 0, 'Текущие данные', NULL, NULL, NULL, NULL, NULL, NULL);
INSERT INTO CfgRelObjects (ID, OwnerID, ParentID, MinNum, MaxNum, RangeNum, RelType, ForOPC, GroupID) VALUES (700201, 1050002, 700010, 0, 1, NULL, 0, FALSE, 0);
-- ==== The dictionary's own version (object -2, property DictionaryVersion): the configurator refuses a server dictionary older than its own ====
INSERT INTO CfgDicObject (ID, Name, ParentID, SubType, PrintName, ImageFile, Description, DicObject, ParentDicObject, ObjectNumberOPC, SortGroup) VALUES (-2, 'Dictionary', -3, 0, 'Справочник', NULL, NULL, NULL, NULL, NULL, NULL);
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (2820, 'DictionaryVersion');
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (2820, 2820, 1);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (203, -2, 2820, '1', NULL, 'Версия справочника', 0, 0, NULL, NULL, 1, NULL, NULL);
