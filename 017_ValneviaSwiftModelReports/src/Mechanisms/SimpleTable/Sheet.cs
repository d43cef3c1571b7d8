/*
 * Builds an ISheet from a list of records by reflection. Each public property of T becomes a
 * column whose header comes from GetHeadByPropertyName, and properties given a null header are
 * left out of both the headers and the rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable
{
    public abstract class Sheet<T> : ISheet
    {
        private readonly HashSet<PropertyInfo> _forbiddenProperties = new HashSet<PropertyInfo>();
        /// <summary>
        /// Called from the base constructor, so an override runs before the derived constructor
        /// body and must not rely on state that body sets.
        /// </summary>
        protected abstract string GetHeadByPropertyName(string propertyName);

        public Sheet(IReadOnlyList<T> records)
        {
            Records = records;
            Headers = GetHeader(out _forbiddenProperties);
        }

        public abstract string Name { get; }
        public IReadOnlyList<string> Headers { get; }
        public IReadOnlyList<T> Records { get; }

        public IEnumerable<IEnumerable<string>> GetRows()
        {
            return Records.Select(r => GetRow(r));
        }

        private IEnumerable<string> GetRow(T record)
        {
            return typeof(T)
                .GetProperties()
                .Where(p => !_forbiddenProperties.Contains(p))
                .Select(p => (p.GetValue(record) ?? string.Empty).ToString());
        }

        private IReadOnlyList<string> GetHeader(out HashSet<PropertyInfo> forbiddenProperties)
        {
            var forbidden = new HashSet<PropertyInfo>();
            // The set is handed out before the query runs; ToArray then fills it, so the field
            // holds every excluded property once the constructor returns.
            forbiddenProperties = forbidden;

            return typeof(T).GetProperties()
                .Select(p =>
                    {
                        var attributeName = GetHeadByPropertyName(p.Name);
                        if (attributeName is null)
                            forbidden.Add(p);
                        return attributeName;
                    }
                )
                .Where(x => x is not null)
                .ToArray();
        }
    }
}
