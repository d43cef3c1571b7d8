/*
 * Dapper handler for object-typed values: parameters are written unchanged, and on read any
 * DateTime is relabelled as UTC without shifting its clock value.
 */
using Dapper;
using System;
using System.Data;

namespace Valnevia.Space.Storage.DAL
{
    public class VariantHandler : SqlMapper.TypeHandler<object>
    {
        public override void SetValue(IDbDataParameter parameter, object value)
        {
            parameter.Value = value;
        }

        public override object Parse(object value)
        {
            if (value is DateTime)
            {
                var dtval = (DateTime)value;
                return DateTime.SpecifyKind(dtval, DateTimeKind.Utc);
            }
            else
            {
                return value;
            }
        }
    }
}
