/*
 * SQL texts that read whole configuration dictionary tables, with no filter, each paired with
 * constant ordinals for reading columns from a result row by position. A caller runs a query and
 * then reads each column through the index constants declared right after it. The constants only
 * match because they follow the SELECT order, and the compiler cannot check that, so inserting,
 * removing or reordering a column means renumbering every index after it.
 */
namespace Valnevia.Space.Dictionary
{
	internal static class Queries
	{

		/// <summary>
		/// Ordinals start at zero in SELECT order; for example [FullName] is the third column, so
		/// UnitsFullNameIndex is 2.
		/// </summary>
		public const string GetUnitsQuery = "SELECT [ID], [Name], [FullName] FROM [CfgMeasureUnits]";
		public const int UnitsIdIndex = 0;
		public const int UnitsNameIndex = 1;
		public const int UnitsFullNameIndex = 2;


		public const string GetPropertyCategoriesQuery = "SELECT [ID], [Name], [ValueType] FROM [CfgDicPropCategory]";
		public const int PropertyCategoryIdIndex = 0;
		public const int PropertyCategoryNameIndex = 1;
		public const int PropertyCategoryValueTypeIndex = 2;


		public const string GetObjectTypesQuery = "SELECT [ID], [Name] FROM [CfgDicType]";
		public const int ObjectTypeIdIndex = 0;
		public const int ObjectTypeNameIndex = 1;


		/// <summary>
		/// [MaskOutput] sits at ordinal 2 and [DigitsCountOPC] at 3, read through the mask and
		/// digits count indexes.
		/// </summary>
		public const string GetObjectSubtypesQuery = "SELECT [ID], [Name], [MaskOutput], [DigitsCountOPC] FROM [CfgDicObjectSubType]";
		public const int ObjectSubtypeIdIndex = 0;
		public const int ObjectSubtypeNameIndex = 1;
		public const int ObjectSubtypeMaskIndex = 2;
		public const int ObjectSubtypeDigitsCountIndex = 3;


		/// <summary>
		/// Ordinal 2 is [ParentID], which ObjectDefinitionTypeIndex reads, while [DicObject] at 7
		/// and [ParentDicObject] at 8 are read through the Opc type and Opc parent type indexes.
		/// </summary>
		public const string GetObjectsDefinitionsQuery =
			"SELECT [ID], [Name], [ParentID], [SubType], [PrintName], [ImageFile], [Description], [DicObject], [ParentDicObject], [ObjectNumberOPC], [SortGroup] FROM [CfgDicObject]";
		public const int ObjectDefinitionIdIndex = 0;
		public const int ObjectDefinitionNameIndex = 1;
		public const int ObjectDefinitionTypeIndex = 2;
		public const int ObjectDefinitionSubtypeIndex = 3;
		public const int ObjectDefinitionPrintNameIndex = 4;
		public const int ObjectDefinitionImageFileIndex = 5;
		public const int ObjectDefinitionDescriptionIndex = 6;
		public const int ObjectDefinitionOpcTypeIndex = 7;
		public const int ObjectDefinitionOpcParentTypeIndex = 8;
		public const int ObjectDefinitionOpcObjectNumberIndex = 9;
		public const int ObjectDefinitionSortGroupIndex = 10;
		public const int ObjectDefinitionMeaningIndex = 11;


		public const string GetTagsQuery = "SELECT [ID], [Name], [Description] FROM [CfgDicTags]";
		public const int TagIdIndex = 0;
		public const int TagNameIndex = 1;
		public const int TagDescriptionIndex = 2;


		/// <summary>
		/// [IDFunction] comes first, so the tag side of the relation is read at ordinal 0 and the
		/// object id at 1.
		/// </summary>
		public const string GetRelTagsObjectQuery = "SELECT [IDFunction], [IDObject] FROM [CfgRelTagsObject]";
		public const int RelTagObjectTagIndex = 0;
		public const int RelTagObjectObjectIdIndex = 1;


		public const string GetPropertyTypesQuery = "SELECT [ID], [Name] FROM [CfgDicTypeProperty]";
		public const int PropertyTypeIdIndex = 0;
		public const int PropertyTypeNameIndex = 1;


		/// <summary>
		/// The [Type] column at ordinal 2 is read as the value category id.
		/// </summary>
		public const string GetDicPropertiesQuery = "SELECT [ID], [TypePropertyID], [Type] FROM [CfgDicProperty]";
		public const int DicPropertyIdIndex = 0;
		public const int DicPropertyTypeIdIndex = 1;
		public const int DicPropertyValueCategoryIdIndex = 2;


		/// <summary>
		/// Thirteen columns, ordinals 0 to 12; [DicProperty] at 11 is read through the Opc property
		/// id index and [ProtocolSpecific] at 12 through the protocol specification index.
		/// </summary>
		public const string GetPropertyObjectRelationsQuery =
			"SELECT [ID], [IDObject], [IDProperty], [DefaultValue], [RangeValue], [Description], [EnumID], [AccessRight], [MeasureUnits], [ConstraintValue], [SortGroup], [DicProperty], [ProtocolSpecific] FROM [CfgRelPropertyObject]";
		public const int PropertyObjectRelationIdIndex = 0;
		public const int PropertyObjectRelationObjectIdIndex = 1;
		public const int PropertyObjectRelationPropertyIdIndex = 2;
		public const int PropertyObjectRelationDefaultValueIndex = 3;
		public const int PropertyObjectRelationRangeIndex = 4;
		public const int PropertyObjectRelationDescriptionIndex = 5;
		public const int PropertyObjectRelationEnumIdIndex = 6;
		public const int PropertyObjectRelationAccessRightIndex = 7;
		public const int PropertyObjectRelationMeasureUnitIdIndex = 8;
		public const int PropertyObjectRelationConstraintsIndex = 9;
		public const int PropertyObjectRelationSortGroupIndex = 10;
		public const int PropertyObjectRelationOpcPropertyIdIndex = 11;
		public const int PropertyObjectRelationProtocolSpecificationIndex = 12;


		/// <summary>
		/// [OwnerID] at ordinal 1 is read as the "from" end and [ParentID] at 2 as the "to" end of
		/// an object relation; [MinNum] and [MaxNum] feed the min and max count indexes.
		/// </summary>
		public const string GetRelObjectsQuery =
			"SELECT [ID], [OwnerID], [ParentID], [MinNum], [MaxNum], [RangeNum], [RelType], [ForOPC], [GroupID] FROM [CfgRelObjects]";
		public const int RelObjectIdIndex = 0;
		public const int RelObjectFromIdIndex = 1;
		public const int RelObjectToIdIndex = 2;
		public const int RelObjectMinCountIndex = 3;
		public const int RelObjectMaxCountIndex = 4;
		public const int RelObjectRangeIndex = 5;
		public const int RelObjectTypeIndex = 6;
		public const int RelObjectForOpcIndex = 7;
		public const int RelObjectGroupIdIndex = 8;

		/// <summary>
		/// Same layout as the tag-object relation: the tag id from [FunctionID] at ordinal 0, the
		/// property id at 1.
		/// </summary>
		public const string GetRelTagsPropertyQuery = "SELECT [FunctionID], [PropertyID] FROM [CfgRelTagsProperty]";
		public const int RelTagPropertyTagIdIndex = 0;
		public const int RelTagPropertyPropertyIdIndex = 1;
	}
}
