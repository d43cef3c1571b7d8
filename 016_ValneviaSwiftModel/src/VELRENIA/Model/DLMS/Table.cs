using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace VELRENIA.Model.DLMS
{
    /// <summary>
    /// Address of a COSEM attribute as a column or value definition: class id, logical name,
    /// attribute index, and an optional name.
    /// </summary>
    [Serializable]
    public class ValueDefinition : IEquatable<ValueDefinition>
    {
        public ValueDefinition()
        {
            LogicalName = new LogicalName();
        }

        public ValueDefinition(ushort classId, string logicalName, sbyte attributeIndex)
        {
            ClassId = classId;
            SetLogicalName(logicalName);
            AttributeIndex = attributeIndex;
        }

        public string Name { get; set; }

        public ushort ClassId { get; set; }

        public LogicalName LogicalName { get; private set; }

        public sbyte AttributeIndex { get; set; }

        /// <summary>Number of the register monitor that watches this value (threshold actions).</summary>
        public int LoadControlMonitorNum { get; set; }

        public void SetLogicalName(string logicalName) => LogicalName = new LogicalName(logicalName);

        public bool Equals(ValueDefinition other) =>
            other != null && ClassId == other.ClassId && AttributeIndex == other.AttributeIndex && Equals(LogicalName, other.LogicalName);

        public override bool Equals(object obj) => Equals(obj as ValueDefinition);

        public override int GetHashCode() => ToString().GetHashCode();

        public override string ToString() => $"CID={ClassId};LN={LogicalName};Att={AttributeIndex}";
    }

    /// <summary>
    /// Result of a selective read (a profile buffer): the read value's definition, the column
    /// definitions and rows of cell texts. Stored in property values as a BinaryFormatter blob.
    /// </summary>
    [Serializable]
    public class Table
    {
        private readonly List<ValueDefinition> _columnDefs;
        private readonly List<Row> _rows = new List<Row>();

        public Table(ValueDefinition valueDefinition, IEnumerable<ValueDefinition> columnDefinitions)
        {
            ValueDefinition = valueDefinition;
            _columnDefs = (columnDefinitions ?? Enumerable.Empty<ValueDefinition>()).ToList();
        }

        public string Name { get; set; }

        public ValueDefinition ValueDefinition { get; }

        public IReadOnlyList<ValueDefinition> ColumnDefs => _columnDefs;

        public IReadOnlyList<Row> Rows => _rows;

        public Row AddRow()
        {
            var row = new Row(this);
            _rows.Add(row);
            return row;
        }

        /// <summary>
        /// A row of cell texts, one per column.
        /// </summary>
        [Serializable]
        public class Row
        {
            private readonly Table _table;
            private readonly string[] _cells;

            internal Row(Table table)
            {
                _table = table;
                _cells = new string[table._columnDefs.Count];
            }

            public IReadOnlyList<ValueDefinition> Definition => _table.ColumnDefs;

            public int Count => _cells.Length;

            public string this[int index]
            {
                get => _cells[index];
                set => _cells[index] = value;
            }
        }
    }

    /// <summary>
    /// Reads a stored table blob back into the types a <see cref="Table"/> is made of, and no other.
    /// </summary>
    internal sealed class TableBinder : SerializationBinder
    {
        private static readonly Type[] Allowed =
        {
            typeof(Table), typeof(Table.Row), typeof(ValueDefinition), typeof(LogicalName),
            typeof(List<ValueDefinition>), typeof(List<Table.Row>)
        };

        public override Type BindToType(string assemblyName, string typeName)
        {
            var type = Type.GetType(typeName + ", " + assemblyName);
            return Array.IndexOf(Allowed, type) >= 0 ? type : throw new SerializationException("Not a table type: " + typeName);
        }
    }
}
