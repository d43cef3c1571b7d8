namespace Valnevia.Hawk
{
    /// <summary>
    /// Представляет значение ячейки, прочитанное из архива
    /// </summary>
    public sealed record TableCell
    {
        /// <summary>
        /// Создаёт новый объект <see cref="TableCell"/> по-умолчанию
        /// </summary>
        public TableCell(ParamId ColumnId, object Value)
        {
            this.ColumnId = ColumnId;
            this.Value = Value;
        }

        public ParamId ColumnId { get; init; }

        /// <summary>
        /// Equality compares Value via object.Equals, so boxed numbers match by value but arrays
        /// only by reference.
        /// </summary>
        public object Value { get; init; }

        /// <summary>
        /// Out order mirrors the constructor parameters.
        /// </summary>
        public void Deconstruct(out ParamId ColumnId, out object Value)
        {
            ColumnId = this.ColumnId;
            Value = this.Value;
        }
    }
}
