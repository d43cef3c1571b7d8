/*
 * Dapper type handler for DateTime: values are sent unchanged, and values read back are marked as
 * UTC kind without shifting the clock time.
 */
using System;
using System.Data;
using Dapper;

namespace Valnevia.Space.Storage.DAL
{
    public class DateTimeHandler : SqlMapper.TypeHandler<DateTime>
    {
        public override void SetValue(IDbDataParameter parameter, DateTime value)
        {
            parameter.Value = value;
        }

        public override DateTime Parse(object value)
        {
            return DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc);
        }
    }
}
