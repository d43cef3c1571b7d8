/*
 * Pages through a text file by lines in both directions without loading the whole file.
 * FileLineReader reads byte segments outward from the edges of the current window until TextUtils
 * finds enough line breaks. It then records the coordinates of those lines in FrameOfLines and
 * returns the decoded lines. FrameOfLines keeps at most its size in coordinates and trims the
 * opposite end as lines are added, so each call continues from where the window currently ends.
 * SetPosition must run before the first read, because an empty frame with no position throws; all
 * stream access goes through one reader-writer lock, and after Dispose the reads return empty
 * results.
 */
using Valnevia.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.IO;
using System.Threading;

namespace Valnevia.Utils.IO.LineReader
{
    public class FileLineReader : IDisposable
    {
        /// <summary>
        /// Number of bytes added per step while searching for line breaks; a line longer than this
        /// just takes several steps.
        /// </summary>
        public const int SegmentSize = 4096;

        readonly FileStream _stream;
        private readonly FrameOfLines _frame;

        bool _isDisposed;
        readonly ReaderWriterLockSlim _streamLocker;

        /// <summary>
        /// The file is shared for writing, so its length is read again on each call and may grow
        /// between calls.
        /// </summary>
        public FileLineReader(string filePath, int frameHeight)
        {
            _stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            _frame = new FrameOfLines(frameHeight);
            _streamLocker = new ReaderWriterLockSlim();
        }


        /// <summary>
        /// Takes the write lock so the stream is never closed while a read holds the lock.
        /// </summary>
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

        /// <summary>
        /// Returns -1 after Dispose instead of throwing.
        /// </summary>
        public long GetFileSize()
        {
            _streamLocker.EnterReadLock();
            try
            {
                if (_isDisposed)
                {
                    return -1;
                }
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
            // Lowering the height drops lines from the end of the frame at once; zero is accepted,
            // negative values throw.
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException(nameof(FrameHeigth));
                }
                _frame.Size = value;
            }
        }

        /// <summary>
        /// Clears the frame and anchors it at the offset. The next forward read starts at this
        /// byte, and a backward read ends at it inclusively. An offset equal to the file length is
        /// allowed, and a forward read from there returns nothing.
        /// </summary>
        public void SetPosition(long positionInFile)
        {
            _streamLocker.EnterWriteLock();
            try 
            {
                if (_isDisposed)
                {
                    return;
                }
                if (positionInFile < 0 || positionInFile > _stream.Length)
                {
                    throw new ArgumentException("positionInFile is too large.");
                }
                _frame.SetNewPosition(positionInFile);
            }
            finally 
            {
                _streamLocker.ExitWriteLock();
            }
        }

        /// <summary>
        /// Starts just after the tail of the frame's last line and keeps adding segments to a
        /// buffer until enough lines are found or the end of the file is reached. For example,
        /// "ab\ncd\nef" read from 0 with lineCount 2 returns "ab\n" at position 2 and "cd\n" at
        /// position 5. The frame then drops lines from its head if it has grown beyond its size.
        /// </summary>
        public LineItem[] GetNextLines(int lineCount)
        {
            _streamLocker.EnterWriteLock();
            try
            {
                if (_isDisposed)
                {
                    return new LineItem[0];
                }

                var offsetStart = _frame.GetTailOfLastLine() + 1;
                var fileSize = _stream.Length;
                if (offsetStart >= fileSize)
                {
                    return new LineItem[0];
                }

                long segmentStart = 0;
                // segmentEnd starts at offsetStart because RecalculateOffsetForward makes each new
                // segment begin at the previous end, so the buffer always begins exactly at
                // offsetStart.
                var segmentEnd = offsetStart;
                bool isEnd;

                char[] seg = new char[0];
                List<TextLineCoord> linePositions;
                do
                {
                    RecalculateOffsetForward(ref segmentStart, ref segmentEnd, SegmentSize, fileSize, out isEnd);

                    var length = (int)(segmentEnd - segmentStart);
                    var segment = ReadSegment(segmentStart, length);
                    seg = seg.Append(segment);
                } while (
                    !TextUtils.GetLinesPositionsForward(seg, offsetStart, lineCount, out linePositions, fileSize) &&
                    !isEnd);
                _frame.Append(linePositions);

                return TextUtils.CutTheLines(seg, linePositions).ToArray();
            }
            finally
            {
                _streamLocker.ExitWriteLock();
            }
        }
 
        /// <summary>
        /// Mirror of GetNextLines. It ends just before the head of the frame's first line, or at
        /// the last byte when that lies past the end of the file. It reads segments backward and
        /// prepends them until enough lines are found or offset 0 is reached. The lines found go to
        /// the front of the frame, which trims its tail.
        /// </summary>
        public LineItem[] GetPreviousLines(int lineCount)
        {
            _streamLocker.EnterWriteLock();
            try
            {
                if (_isDisposed)
                {
                    return new LineItem[0];
                }

                var fileSize = _stream.Length;
                var offsetEnd = Math.Min(_frame.GetHeadOfFirstLine() - 1, fileSize - 1);
                if (offsetEnd < 0)
                {
                    return new LineItem[0];
                }

                var offsetStart = offsetEnd;
                // One past offsetEnd, because RecalculateOffsetBackward first decrements it to get
                // the new segment's last byte.
                offsetStart += 1;

                char[] seg = new char[0];
                List<TextLineCoord> linePositions;
                bool isBeginning;
                do
                {
                    RecalculateOffsetBackward(ref offsetStart, ref offsetEnd, SegmentSize, fileSize, out isBeginning);
                    // Adds 1 because both ends are inclusive here, while the forward pass uses an
                    // exclusive end.
                    var length = (int)(offsetEnd - offsetStart) + 1;
                    var segment = ReadSegment(offsetStart, length);
                    seg = seg.Prepend(segment);
                } while (!TextUtils.GetLinePositionsBackward(seg, offsetStart, lineCount, out linePositions) && !isBeginning);
                _frame.Prepend(linePositions);

                return TextUtils.CutTheLines(seg, linePositions).ToArray();
            }
            finally
            {
                _streamLocker.ExitWriteLock();
            }
        }

        /// <summary>
        /// The new segment starts where the previous one ended (exclusive end) and is at most
        /// segmentSize bytes long. Clipping it to the file length also sets isEnd.
        /// </summary>
        void RecalculateOffsetForward(ref long offsetStart, ref long offsetEnd, int segmentSize, long fileSize, out bool isEnd)
        {
            isEnd = false;
            offsetStart = offsetEnd;
            offsetEnd += segmentSize;
            if (offsetEnd >= fileSize)
            {
                offsetEnd = fileSize;
                isEnd = true;
            }
        }

        /// <summary>
        /// The new segment's inclusive end is the byte just before the previous start, and it spans
        /// segmentSize+1 bytes. For example, a previous start of 10001 gives 5904..10000. Clipping
        /// it at 0 sets isBeginning.
        /// </summary>
        void RecalculateOffsetBackward(ref long offsetStart, ref long offsetEnd, int segmentSize, long fileSize, out bool isBeginning)
        {
            isBeginning = false;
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
        /// Byte offsets are also used as char indexes: each byte is read as one char, and lines are
        /// decoded with Encoding.Default when they are cut.
        /// </summary>
        private char[] ReadSegment(long offsetStart, int count)
        {
            char[] text = new char[count];
            _stream.Seek(offsetStart, SeekOrigin.Begin);

            var bytes = new byte[count];
            var read = 0;
            // Loops because one Read may return fewer bytes than asked for. If the file ends
            // early, the unread tail of the array keeps the default '\0' chars.
            while (read < count)
            {
                var n = _stream.Read(bytes, read, count - read);
                if (n == 0)
                {
                    break;
                }
                read += n;
            }
            for (var i = 0; i < read; i++)
            {
                // Maps each byte to the char with the same code 0..255, which the Latin1
                // re-encoding in CutTheLines turns back into the same bytes.
                text[i] = (char)bytes[i];
            }
            return text;
        }
    }


    /// <summary>
    /// Window of the line coordinates currently read, ordered by file position. _newPosition is
    /// used only while the list is empty.
    /// </summary>
    class FrameOfLines
    {
        int _size;
        long? _newPosition;
        readonly LinkedList<TextLineCoord> _frame = new LinkedList<TextLineCoord>();

        public FrameOfLines(int size)
        {
            _size = size;
        }

        /// <summary>
        /// Adds lines at the end, then removes from the front until at most _size remain. For
        /// example, a frame of size 3 that holds 3 lines drops its 2 oldest when 2 lines are
        /// appended.
        /// </summary>
        public void Append(IEnumerable<TextLineCoord> lines)
        {
            foreach (var line in lines)
            {
                _frame.AddLast(line);
            }
            CutOffHead();
        }

        /// <summary>
        /// Inserts from last to first so the lines keep their order at the front, then trims from
        /// the end.
        /// </summary>
        public void Prepend(IEnumerable<TextLineCoord> lines)
        {
            for (int i = lines.Count() - 1; i >= 0; i--)
            {
                _frame.AddFirst(lines.ElementAt(i));
            }
            CutOffTail();
        }

        public void SetNewPosition(long newPosition)
        {
            _frame.Clear();
            _newPosition = newPosition;
        }

        /// <summary>
        /// With an empty frame it returns the anchor minus 1, so the forward read, which adds 1,
        /// starts exactly at the anchor.
        /// </summary>
        public long GetTailOfLastLine()
        {
            if (_frame.IsEmpty())
            {
				// костыль для инициализации позиции
                return (_newPosition - 1) ?? 
                    throw new Exception("прежде чем читать, нужно проинициализировать");
            }
            return _frame.Last().Tail;
        }

        /// <summary>
        /// With an empty frame it returns the anchor plus 1, so the backward read, which subtracts
        /// 1, ends exactly at the anchor.
        /// </summary>
        public long GetHeadOfFirstLine()
        {
            if (_frame.IsEmpty())
            {
	            return (_newPosition + 1) ??
	                   throw new Exception("прежде чем читать, нужно проинициализировать");
            }
            return _frame.First().Head;
        }

        public int Size
        {
            get => _size;

            set
            {
                _size = value;
                CutOffTail();
            }
        }

        void CutOffHead()
        {
            // delta is minus the number of surplus lines, so the loop removes that many and does
            // nothing when the frame fits.
            var delta = _size - _frame.Count;
            for (var i = delta; i < 0; i++)
            {
                _frame.RemoveFirst();
            }
        }

        void CutOffTail()
        {
            var delta = _size - _frame.Count;
            for (var i = delta; i < 0; i++)
            {
                _frame.RemoveLast();
            }
        }
    }

    /// <summary>
    /// A decoded line together with the absolute file offset of its last byte.
    /// </summary>
    public class LineItem
    {
        public LineItem(string line, long position)
        {
            Line = line;
            Position = position;
        }

        public string Line { get; }
        public long Position { get; }
    }

    /// <summary>
    /// Head and Tail are inclusive absolute offsets (local index + offset). WithoutOffset turns
    /// them back into indexes in the current buffer.
    /// </summary>
    class TextLineCoord
    {
        long _offset;

        public TextLineCoord(long head, long tail, long offset)
        {
            Head = head + offset;
            Tail = tail + offset;
            _offset = offset;
        }

        public long Head { get; private set; }
        public long Tail { get; private set; }

        void AddOffset(long offset)
        {
            Head += offset;
            Tail += offset;
            this._offset = offset;
        }

        public TextLineCoord WithoutOffset()
        {
            return new TextLineCoord(Head - _offset, Tail - _offset, 0);
        }
    }

    /// <summary>
    /// Finds line boundaries in a buffer whose first char sits at the given file offset, and cuts
    /// those lines out. Each line includes its own trailing newline.
    /// </summary>
    static class TextUtils
    {
        public static bool GetLinesPositionsForward(char[] text, long offset, int necessaryCount, out List<TextLineCoord> linePositions, long fileSize)
        {
            // The buffer may not extend past the file length.
            if (offset + text.Length > fileSize)
            {
                throw new Exception("logic error");
            }

            linePositions = new List<TextLineCoord>();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\n')
                {
                    // A new line starts one past the previous tail, which is converted back to a
                    // buffer index first; the first line starts at 0.
                    var head = linePositions.Count > 0 ? (linePositions.Last().WithoutOffset().Tail + 1) : 0;
                    var tail = i;
                    linePositions.Add(new TextLineCoord(head, tail, offset));
                }
                if (linePositions.Count == necessaryCount)
                {
                    return true;
                }
            }

            // Only a buffer that reaches the end of the file turns its unterminated trailing text
            // into a line. For example, "ab\ncd\nef" at offset 0 adds 6..7 after 0..2 and 3..5.
            // Elsewhere the partial line is left for the next, larger buffer.
            var isSegmentContainsEndOfFile = fileSize == offset + text.Length;
            if (isSegmentContainsEndOfFile)
            {
                if (linePositions.IsEmpty())
                {
                    var tail = text.Length - 1;
                    linePositions.Add(new TextLineCoord(0, tail, offset));
                }
                else if (linePositions.Last().WithoutOffset().Tail != (text.Length - 1))
                {
                    var head = linePositions.Last().WithoutOffset().Tail + 1;
                    var tail = text.Length - 1;
                    linePositions.Add(new TextLineCoord(head, tail, offset));
                }
            }

            return linePositions.Count == necessaryCount;
        }

        public static bool GetLinePositionsBackward(char[] text, long offset, int necessaryCount, out List<TextLineCoord> linePositions)
        {
            linePositions = new List<TextLineCoord>();
            // Starts one before the last char, so a newline in the final position ends the first
            // line found instead of creating an empty line after it.
            for (var i = text.Length - 1 - 1; i >= 0; i--)
            {
                if (text[i] == '\n')
                {
                    var head = (i + 1);
                    // The first line found ends at the buffer's end, and each later one ends just
                    // before the head of the line that follows it.
                    var tail = linePositions.Count > 0 ? (linePositions[0].WithoutOffset().Head - 1) : (text.Length - 1);
                    linePositions.Insert(0, new TextLineCoord(head, tail, offset));
                    if (linePositions.Count == necessaryCount)
                    {
                        return true;
                    }
                }
            }

            // At file offset 0, the text before the first newline also forms a line: "ab\ncd\n"
            // gives 0..2 and 3..5. Elsewhere that text waits for the next buffer.
            var isSegmentContainsStartOfFile = offset == 0;
            if (isSegmentContainsStartOfFile)
            {
                if (linePositions.IsEmpty())
                {
                    var tail = text.Length - 1;
                    linePositions.Add(new TextLineCoord(0, tail, offset));
                }
                else if (linePositions[0].WithoutOffset().Head != 0)
                {
                    var head = linePositions[0].WithoutOffset().Head - 1;
                    linePositions.Insert(0, new TextLineCoord(0, head, offset));
                }
            }

            return linePositions.Count == necessaryCount;
        }


        public static List<LineItem> CutTheLines(char[] text, List<TextLineCoord> linePostitions)
        {
            List<LineItem> result = new List<LineItem>();
            foreach (var lineCoord in linePostitions)
            {
                var coordinatesWithoutOffset = lineCoord.WithoutOffset();
                var quantityChars = (int)(coordinatesWithoutOffset.Tail - coordinatesWithoutOffset.Head + 1);
                // Latin1 turns the chars back into the original bytes, which are then decoded as
                // text.
                var line = Encoding.Default.GetString(Encoding.Latin1.GetBytes(text, (int)coordinatesWithoutOffset.Head, quantityChars));
                result.Add(new LineItem(line, lineCoord.Tail));
            }

            return result;
        }
    }
}
