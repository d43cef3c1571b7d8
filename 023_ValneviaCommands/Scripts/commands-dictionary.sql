-- Command definitions of the address space dictionary, run after the dictionary script
-- (050 Scripts/dictionary.sql). The object id of a command is its CommandType value, the property
-- id of an argument its CommandArgumentType value; ObjectType 16 is Command, 17 CommandResult.
INSERT INTO CfgDicType (ID, Name) VALUES (16, 'Команда');
INSERT INTO CfgDicType (ID, Name) VALUES (17, 'Результат команды');

INSERT INTO CfgDicObject (ID, Name, ParentID, SubType, PrintName, ImageFile, Description, DicObject, ParentDicObject, ObjectNumberOPC, SortGroup) VALUES (700001, 'CommandResult', 17, 0, 'Результат команды', NULL, NULL, NULL, NULL, NULL, NULL);
INSERT INTO CfgDicObject (ID, Name, ParentID, SubType, PrintName, ImageFile, Description, DicObject, ParentDicObject, ObjectNumberOPC, SortGroup) VALUES (700015, 'QueryByInterval', 16, 0, 'Опрос за интервал', NULL, NULL, NULL, NULL, NULL, NULL);

INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (300, 'End');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (356, 'Begin');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (1410, 'AverInterval');
INSERT INTO CfgDicTypeProperty (ID, Name) VALUES (1495, 'Phase');
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (300, 300, 4);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (356, 356, 4);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (1410, 1410, 1);
INSERT INTO CfgDicProperty (ID, TypePropertyID, Type) VALUES (1495, 1495, 1);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (700101, 700015, 356, '', NULL, 'Начало', 0, 0, NULL, NULL, 1, NULL, NULL);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (700102, 700015, 300, '', NULL, 'Конец', 0, 0, NULL, NULL, 2, NULL, NULL);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (700103, 700015, 1410, '0', NULL, 'Интервал', 0, 0, NULL, NULL, 3, NULL, NULL);
INSERT INTO CfgRelPropertyObject (ID, IDObject, IDProperty, DefaultValue, RangeValue, Description, EnumID, AccessRight, MeasureUnits, ConstraintValue, SortGroup, DicProperty, ProtocolSpecific) VALUES (700104, 700015, 1495, '0', NULL, 'Фаза', 0, 0, NULL, NULL, 4, NULL, NULL);

-- The device agents that execute the command (its result is the default 700001).
INSERT INTO CfgRelObjects (ID, OwnerID, ParentID, MinNum, MaxNum, RangeNum, RelType, ForOPC, GroupID) VALUES (700102, 1041032, 700015, 0, 1, NULL, 0, FALSE, 0);
