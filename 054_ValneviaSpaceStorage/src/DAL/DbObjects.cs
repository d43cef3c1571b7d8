/*
 * Holds the data-layer row types and builds SQL text from filter objects. DbObjects nests one
 * class per table; the MyTable and MyColumn attributes give table and column names and mark key
 * and identity columns. The remaining nested classes carry no attributes. DalMeteringHolesFilters
 * turns channels, object ids and a time window into a query that finds gaps in METERINGS.
 * DalMeteringsFilters carries nullable time bounds that SqlExtentions formats as SQL literals.
 * TblMeteringsKeyComparer compares METERINGS rows by their key columns only.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Valnevia.Space.Storage.DAL
{
	/// <summary>
	/// Builds the query that finds gaps in the METERINGS time series. ObjectIds and the time window
	/// narrow which rows are examined. Channels must not be null, because ToSql enumerates it.
	/// </summary>
	public class DalMeteringHolesFilters
	{
		public ChannelInfoBase[] Channels;
		public int[] ObjectIds;
		/// <summary>
		/// Begin and End default to DateTime.MinValue, which ToSql reads as "not set".
		/// </summary>
		public DateTime Begin;
		public DateTime End;

		/// <summary>
		/// For each filtered row, the correlated subquery searches the whole METERINGS table, not
		/// only the filtered rows. It finds the latest TIME_END of the same object, type, aggregate
		/// and average that is no later than this row's TIME_BEGIN; that value is HoleBegin, and
		/// the row's TIME_BEGIN is HoleEnd. For example, an earlier row ending at 10:00 and a row
		/// beginning at 10:05 give a hole from 10:00 to 10:05. If the earlier row ends at 10:05 the
		/// two values are equal and the row is dropped. A row with no earlier row gets a NULL
		/// HoleBegin, which also fails the final comparison.
		/// </summary>
		const string SqlQueryTemplate =
@"
SELECT *
FROM 
  (SELECT 
          IDOBJECT as ObjectId,
          IDTYPE_OBJECT as TypeId,
          IDOBJECT_AGGREGATE as ValueInterpretation,
          IDOBJECT_AVERAGE as IntervalType, 
          (SELECT TOP 1 TIME_END
             FROM METERINGS I2
             WHERE I2.IDOBJECT = I.IDOBJECT AND
                   I2.IDTYPE_OBJECT = I.IDTYPE_OBJECT AND
                   I2.IDOBJECT_AGGREGATE = I.IDOBJECT_AGGREGATE AND
                   I2.IDOBJECT_AVERAGE = I.IDOBJECT_AVERAGE AND
                   TIME_END <= I.TIME_BEGIN ORDER BY TIME_END DESC) AS HoleBegin,
          TIME_BEGIN AS HoleEnd
   FROM
     (SELECT *
      FROM METERINGS
      WHERE {0}) I) A
WHERE HoleBegin < HoleEnd
ORDER BY ObjectId,
         TypeId,
         ValueInterpretation,
         IntervalType,
         HoleEnd";

		/// <summary>
		/// Assembles the WHERE clause in a StringBuilder and places it in the {0} slot of the
		/// template. Every value is written inline into the SQL text, not passed as a parameter.
		/// </summary>
		public string ToSql()
		{
			var sb = new StringBuilder();
			// For a null ObjectIds the lifted comparison is false, so both null and empty arrays
			// skip the object filter. Ids {3, 7} give IDOBJECT IN (3, 7) AND, and the trailing AND
			// joins the channel group that always follows.
			if(ObjectIds?.Length > 0)
			{
				sb.AppendFormat("IDOBJECT IN ({0})", string.Join(", ", ObjectIds));
				sb.Append(" AND ");
			}
            // Each channel becomes one parenthesised triple, and the triples are OR-ed, so a row
            // matches if it belongs to any channel. Type maps to IDTYPE_OBJECT, IntervalType to
            // IDOBJECT_AVERAGE and ValueInterpretation to IDOBJECT_AGGREGATE, the same pairing the
            // template's aliases use.
            string channels = string.Join(" or ", Channels.Select(ch => string.Format("(IDTYPE_OBJECT = {0} AND IDOBJECT_AVERAGE = {1} AND IDOBJECT_AGGREGATE = {2})", ch.Type, ch.IntervalType, ch.ValueInterpretation)));
            // The outer parentheses stop the OR list from binding with the AND conditions on
            // either side of it.
            sb.AppendFormat("({0})", channels);
			// The time window is added only when Begin is set and End is a real value. An unset
			// End, or an End of DateTime.MaxValue for an open range, leaves time unrestricted.
			// Both bounds are strict, and only TIME_END is tested.
			if(Begin != DateTime.MinValue && End != DateTime.MinValue && End != DateTime.MaxValue)
			{
				sb.AppendFormat(" AND TIME_END > '{0}' AND TIME_END < '{1}'", Begin.SqlTime(), End.SqlTime());
			}

			// The template's only brace is the {0} placeholder, so string.Format can fill it; any
			// literal brace added to the template would need doubling.
			return string.Format(SqlQueryTemplate, sb.ToString());
		}
	}

	/// <summary>
	/// Filter for reading meterings. A null field means no restriction, and the two getters below
	/// turn missing bounds into the widest possible range.
	/// </summary>
	public struct DalMeteringsFilters
	{
		public IEnumerable<ChannelInfo> Channels;
		public int? QualityMask;
		public DateTime? TimeBegin;
		public DateTime? TimeEnd;

		/// <summary>
		/// A null TimeBegin becomes DateTime.MinValue, which SqlTime renders as 00010101
		/// 00:00:00.000, so a lower bound can still be written into SQL.
		/// </summary>
		public string GetTimeBeginAsSqlTime() { return (TimeBegin == null ? DateTime.MinValue : TimeBegin.Value).SqlTime(); }
		/// <summary>
		/// A null TimeEnd becomes DateTime.MaxValue, rendered as 99991231 23:59:59.999, so the
		/// range stays open at the top.
		/// </summary>
		public string GetTimeEndAsSqlTime() { return (TimeEnd == null ? DateTime.MaxValue : TimeEnd.Value).SqlTime(); }
	}

	// Обновление блобов
	public class PropertyBlobUpdate
	{
		/// <summary>
		/// ObjectId and PropertyType are fixed at construction and identify the target property.
		/// Value, timestamp, quality and the history flag can still be changed after creation.
		/// </summary>
		public readonly int ObjectId;
		public readonly int PropertyType;
		public byte[] PropertyValue;
		public DateTime Timestamp;
		public int Quality;
		public bool ToHistory;

        public PropertyBlobUpdate(int objectId, int propertyType, byte[] propertyValue, DateTime timestamp, int quality, bool toHistory)
        {
            ObjectId = objectId;
            PropertyType = propertyType;
            PropertyValue = propertyValue;
            Timestamp = timestamp;
            Quality = quality;
            ToHistory = toHistory;
        }
	}

	/// <summary>
	/// Formats DateTime values as the text used inside the SQL literals built in this file.
	/// </summary>
	public static class SqlExtentions
	{
		/// <summary>
		/// Returns null for a missing time, so callers must handle a null string; otherwise it
		/// defers to the non-nullable overload.
		/// </summary>
		public static string SqlTime(this DateTime? time)
		{
			return time != null ? ((DateTime)time).SqlTime() : null;
		}

		public static string SqlTime(this DateTime time)
		{
			// Writes the date with no separators, then a space, then the time to milliseconds; a
			// time of 10:05:30.250 keeps the .250, and anything finer than a millisecond is
			// dropped.
			return time.ToString("yyyyMMdd HH:mm:ss.fff");
		}
	}


	/// <summary>
	/// Treats two METERINGS rows as equal when their five key columns match; these are the columns
	/// marked IsPKey on TblMeterings. TimeBegin, value, quality, source and insert time are
	/// ignored, so a set built with this comparer keeps only one row per key.
	/// </summary>
	class TblMeteringsKeyComparer : IEqualityComparer<DbObjects.TblMeterings>
	{
		public bool Equals(DbObjects.TblMeterings x, DbObjects.TblMeterings y)
		{
			return x.Idobject == y.Idobject && x.IdtypeObject == y.IdtypeObject && x.TimeEnd == y.TimeEnd && x.IdobjectAggregate == y.IdobjectAggregate && x.IdobjectAverage == y.IdobjectAverage;
		}

		public int GetHashCode(DbObjects.TblMeterings obj)
		{
			// XORs the hashes of exactly the fields that Equals compares, so equal rows always
			// hash alike. The two int fields serve directly as their own hashes.
			return obj.Idobject.GetHashCode() ^ obj.IdtypeObject.GetHashCode() ^ obj.IdobjectAggregate ^ obj.IdobjectAverage ^ obj.TimeEnd.GetHashCode();
		}
	}

	public static class DbObjects
	{
		#region Инфо о типах (дескрипторы таблиц)
		/**
		 * ИЗМЕРЕНИЯ .......................................................
		 * int         IDOBJECT                         NOT NULL,          
		 * int         IDTYPE_OBJECT                    NOT NULL,          
		 * DATETIME    TIME_BEGIN                       NOT NULL,          
		 * DATETIME    TIME_END                         NOT NULL,          
		 * int         IDOBJECT_AGGREGATE               NOT NULL,          
		 * int         IDOBJECT_AVERAGE                 NOT NULL,          
		 * int         QUALITY                          NOT NULL,          
		 * int         QUALITY_SOURCE                   NOT NULL,          
		 * int         SOURCE                           NOT NULL,          
		 * FLOAT8      VALUE_METERING                   NOT NULL,          
		 * DATETIME    TIME_INSERT       
		 */
		[MyTable(TableName = "METERINGS", IdentColumn = "")]
		public class TblMeterings
		{
			public TblMeterings()
			{
			}

			public TblMeterings(int idobject, int idtypeObject, DateTime timeBegin, DateTime timeEnd, int idobjectAggregate, int idobjectAverage, int quality, int quality_Source, int source, Double valueMetering, DateTime timeInsert)
			{
				Idobject = idobject;
				IdtypeObject = idtypeObject;
				TimeBegin = timeBegin;
				TimeEnd = timeEnd;
				IdobjectAggregate = idobjectAggregate;
				IdobjectAverage = idobjectAverage;
				Quality = quality;
				Quality_Source = quality_Source;
				Source = source;
				ValueMetering = valueMetering;
				TimeInsert = timeInsert;
			}

			/// <summary>
			/// The key is IDOBJECT, IDTYPE_OBJECT, TIME_END, IDOBJECT_AGGREGATE and
			/// IDOBJECT_AVERAGE. TIME_BEGIN is not part of it, and IdentColumn is empty because no
			/// column is marked as generated.
			/// </summary>
			[MyColumn(Name = "IDOBJECT", IsPKey = true)]
			public int Idobject { get; set; }

			[MyColumn(Name = "IDTYPE_OBJECT", IsPKey = true)]
			public int IdtypeObject { get; set; }

			[MyColumn(Name = "TIME_BEGIN")]
			public DateTime TimeBegin { get; set; }

			[MyColumn(Name = "TIME_END", IsPKey = true)]
			public DateTime TimeEnd { get; set; }

			[MyColumn(Name = "IDOBJECT_AGGREGATE", IsPKey = true)]
			public int IdobjectAggregate { get; set; }

			[MyColumn(Name = "IDOBJECT_AVERAGE", IsPKey = true)]
			public int IdobjectAverage { get; set; }

			[MyColumn(Name = "QUALITY")]
			public int Quality { get; set; }

			[MyColumn(Name = "QUALITY_SOURCE")]
			public int Quality_Source { get; set; }

			[MyColumn(Name = "SOURCE")]
			public int Source { get; set; }

			[MyColumn(Name = "VALUE_METERING")]
			public Double ValueMetering { get; set; }

			[MyColumn(Name = "TIME_INSERT")]
			public DateTime TimeInsert { get; set; }
		}

		/// <summary>
		/// Pairs an object id with its type id, with no MyTable or MyColumn attributes.
		/// </summary>
		public class TblObjectMeasureType
		{
			public TblObjectMeasureType() { }

			public TblObjectMeasureType(int objectId, int typeId)
			{
				ObjectId = objectId;
				TypeId = typeId;
			}

			public int ObjectId { get; set; }
			public int TypeId { get; set; }
		}

		/// <summary>
		/// Holds one gap from the hole query. Its property names equal the column aliases ObjectId,
		/// TypeId, ValueInterpretation, IntervalType, HoleBegin and HoleEnd selected in
		/// DalMeteringHolesFilters, so keep both in step when renaming.
		/// </summary>
		public class TblMeteringHole
		{
			public TblMeteringHole() { }

			public TblMeteringHole(int objectId, int typeId, int valueInterpretation, int intervalType, DateTime holeBegin, DateTime holeEnd)
			{
				ObjectId = objectId;
				TypeId = typeId;
				ValueInterpretation = valueInterpretation;
				IntervalType = intervalType;
				HoleBegin = holeBegin;
				HoleEnd = holeEnd;
			}

			public int ObjectId { get; set; }
			public int TypeId { get; set; }
			public int ValueInterpretation { get; set; }
			public int IntervalType { get; set; }
			public DateTime HoleBegin { get; set; }
			public DateTime HoleEnd { get; set; }
		}

		public class TblRowsCount
		{
			/// <summary>
			/// Reads a single count through the RowsCount column alias; the long type allows counts
			/// beyond the int range.
			/// </summary>
			[MyColumn(Name = "RowsCount")]
			public long RowsCount { get; set; }
		}

		/**
		 * ЛИБ_ТИПЫ_ОБЪЕКТОВ ...............................................
		 * int         IDTYPE_OBJECT                    NOT NULL,          
		 * int         IDTYPE_OBJECT_PARENT                  ,          
		 * NVARCHAR    TYPE_OBJECT_NAME                 NOT NULL,          
		 * NVARCHAR    DESCRIPTION                           ,          
		 * IMAGE       ICON                                  
		 */

		[MyTable(TableName = "LIB_TYPE_OBJECTS", IdentColumn = "IDTYPE_OBJECT")]
		public class TblLibTypeObjects
		{
			/// <summary>
			/// IdentColumn on the table attribute names this column as the table's generated key.
			/// </summary>
			[MyColumn(Name = "IDTYPE_OBJECT")]
			public int IdtypeObject { get; set; }

			[MyColumn(Name = "IDTYPE_OBJECT_PARENT")]
			public int IdtypeObjectParent { get; set; }

			[MyColumn(Name = "TYPE_OBJECT_NAME")]
			public string TypeObjectName { get; set; }

			[MyColumn(Name = "DESCRIPTION")]
			public string Description { get; set; }

			[MyColumn(Name = "ICON")]
			public byte[] Icon { get; set; }

			[MyColumn(Name = "ISDELETE_DIRECTLY")]
			public bool IsdeleteDirectly { get; set; }
		}

		/**
		 * ОБЪЕКТЫ ..................................................................
		 * int                  IDOBJECT                         NOT NULL     IDENTITY 
		 * int                  IDTYPE_OBJECT                    NOT NULL,        
		 * NVARCHAR             OBJECT_NAME                                      
		 * DATETIME             TIME_DELETE                           ,        
		 * BIT                  ISDELETE                           ,                 
		 * uniqueidentifier     IDGLOBAL                         NOT NULL         
		 */

		[MyTable(TableName = "OBJECTS", IdentColumn = "IDOBJECT")]
		public class TblObjects
		{
			public TblObjects() { }

			/// <summary>
			/// Leaves IdObjects at zero; that column is marked IsIdentity and listed as IDENTITY,
			/// so the database supplies the id.
			/// </summary>
			public TblObjects(int idTypeObject, string objectName, Guid idGlobal)
			{
				IdTypeObject = idTypeObject;
				ObjectName = objectName;
				IdGlobal = idGlobal;
			}

			[MyColumn(Name = "IDOBJECT", IsIdentity = true, IsPKey = true)]
			public int IdObjects { get; set; }

			[MyColumn(Name = "IDTYPE_OBJECT")]
			public int IdTypeObject { get; set; }

			[MyColumn(Name = "OBJECT_NAME")]
			public string ObjectName { get; set; }

			[MyColumn(Name = "TIME_DELETE")]
			public DateTime? TimeDelete { get; set; }

			[MyColumn(Name = "ISDELETE")]
			public bool? IsDelete { get; set; }

			[MyColumn(Name = "IDGLOBAL")]
			public Guid IdGlobal { get; set; }
		}

		/// <summary>
		/// The property names are spelled exactly as the columns IDOBJECT and IDGLOBAL, with no
		/// MyColumn attributes.
		/// </summary>
		public class TblObjectAddResult
		{
			public int IDOBJECT { get; set; }
			public Guid IDGLOBAL { get; set; }
		}

		/**
		 * СВЯЗИ ................................................................
		 * int     IDLINK_OBJECTS               NOT NULL     IDENTITY      
		 * int     IDOBJECT_FROM                NOT NULL                   
		 * int     IDOBJECT_TO                  NOT NULL                   
		 * int     IDTYPE_OBJECT_LINK                 
		 */

		[MyTable(TableName = "LINK_OBJECTS", IdentColumn = "IDLINK_OBJECTS")]
		public class TblLinkObjects
		{
			public TblLinkObjects() { }

			/// <summary>
			/// IdtypeObjectLink may be null, matching the nullable IDTYPE_OBJECT_LINK column;
			/// IdlinkObjects stays zero until it is set.
			/// </summary>
			public TblLinkObjects(int idobjectFrom, int idobjectTo, int? idtypeObjectLink)
			{
				IdobjectFrom = idobjectFrom;
				IdobjectTo = idobjectTo;
				IdtypeObjectLink = idtypeObjectLink;
			}

			[MyColumn(Name = "IDLINK_OBJECTS")]
			public int IdlinkObjects { get; set; }

			[MyColumn(Name = "IDOBJECT_FROM")]
			public int IdobjectFrom { get; set; }

			[MyColumn(Name = "IDOBJECT_TO")]
			public int IdobjectTo { get; set; }

			[MyColumn(Name = "IDTYPE_OBJECT_LINK")]
			public int? IdtypeObjectLink { get; set; }
		}

		/// <summary>
		/// The property names are spelled as the link table's columns, with no attributes, and
		/// carry the link id with both endpoint ids.
		/// </summary>
		public class TblLinkAddResult
		{
			public int IDLINK_OBJECTS { get; set; }
			public int IDOBJECT_FROM { get; set; }
			public int IDOBJECT_TO { get; set; }
		}

		/**
         * ЛИБ_ОБЪЕКТ_ОБЪЕКТ ........................................................
         * int     IDTYPE_OBJECT_FROM           NOT NULL,      
         * int     IDTYPE_OBJECT_TO             NOT NULL,      
         * int     MAX_COUNT                       ,      
         * BIT     IS_TYPE_OBJECT_REQUIRED         ,      
         * int     COUNT_TYPE_OBJECT_REQUIRED      ,      
         * int     IDTYPE_OBJECT_LINK              
         */

		[MyTable(TableName = "LIB_LINK_OBJECT_OBJECT", IdentColumn = "")]
		public class TblLibLinkObjectObject
		{
			[MyColumn(Name = "IDTYPE_OBJECT_FROM")]
			public int IdTypeObjectFrom { get; set; }

			[MyColumn(Name = "IDTYPE_OBJECT_TO")]
			public int IdTypeObjectTo { get; set; }

			[MyColumn(Name = "MAX_COUNT")]
			public int? MaxCount { get; set; }

			[MyColumn(Name = "IS_TYPE_OBJECT_REQUIRED")]
			public bool? IsTypeObjectRequired { get; set; }

			[MyColumn(Name = "COUNT_TYPE_OBJECT_REQUIRED")]
			public int? CountTypeObjectRequired { get; set; }

			[MyColumn(Name = "IDTYPE_OBJECT_LINK")]
			public int? IdTypeObjectLink { get; set; }
		}

		/**
         * ВРЕМЯ СВЯЗИ 
         * int      IDLINK_OBJECTS               NOT NULL,         
         * double   COEF                         NOT NULL,         
         * datetime TIME_INSTALL                 NOT NULL,         
         * datetime TIME_UNINSTALL               
         */

		[MyTable(TableName = "LINK_OBJECTS_TIME", IdentColumn = "IDLINK_OBJECTS")]
		public class TblLinkObjectsTime
		{
			/// <summary>
			/// One shared instance with coefficient 1, install time DateTime.MinValue, no uninstall
			/// time and link id 0. Its properties are settable, so changing one changes it for
			/// every user of Default.
			/// </summary>
			public static readonly TblLinkObjectsTime Default = 
				new TblLinkObjectsTime
				{
					Coef = 1,
					TimeInstall = DateTime.MinValue,
				};

			public TblLinkObjectsTime() { }

			/// <summary>
			/// TimeUninstall defaults to null, which gives a validity period with no end.
			/// </summary>
			public TblLinkObjectsTime(int idLinkObjects, double coef, DateTime timeInstall, DateTime? timeUninstall = null)
			{
				IdLinkObjects = idLinkObjects;
				Coef = coef;
				TimeInstall = timeInstall;
				TimeUninstall = timeUninstall;
			}

			[MyColumn(Name = "IDLINK_OBJECTS")]
			public int IdLinkObjects { get; set; }

			[MyColumn(Name = "COEF")]
			public double Coef { get; set; }

			[MyColumn(Name = "TIME_INSTALL")]
			public DateTime TimeInstall { get; set; }

			[MyColumn(Name = "TIME_UNINSTALL")]
			public DateTime? TimeUninstall { get; set; }
		}

		/**
		 * СВОЙСТВА ...................................
		 * INTEGER     IDPROPERTY          NOT NULL  IDENTITY      
		 * INTEGER     IDTYPE_PROPERTY     NOT NULL,      
		 * INTEGER     IDOBJECT_PARENT     NOT NULL,      
		 * NVARCHAR    PROPERTY_VALUE            ,      
		 * DATETIME    TIME_STAMP          NOT NULL,      
		 * INTEGER     QUALITY             NOT NULL,      
		 * BIT         IS_HISTORY         
		 */
		[MyTable(TableName = "PROPERTIES", IdentColumn = "IDPROPERTY")]
		public class TblProperties
		{
			public TblProperties() { }

			/// <summary>
			/// IsHistory defaults to null. PropertyValue is typed object, so whatever value is
			/// passed is stored as is.
			/// </summary>
			public TblProperties(int idProperty, int idTypeProperty, int idObjectParent, object propertyValue, DateTime timeStamp, int quality, bool? isHistory = null)
			{
				IdProperty = idProperty;
				IdTypeProperty = idTypeProperty;
				IdObjectParent = idObjectParent;
				PropertyValue = propertyValue;
				TimeStamp = timeStamp;
				Quality = quality;
				IsHistory = isHistory;
			}

			[MyColumn(Name = "IDPROPERTY")]
			public int IdProperty { get; set; }

			[MyColumn(Name = "IDTYPE_PROPERTY")]
			public int IdTypeProperty { get; set; }

			[MyColumn(Name = "IDOBJECT_PARENT")]
			public int IdObjectParent { get; set; }

			[MyColumn(Name = "PROPERTY_VALUE")]
			public object PropertyValue { get; set; }

			[MyColumn(Name = "TIME_STAMP")]
			public DateTime TimeStamp { get; set; }

			[MyColumn(Name = "QUALITY")]
			public int Quality { get; set; }

			[MyColumn(Name = "IS_HISTORY")]
			public bool? IsHistory { get; set; }
		}

		/// <summary>
		/// The property names are spelled as the PROPERTIES columns, with no attributes, and carry
		/// the property id, its type and its owning object.
		/// </summary>
		public class TblAddPropertyResult
		{
			public int IDPROPERTY { get; set; }
			public int IDTYPE_PROPERTY { get; set; }
			public int IDOBJECT_PARENT { get; set; }
		}

		/**
         * Хранилище "BLOB" -значений ...........................................
		 * INTEGER     IDBLOB              NOT NULL  IDENTITY  
		 * IMAGE       BLOB_VALUE          NOT NULL,  
		 * DATETIME    TIME_STAMP          NOT NULL
		 */
		[MyTable(TableName = "BLOB_STORAGE", IdentColumn = "IDBLOB")]
		public class TblBlobs
		{
			public TblBlobs() { }

			public TblBlobs(int idBlob, byte[] blobValue, DateTime timeStamp)
			{
				IdBlob = idBlob;
				BlobValue = blobValue;
				TimeStamp = timeStamp;
			}

			[MyColumn(Name = "IDBLOB")]
			public int IdBlob { get; set; }

			[MyColumn(Name = "BLOB_VALUE")]
			public byte[] BlobValue { get; set; }

			[MyColumn(Name = "TIME_STAMP")]
			public DateTime TimeStamp { get; set; }
		}

		/**
		 * ЛИБ_ТИПЫ_СВОЙСТВ .............................................................
		 * int         	IDTYPE_PROPERTY           NOT NULL     IDENTITY      
		 * NVARCHAR    	TYPE_PROPERTY_NAME        NOT NULL,      
		 * NVARCHAR    	DESCRIPTION                   ,      
		 * BIT         	IS_INVISIBLE              NOT NULL,      
		 * BIT         	IS_EDITABLE               NOT NULL,      
		 * NVARCHAR    	AUTHOR_FAMILY_NAME            ,      
		 * BIT         	IS_HISTORY                ,      
		 * BIT         	IS_BLOB         
		 */
		[MyTable(TableName = "LIB_TYPE_PROPERTIES", IdentColumn = "IDTYPE_PROPERTY")]
		public class TblLibTypeProperties
		{
			[MyColumn(Name = "IDTYPE_PROPERTY")]
			public int IdTypeProperty { get; set; }

			[MyColumn(Name = "TYPE_PROPERTY_NAME")]
			public string TypePropertyName { get; set; }

			[MyColumn(Name = "DESCRIPTION")]
			public string Description { get; set; }

			[MyColumn(Name = "IS_INVISIBLE")]
			public bool IsInvisible { get; set; }

			[MyColumn(Name = "IS_EDITABLE")]
			public bool IsEditable { get; set; }

			[MyColumn(Name = "AUTHOR_FAMILY_NAME")]
			public string AuthorFamilyName { get; set; }

			[MyColumn(Name = "IS_HISTORY")]
			public bool? IsHistory { get; set; }

			[MyColumn(Name = "IS_BLOB")]
			public bool? IsBlob { get; set; }
		}

		/**
         * ЛИБ_ОБЪЕКТ_СВОЙСТВО .........................................................................
         * int         IDTYPE_OBJECT                  NOT NULL,   
         * int         IDTYPE_PROPERTY                NOT NULL,   
         * NVARCHAR    DEFAULT_VALUE                          ,   
         * NVARCHAR    PROPERTY_CONSTRAINTS                   ,   
         * int         IDOBJECT_ENUM                  NOT NULL,   
         * int         IDOBJECT_TYPE_PROPERTY         NOT NULL,   
         * int         IDOBJECT_PROPERTY_CATEGORY     NOT NULL
         */

		[MyTable(TableName = "LIB_LINK_OBJECT_PROPERTY", IdentColumn = "")]
		public class TblLibLinkObjectProperty
        {
            [MyColumn(Name = "IDTYPE_OBJECT")]
            public int IdTypeObject { get; set; }

            [MyColumn(Name = "IDTYPE_PROPERTY")]
            public int IdTypeProperty { get; set; }

            [MyColumn(Name = "DEFAULT_VALUE")]
            public object DefaultValue { get; set; }

            [MyColumn(Name = "PROPERTY_CONSTRAINTS")]
            public string PropertyConstraints { get; set; }

            [MyColumn(Name = "IDOBJECT_ENUM")]
            public int IdObjectEnum { get; set; }

            [MyColumn(Name = "IDOBJECT_TYPE_PROPERTY")]
            public int IdObjectTypeProperty { get; set; }

            [MyColumn(Name = "IDOBJECT_PROPERTY_CATEGORY")]
            public int IdObjectPropertyCategory { get; set; }
        }

        /**
         * Таблица истории свойств
         * INTEGER    IDPROPERTY      NOT NULL,        
         * NVARCHAR   PROPERTY_VALUE          ,        
         * DATETIME   TIME_STAMP      NOT NULL,        
         * INTEGER    QUALITY         NOT NULL
		 */
		[MyTable(TableName = "HISTORY_CHANGE_PROPERTIES", IdentColumn = "")]
		public class TblHistoryChangeProperties
		{
			public TblHistoryChangeProperties() { }

			/// <summary>
			/// Copies the id, value and quality from the update, casting quality to int. The
			/// timestamp is converted to UTC, so an update stamped 12:00 at +03:00 is stored as
			/// 09:00.
			/// </summary>
			public TblHistoryChangeProperties(PropertyHistory update)
			{
				IdProperty = update.Id;
				PropertyValue = update.Value;
				Quality = (int)update.Quality;
				TimeStamp = update.Timestamp.UtcDateTime;
			}

			/// <summary>
			/// Applies the same mapping from separate arguments; the offset is again removed by
			/// converting to UTC.
			/// </summary>
			public TblHistoryChangeProperties(int id, object value, int quality, DateTimeOffset timestamp)
			{
				IdProperty = id;
				PropertyValue = value;
				Quality = quality;
				TimeStamp = timestamp.UtcDateTime;
			}

			[MyColumn(Name = "IDPROPERTY")]
			public int IdProperty { get; set; }

			[MyColumn(Name = "PROPERTY_VALUE")]
			public object PropertyValue { get; set; }

			[MyColumn(Name = "TIME_STAMP")]
			public DateTime TimeStamp { get; set; }

			[MyColumn(Name = "QUALITY")]
			public int Quality { get; set; }
		}
	
		/**
		 * ЛИБ_ТИПЫ_ОБЪЕКТОВ - СВОЙСТВА - [внешние табл.тегов]
		 * int     IDTYPE_OBJECT        NOT NULL,      
		 * int     IDOBJECT_TAG         NOT NULL
		 */
		[MyTable(TableName = "LIB_LINK_TYPE_OBJECT_TAG", IdentColumn = "")]
		public class TblLibLinkTypeObjectTag
		{
			[MyColumn(Name = "IDTYPE_OBJECT")]
			public int IdTypeObject { get; set; }

			[MyColumn(Name = "IDOBJECT_TAG")]
			public int IdObjectTag { get; set; }
		}
        #endregion
    }
}
