namespace Valnevia.Swift.LogViewer.LineReader
{
    /// <summary>
    /// Byte range of one line; Head and Tail are absolute file offsets once offset is added.
    /// </summary>
    class TextLineCoord
    {
        long _offset;

        public long Head { get; private set; }

        public long Tail { get; private set; }

        public TextLineCoord(long head, long tail, long offset)
        {
            Head = head + offset;
            Tail = tail + offset;
            _offset = offset;
        }

        private void AddOffset(long offset)
        {
            Head += offset;
            Tail += offset;
            _offset = offset;
        }

        /// <summary>
        /// Сбросить смещение относительно начала файла
        /// </summary>
        public TextLineCoord WithoutOffset()
        {
            // Returns the range relative to the buffer the offset was added to.
            return new TextLineCoord(Head - _offset, Tail - _offset, 0);
        }
    }
}
