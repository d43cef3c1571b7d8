/*
 * Holds one row of the properties table; Value holds the unpacked value, and on read ValueType
 * records the stored kind used to restore it.
 */
using System;
using Microsoft.Data.Sqlite;

namespace Valnevia.Services.Space.StorageLite.Model
{
   internal class DbProperty
   {
      public long RowId { get; set; }

      public int TypeId { get; set; }

      public long ObjectOwnerId { get; set; }

      public object Value { get; set; }

      public DateTime Timestamp { get; set; }

      public int Quality { get; set; }

      public PropertyType ValueType { get; set; }

   }
}
