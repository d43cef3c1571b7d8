namespace Valnevia.Swift.LogViewer.LineReader
{
    /// <summary>
    /// Byte range of one line; Head and Tile are absolute file offsets once offset is added.
    /// </summary>
    class TextLineCoord
    {
        long _offset;

        public long Head { get; private set; }

        public long Tile { get; private set; }

        public TextLineCoord(long head, long tile, long offset)
        {
            Head = head + offset;
            Tile = tile + offset;
            _offset = offset;
        }

        private void AddOffset(long offset)
        {
            Head += offset;
            Tile += offset;
            _offset = offset;
        }

        /// <summary>
        /// Сбросить смещение относительно начала файла
        /// </summary>
        public TextLineCoord WithoutOffset()
        {
            // Returns the range relative to the buffer the offset was added to.
            return new TextLineCoord(Head - _offset, Tile - _offset, 0);
        }
    }
}
