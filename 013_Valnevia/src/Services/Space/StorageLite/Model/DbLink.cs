/*
 * Holds one row of the links table: a pair of object ids fixed at construction, plus a settable
 * row id.
 */
using System.Diagnostics;

namespace Valnevia.Services.Space.StorageLite.Model
{
   [DebuggerDisplay("ID = {Id}, From = {From}, To = {To}")]
   internal class DbLink
   {
      public DbLink(long from, long to)
      {
         From = from;
         To = to;
      }

      public long Id { get; set; }
      public long From { get; }
      public long To { get; }
   }
}
