-- Dictionary rows of the Swift configurator (016): its channels, their properties and the standard
-- space child. Runs after dictionary.sql on the same database; ids from 16001 keep clear of its rows.

-- Property kinds the channels read (ID = PropertyType) and their base properties (Type = category: 1 int, 2 string, 5 bool).
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (44, 'Activity');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (384, 'HaveConnection');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (668, 'AnswerTimeOut');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (284, 'CommandRepeatCount');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (431, 'Debug');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (438, 'DebugChannel');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (278, 'EventCode');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (95, 'TimeSwitching');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (20, 'IPAddress');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (591, 'Mode');
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (44, 44, 5);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (384, 384, 5);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (668, 668, 1);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (284, 284, 1);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (431, 431, 5);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (438, 438, 5);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (278, 278, 1);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (95, 95, 1);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (20, 20, 2);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (591, 591, 1);

-- The standard space of a channel (ObjectConsts.StandardSpace), made with the channel.
INSERT INTO CfgDicObject (ID, Name, ParentID, SubType, PrintName, ImageFile, Description, DicObject, ParentDicObject, ObjectNumberOPC, SortGroup) VALUES (1049003, 'StandardSpace', 8, 0, 'Стандартное пространство', NULL, NULL, NULL, NULL, NULL, NULL);
INSERT INTO CfgRelObjects (ID, OwnerID, ParentID, MinNum, MaxNum, RangeNum, RelType, ForOPC, GroupID) VALUES (16001, 1050002, 1049003, 1, 1, NULL, 0, FALSE, 0);

-- Channel properties (TCP/IP channel; its port is in dictionary.sql).
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (16001, 1050002, 44, '1', NULL, 'Активность', 0, 0, NULL, NULL, 10, NULL, NULL);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (16002, 1050002, 384, '0', NULL, 'Есть связь', 0, 0, NULL, NULL, 11, NULL, NULL);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (16003, 1050002, 668, '5000', NULL, 'Таймаут ответа, мс', 0, 0, NULL, NULL, 12, NULL, NULL);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (16004, 1050002, 284, '3', NULL, 'Число повторов', 0, 0, NULL, NULL, 13, NULL, NULL);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (16005, 1050002, 431, '0', NULL, 'Отладка', 0, 0, NULL, NULL, 14, NULL, NULL);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (16006, 1050002, 438, '0', NULL, 'Отладка нижнего уровня', 0, 0, NULL, NULL, 15, NULL, NULL);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (16007, 1050002, 278, '0', NULL, 'Код события', 0, 0, NULL, NULL, 16, NULL, NULL);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (16008, 1050002, 20, '127.0.0.1', NULL, 'IP-адрес', 0, 0, NULL, NULL, 17, NULL, NULL);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (16009, 1050002, 591, '0', NULL, 'Режим', 0, 0, NULL, NULL, 18, NULL, NULL);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (16010, 1049003, 95, '1000', NULL, 'Таймаут переключения устройств, мс', 0, 0, NULL, NULL, 1, NULL, NULL);

-- Roots the configurator keeps its tariff calendars, display configs and year relay schedules in.
INSERT INTO CfgDicObject (ID, Name, ParentID, SubType, PrintName, ImageFile, Description, DicObject, ParentDicObject, ObjectNumberOPC, SortGroup) VALUES (4, 'TariffCalendarsRoot', -1, 0, 'Тарифные календари', NULL, NULL, NULL, NULL, NULL, 4);
INSERT INTO CfgDicObject (ID, Name, ParentID, SubType, PrintName, ImageFile, Description, DicObject, ParentDicObject, ObjectNumberOPC, SortGroup) VALUES (5, 'ConfigsDisplayRoot', -1, 0, 'Конфигурации индикации', NULL, NULL, NULL, NULL, NULL, 5);
INSERT INTO CfgDicObject (ID, Name, ParentID, SubType, PrintName, ImageFile, Description, DicObject, ParentDicObject, ObjectNumberOPC, SortGroup) VALUES (15, 'YearRelayScheduleRoot', -1, 0, 'Годовые расписания реле', NULL, NULL, NULL, NULL, NULL, 6);

-- Tariff calendars: objects under their root keeping the calendar, serialized, in a binary Value.
INSERT INTO CfgDicPropCategory (ID, Name, ValueType) VALUES (16001, 'Двоичное', 8209);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (16232, 232, 16001);
INSERT INTO CfgDicType (ID, Name) VALUES (23, 'Конфигурация');
INSERT INTO CfgDicObject (ID, Name, ParentID, SubType, PrintName, ImageFile, Description, DicObject, ParentDicObject, ObjectNumberOPC, SortGroup) VALUES (1060000, 'TariffCalendar', 23, 0, 'Тарифный календарь', NULL, NULL, NULL, NULL, NULL, NULL);
INSERT INTO CfgRelObjects (ID, OwnerID, ParentID, MinNum, MaxNum, RangeNum, RelType, ForOPC, GroupID) VALUES (16002, 4, 1060000, 0, 1000, NULL, 0, FALSE, 0);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (16101, 1060000, 16232, NULL, NULL, 'Календарь', 0, 0, NULL, NULL, 1, NULL, NULL);
