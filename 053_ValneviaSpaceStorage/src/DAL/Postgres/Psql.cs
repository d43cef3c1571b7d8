/*
 * Holds the PostgreSQL schema, table, column, function and composite type names that the Postgres
 * data layer puts into SQL text. All are compile-time constants built with interpolated strings,
 * so nested names reuse the schema constants. Table, column and function names containing capitals
 * are wrapped in double quotes, because PostgreSQL folds unquoted identifiers to lower case. The
 * flat constants at the top repeat values found in the nested Schemas, Tables and Funcs classes,
 * so a renamed object must be changed in both places.
 */
namespace Valnevia.Space.Storage.DAL.Postgres
{
  internal static class Psql
  {
    public const string ObjectsSchema = "em_objects";
    /// <summary>
    /// Expands to em_objects."Objects", the same text as Tables.Objects.Name.
    /// </summary>
    public const string ObjectsTable = $"{ObjectsSchema}.\"Objects\"";
    public const string ObjectIdColumn = "\"Id\""; 
    public const string ObjectGlobalIdColumn = "\"GlobalId\""; 
    public const string ObjectTypeIdColumn = "\"TypeId\""; 
    /// <summary>
    /// Same value as Tables.Links.Name.
    /// </summary>
    public const string ObjectsLinksTable = $"{ObjectsSchema}.\"Links\"";
    public const string ObjectsLinksToIdColumn = "\"IdTo\"";
    /// <summary>
    /// Same value as Funcs.Objects.AddObjects.
    /// </summary>
    public const string AddObjectsFunc = $"{ObjectsSchema}.\"AddObjects\"";

    public const string MeasuresSchema = "em_measures";
    /// <summary>
    /// Same value as Tables.MeasureChannels.Name.
    /// </summary>
    public const string MeasuresChannelsTable = $"{MeasuresSchema}.\"MeasureChannels\"";

    /// <summary>
    /// Repeats ObjectsSchema and MeasuresSchema; the nested table, function and type names are
    /// built from these.
    /// </summary>
    internal static class Schemas
    {
      public const string Objects = "em_objects";
      public const string Measures = "em_measures";
    }

    /// <summary>
    /// Each table pairs a schema-qualified quoted Name with unqualified quoted Columns, so column
    /// names can be written after a table name or alias.
    /// </summary>
    internal static class Tables
    {
      internal static class DicObjectTypes
      {
        public const string Name = $"{Schemas.Objects}.\"DicObjectTypes\"";

        public static class Columns
        {
          public const string Id = "\"Id\"";
          public const string Name = "\"Name\"";
        }
      }

      internal static class Links
      {
        public const string Name = $"{Schemas.Objects}.\"Links\"";

        public static class Columns
        {
          public const string Id = "\"Id\"";
          public const string IdFrom = "\"IdFrom\"";
          public const string IdTo = "\"IdTo\"";
          public const string TypeId = "\"TypeId\"";
        }
      }

      internal static class DicMeasureTypes
      {
        public const string Name = $"{Schemas.Measures}.\"DicMeasureTypes\"";

        public static class Columns
        {
          public const string Id = "\"Id\"";
          public const string Name = "\"Name\"";
        }
      }

      internal static class Objects
      {
        public const string Name = $"{Schemas.Objects}.\"Objects\"";

        public static class Columns
        {
          public const string Id = "\"Id\"";
          public const string Name = "\"Name\"";
          public const string IsDeleted = "\"IsDeleted\"";
          public const string TimeDeleted = "\"TimeDeleted\"";
        }
      }

      internal static class Properties
      {
        public const string Name = $"{Schemas.Objects}.\"Properties\"";

        public static class Columns
        {
          public const string Id = "\"Id\"";
          /// <summary>
          /// The C# name differs from the database column: OwnerId produces the "ObjectId" column.
          /// </summary>
          public const string OwnerId = "\"ObjectId\"";
          public const string TypeId = "\"TypeId\"";
          public const string Value = "\"Value\"";
          public const string ValueType = "\"ValueType\"";
          public const string Timestamp = "\"Timestamp\"";
          public const string Quality = "\"Quality\"";
        }
      }

      internal static class PropertiesHistory
      {
        public const string Name = $"{Schemas.Objects}.\"PropertiesHistory\"";

        public static class Columns
        {
          /// <summary>
          /// Here Id stands for the "PropertyId" column, which links a history row to its property.
          /// </summary>
          public const string Id = "\"PropertyId\"";
          public const string Value = "\"Value\"";
          public const string ValueType = "\"ValueType\"";
          public const string Timestamp = "\"Timestamp\"";
          public const string Quality = "\"Quality\"";
        }
      }

      internal static class LinksTimes
      {
        /// <summary>
        /// LinkId, Coef, FromTime and ToTime give a link's coefficient for a time range.
        /// </summary>
        public const string Name = $"{Schemas.Objects}.\"LinksTimes\"";

        public static class Columns
        {
          public const string LinkId = "\"LinkId\"";
          public const string Coef = "\"Coef\"";
          public const string FromTime = "\"FromTime\"";
          public const string ToTime = "\"ToTime\"";
        }
      }

      internal static class MeasureChannels
      {
        public const string Name = $"{Schemas.Measures}.\"MeasureChannels\"";

        public static class Columns
        {
          public const string ObjectId = "\"ObjectId\"";
          public const string Type = "\"Type\"";
        }
      }
    }

    /// <summary>
    /// Function names are schema-qualified and quoted so they can be called directly in SQL text.
    /// </summary>
    internal static class Funcs
    {
      internal static class Objects
      {
        /// <summary>
        /// Psql.Schemas.Objects is the same constant as Schemas.Objects used in the sibling
        /// classes.
        /// </summary>
        public const string AddObjects = $"{Psql.Schemas.Objects}.\"AddObjects\"";
      }
      internal static class Links
      {
        public const string AddLinks = $"{Schemas.Objects}.\"AddLinks\"";
        public const string GetLinksByFromTo = $"{Schemas.Objects}.\"GetLinksByFromTo\"";

        public const string AddLinksTimes = $"{Schemas.Objects}.\"AddLinksTimes\"";
        public const string RemoveLinksTimes = $"{Schemas.Objects}.\"RemoveLinksTimes\"";
      }

      internal static class Properties
      {
        public const string AddProperties = $"{Schemas.Objects}.\"AddProperties\"";
        public const string AddPropertiesHistory = $"{Schemas.Objects}.\"AddPropertiesHistory\"";
        public const string UpdateProperties = $"{Schemas.Objects}.\"UpdateProperties\"";
        public const string RemovePropertiesHistory = $"{Schemas.Objects}.\"RemovePropertiesHistory\"";
      }

      internal static class Measures
      {
        public const string AddOrUpdateMeasures = $"{Schemas.Measures}.\"AddOrUpdateMeasures\"";
        public const string GetMeasures = $"{Schemas.Measures}.\"GetMeasures\"";
        public const string GetMeasuresLast = $"{Schemas.Measures}.\"GetMeasuresLast\"";
        public const string GetMeasuresLastByMask = $"{Schemas.Measures}.\"GetMeasuresLastByMask\"";
        public const string GetMeasuresFirst = $"{Schemas.Measures}.\"GetMeasuresFirst\"";
        public const string GetMeasuresFirstByMask = $"{Schemas.Measures}.\"GetMeasuresFirstByMask\"";
        public const string GetMeasuresHoles = $"{Schemas.Measures}.\"GetMeasuresHoles\"";
        public const string RemoveMeasures = $"{Schemas.Measures}.\"RemoveMeasures\"";
      }
    }

    /// <summary>
    /// Composite type names, unlike tables and functions, are not double-quoted, so when they
    /// appear in SQL text PostgreSQL reads them folded to lower case.
    /// </summary>
    internal static class Types
    {
      internal static class Objects
      {
        /// <summary>
        /// The same strings are given to MapComposite in PostgreDalFactory for the types it maps.
        /// </summary>
        public const string NewObjectData = $"{Psql.Schemas.Objects}.NewObjectData";
        public const string NewPropertyData = $"{Psql.Schemas.Objects}.NewPropertyData";
        public const string PropertyUpdateData = $"{Psql.Schemas.Objects}.PropertyUpdateData";
        public const string NewLinkData = $"{Psql.Schemas.Objects}.NewLinkData";
        public const string LinkTimeData = $"{Psql.Schemas.Objects}.LinkTimeData";
        public const string IdWithTimestamp = $"{Psql.Schemas.Objects}.IdWithTimestamp";
      }

      internal static class Measures
      {
        /// <summary>
        /// Measure composite types sit in the em_measures schema, not em_objects.
        /// </summary>
        public const string NewMeasureData = $"{Psql.Schemas.Measures}.NewMeasureData";
        public const string MeasureChannelInfo = $"{Psql.Schemas.Measures}.MeasureChannelInfo";
        public const string MeasureIdentity = $"{Psql.Schemas.Measures}.MeasureIdentity";
      }
    }
  }
}
