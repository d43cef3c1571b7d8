/*
 * Holds one row of the objects table; RowId stays zero unless it is set, and ParseSelectCommand
 * uses the four-argument constructor when reading rows.
 */
using System;
using Microsoft.Data.Sqlite;

namespace Valnevia.Services.Space.StorageLite.Model
{
   internal class DbObject
   {
      public DbObject(int definitionId, string name, Guid guid)
      {
         DefinitionId = definitionId;
         Name = name;
         Guid = guid;
      }

      public DbObject(int definitionId, string name, Guid guid, long rowId) : 
         this(definitionId, name, guid)
      {
         RowId = rowId;
      }

      public long RowId { get; set; }
      public int DefinitionId { get; }
      public string Name { get; }
      public Guid Guid { get; }
   }
}
