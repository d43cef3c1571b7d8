/*
 * Keeps the coordinates of the lines on screen, in file order, capped at a given count. Lines read
 * below are appended and lines read above are prepended, and each add trims from the opposite end.
 * While the list is empty, a stored anchor offset tells the reader where to start.
 */
using System.Collections.Generic;
using System.Linq;
using Valnevia.Swift.Utils.Extensions;

namespace Valnevia.Swift.LogViewer.LineReader
{
    class FrameOfLines
    {
        private int _size;
        /// <summary>
        /// Anchor set by SetNewPosition, used only while the list is empty.
        /// </summary>
        private long? _newPosition;
        private readonly LinkedList<TextLineCoord> _frame = new();

        public FrameOfLines(int size) => _size = size;

        public void Append(IEnumerable<TextLineCoord> lines)
        {
            foreach (var item in lines)
            {
                _frame.AddLast(item);
            }
            CutOffHead();
        }

        public void Prepend(IEnumerable<TextLineCoord> lines)
        {
            var newLinesCount = lines.Count();
            // Adding from the last element back to the first leaves the new lines at the front in
            // their original order.
            for (int i = newLinesCount - 1; i >= 0; i--)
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
        /// 'head' указывает на '\n'
        /// </summary>   
        public long GetTailOfLastLine()
        {
            if (_frame.IsEmpty())
            {
                // Returns anchor - 1 so that the reader's tail + 1 rule starts forward reading at
                // the anchor itself; throws if no anchor was ever set.
                return _newPosition - 1 ?? throw new System.Exception("прежде чем читать, нужно проинициализировать");
            }
            return _frame.Last().Tail;
        }

        /// <summary>
        /// 'head' указывает на '\n'
        /// </summary>
        public long GetHeadOfFirstLine()
        {
            if (_frame.IsEmpty())
            {
                return _newPosition + 1 ?? throw new System.Exception("прежде чем читать, нужно проинициализировать");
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

        private void CutOffHead()
        {
            // Runs Count - size times; for example, size 3 with 5 entries removes the two oldest.
            for (int i = _size - _frame.Count; i < 0; i++)
            {
                _frame.RemoveFirst();
            }
        }

        private void CutOffTail()
        {
            for (int i = _size - _frame.Count; i < 0; i++)
            {
                _frame.RemoveLast();
            }
        }
    }
}
