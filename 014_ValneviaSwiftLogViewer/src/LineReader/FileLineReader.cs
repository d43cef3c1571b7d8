/*
 * Reads lines of a windows-1251 text file in 4096-byte segments, either forward below the shown
 * lines or backward above them. It records the coordinates of the lines it reads in a
 * FrameOfLines, so each call continues where the last one stopped. SetPosition empties the frame
 * and anchors it at a byte offset. Seeking and reading happen under the write side of one lock, as
 * does Dispose. After disposal, line reads return empty arrays and the file size is -1.
 */
using System.Text;
using Valnevia.Swift.Utils.Extensions;
using System.IO;
using System.Threading;
using System.Linq;
using System.Collections.Generic;
using System;

namespace Valnevia.Swift.LogViewer.LineReader
{
    class FileLineReader : IDisposable
    {
        public const int SegmentSize = 1024 * 4;
        private readonly FileStream _stream;
        private readonly FrameOfLines _frame;
        /// <summary>
        /// Windows-1251 maps each byte to one char, so a char index in a read buffer plus the
        /// buffer's start offset gives the byte offset in the file.
        /// </summary>
        private readonly Encoding CP1251Encoding = Encoding.GetEncoding("windows-1251");
        private bool _isDisposed = false;
        private readonly ReaderWriterLockSlim _streamLocker;

        public FileLineReader(string filePath, int frameHeight)
        {
            _stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

            _frame = new FrameOfLines(frameHeight);
            _streamLocker = new ReaderWriterLockSlim();
        }

        public void Dispose()
        {
            _streamLocker.EnterWriteLock();
            try
            {
                _stream.Dispose();
                _isDisposed = true;
            }
            finally
            {
                _streamLocker.ExitWriteLock();
            }
        }

        public long GetFileSize()
        {
            _streamLocker.EnterReadLock();
            try
            {
                if (_isDisposed)
                    return -1;
                return _stream.Length;
            }
            finally
            {
                _streamLocker.ExitReadLock();
            }
        }

        public int FrameHeigth
        {
            get => _frame.Size;
            set
            {
                if (value < 0)
                    throw new ArgumentException("FrameHeigth");
                _frame.Size = value;
            }
        }

        public void SetPosition(long positionInFile)
        {
            _streamLocker.EnterWriteLock();
            try
            {
                if (_isDisposed)
                    return;
                // A position equal to the length is allowed, but reading forward from it returns
                // nothing, because the start is then not below the file size.
                if (positionInFile < 0 || positionInFile > _stream.Length)
                    throw new ArgumentException("positionInFile is too large.");
                // Clears the frame, so the next read starts from this offset instead of from the
                // shown lines: forward from positionInFile itself, and backward from the byte at
                // positionInFile.
                _frame.SetNewPosition(positionInFile);
            }
            finally
            {
                _streamLocker.ExitWriteLock();
            }
        }
        /// <summary>
        /// Получить следующие строки из текущей позиции
        /// </summary>
        public LineItem[] GetNextLines(int lineCount)
        {
            _streamLocker.EnterWriteLock();
            try
            {
                if (_isDisposed)
                    return new LineItem[0];
                // One past the last shown line's tail; for an empty frame, FrameOfLines returns
                // anchor - 1, so this is the anchor itself.
                var startCoordinate = _frame.GetTailOfLastLine() + 1;
                var fileSize = _stream.Length;
                if (startCoordinate >= fileSize)
                    return new LineItem[0];
                long offsetStart = 0;
                var offsetEnd = startCoordinate;
                List<char> readingBuffer = new(200);
                // Each pass reads the next segment and runs the line search again over the whole
                // buffer. Example with a 10000-byte file and start 100: the passes read [100,
                // 4196), [4196, 8292) and [8292, 10000), and the last one is flagged as end of
                // file.
                while (true)
                {
                    RecalculateOffsetForward(
                        ref offsetStart,
                        ref offsetEnd,
                        SegmentSize,
                        fileSize,
                        out var isEndOfFile);
                    int count = (int)(offsetEnd - offsetStart);
                    //здесь будет считаться все, даже то, что частчино считано
                    var segment = ReadSegment(offsetStart, count);
                    //отдельное считывание
                    readingBuffer.Append(segment);

                    // The buffer's char 0 is the byte at startCoordinate; that offset and the file
                    // size are passed with it to the search.
                    var isLinesReaded = TextUtils.GetLinesPositionsForward(readingBuffer, startCoordinate, lineCount, out var calculatedLines, fileSize);
                    // At end of file the lines found so far are kept even if there are fewer than
                    // lineCount, so callers can compare the returned length with the count they
                    // asked for.
                    if (isLinesReaded || isEndOfFile)
                    {
                        _frame.Append(calculatedLines);
                        return TextUtils.CutTheLines(readingBuffer, calculatedLines).ToArray();
                    }
                }
            }
            finally
            {
                _streamLocker.ExitWriteLock();
            }
        }

        /// <summary>
        /// Получить предыдущие строки из текущей позиции
        /// </summary>
        public LineItem[] GetPreviousLines(int lineCount)
        {
            _streamLocker.EnterWriteLock();
            try
            {
                if (_isDisposed)
                    return new LineItem[0];
                var fileSize = _stream.Length;
                // The byte just before the first shown line's start; below zero (or past the end
                // of an empty file) there is nothing above.
                var startCoordinate = _frame.GetHeadOfFirstLine() - 1;
                if (startCoordinate < 0 || startCoordinate >= fileSize)
                {
                    return new LineItem[0];
                }
                long offsetStart = startCoordinate;
                var offsetEnd = 0L;
                // Starting one past startCoordinate makes the first backward step put its segment
                // end exactly on startCoordinate.
                offsetStart++;

                //assemblying string
                List<char> readingBuffer = new(200);//потому что не указано, в каком порядке
                while (true)
                {
                    // Example with the first line's head at 10000: startCoordinate is 9999, the
                    // first pass reads bytes 5903..9999 (4097 chars), the next reads 1806..5902,
                    // and the last reads 0..1805, flagged as the beginning.
                    RecalculateOffsetBackward(
                        ref offsetStart,
                        ref offsetEnd,
                        SegmentSize,
                        fileSize,
                        out var isBeginningOfFile);
                    // Both ends are inclusive here, hence the + 1, unlike the half-open forward
                    // range.
                    int count = (int)(offsetEnd - offsetStart) + 1;

                    //здесь будет считаться все, даже то, что частчино считано
                    var segment = ReadSegment(offsetStart, count);
                    //отдельное считывание
                    readingBuffer.Prepend(segment);

                    var isLinesReaded = TextUtils.GetLinePositionsBackward(readingBuffer, offsetStart, lineCount, out var calculatedLines);
                    if (isLinesReaded || isBeginningOfFile)
                    {
                        _frame.Prepend(calculatedLines);
                        return TextUtils.CutTheLines(readingBuffer, calculatedLines).ToArray();
                    }
                }
            }
            finally
            {
                _streamLocker.ExitWriteLock();
            }
        }

        /// <summary>
        /// Расчитает допустимый новый диапазон
        /// </summary>
        private void RecalculateOffsetForward(
            ref long offsetStart,
            ref long offsetEnd,
            int segmentSize,
            long fileSize,
            out bool isEnd)
        {
            isEnd = false;
            offsetStart = offsetEnd;
            offsetEnd += segmentSize;
            //защита от конца файла
            if (offsetEnd >= fileSize)
            {
                offsetEnd = fileSize;
                isEnd = true;
            }
        }
        private void RecalculateOffsetBackward(
            ref long offsetStart,
            ref long offsetEnd,
            int segmentSize,
            long fileSize,
            out bool isBeginning)
        {
            isBeginning = false;
            // Stepping one below the previous start keeps backward segments adjacent without
            // overlap; the new end is inclusive.
            offsetStart--;
            offsetEnd = offsetStart;
            offsetStart -= segmentSize;
            if (offsetStart < 0)
            {
                offsetStart = 0;
                isBeginning = true;
            }
        }

        /// <summary>
        /// Считывает сегмент файла
        /// </summary>
        private char[] ReadSegment(long offsetStart, int count)
        {
            var segment = new char[count];
            _stream.Seek(offsetStart, SeekOrigin.Begin);
            // A new StreamReader decodes from the offset just sought; its own read-ahead does not
            // matter, because every call seeks again before reading.
            new StreamReader(_stream, CP1251Encoding).Read(segment, 0, count);
            return segment;
        }
    }
}
