using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Swift.Utils.Extensions;

namespace Valnevia.Swift.LogViewer.LineReader
{

    internal static class TextUtils
    {

        /// <summary>
        /// Scans a chunk read forward from offset and collects line coordinates relative to the
        /// chunk, stopping once necessaryCount lines are found. Returns true only when exactly that
        /// many were collected.
        /// </summary>
        public static bool GetLinesPositionsForward(IReadOnlyList<char> text, long offset, int necessaryCount, out List<TextLineCoord> linePositions, long fileSize)
        {

            // The chunk must lie inside the file; a chunk running past fileSize means the caller
            // computed offset or length wrongly.
            if(offset + text.Count > fileSize)
            {
                throw new Exception("logic error");
            }

            linePositions = new List<TextLineCoord>();

            // проход вставленного куска текста на наличие \n
            for (int i = 0; i < text.Count; i++)
            {

                // A line ends at its '\n', so the newline is included in the line's range.
                // Example: "ab\ncd\n" yields 0..2 and 3..5.
                if (text[i] == '\n')
                {
                    // НАЧАЛО строки
                    long head = linePositions.Count > 0 ?
                        (linePositions.Last().WithoutOffset()).Tail + 1 // ноль учитывается
                        : 0; // с самого начало текста
                    // КОНЕЦ строки
                    long tail = i;
                    // линия
                    linePositions.Add(new TextLineCoord(head, tail, offset));
                }

                // ранний выход
                if (linePositions.Count == necessaryCount)
                    return true;
            }

            // A trailing piece without '\n' counts as a line only at end of file; otherwise it may
            // be an incomplete line that continues in the next chunk.
            if (fileSize == offset + text.Count) // достигнут конец файла
            {
                // With no '\n' at all the whole chunk is one line; on an empty chunk this gives
                // Tail -1.
                if (linePositions.IsEmpty()) // \n небыло обнаружено,
                {
                    long head2 = 0; // провоцируется ситуация когда
                    long tail2 = text.Count - 1; // text.Count != 0
                    linePositions.Add(new TextLineCoord(head2, tail2, offset));
                }
                else if (linePositions.Last().WithoutOffset().Tail != text.Count - 1)
                {
                    // если в конце файла нет \n
                    long head2 = linePositions.Last().WithoutOffset().Tail + 1;
                    long tail2 = text.Count - 1;
                    linePositions.Add(new TextLineCoord(head2, tail2, offset));
                }
            }

            return linePositions.Count == necessaryCount;
        }

        /// <summary>
        /// Scans a chunk read backward, inserting lines at the front so the list stays in file
        /// order. A line's head is the character after the previous '\n'.
        /// </summary>
        public static bool GetLinePositionsBackward(IReadOnlyList<char> text, long offset, int necessaryCount, out List<TextLineCoord> linePositions)
        {

            linePositions = new List<TextLineCoord>();

            // -1 нужно потому, что в put-е в конец добавляется \n,
            // -1 нужно, т.к file лучше не читать последний символ не будет \n,
            // поскольку последняя строка считывается уже после достижения конца файла
            for (int i = text.Count - 1 - 1; i >= 0; i--)
            {

                if (text[i] == '\n')
                {
                    long head = i + 1;
                    // The first line found runs to the chunk's end; each later one ends just
                    // before the head of the line found before it.
                    long tail = linePositions.Count > 0 ?
                        linePositions[0].WithoutOffset().Head - 1
                        : text.Count - 1;
                    linePositions.Insert(0, new TextLineCoord(head, tail, offset));
                    if (linePositions.Count == necessaryCount)
                    {
                        return true;
                    }
                }

            }

            // Only at the file start is the leading piece a whole line; elsewhere its head lies in
            // an earlier chunk.
            if (offset == 0) // достигнуто начало файла
            {
                if (linePositions.IsEmpty()) // \n небыло обнаружено,
                {
                    long head2 = 0; // провоцируется ситуация когда
                    long tail2 = text.Count - 1; // text.Count != 0
                    linePositions.Add(new TextLineCoord(head2, tail2, offset));
                }
                else if (linePositions[0].WithoutOffset().Head != 0)
                {
                    // если в начале файла нет \n
                    long head2 = 0;
                    long tail2 = linePositions[0].WithoutOffset().Head - 1;
                    linePositions.Insert(0, new TextLineCoord(head2, tail2, offset));
                }
            }

            return linePositions.Count == necessaryCount;
        }

        /// <summary>
        /// Turns coordinates into strings; each LineItem keeps item.Tail, the coordinate with
        /// offset, as its position.
        /// </summary>
        public static List<LineItem> CutTheLines(IReadOnlyList<char> text, List<TextLineCoord> linePostitions)
        {
            List<LineItem> lines = new();

            foreach (var item in linePostitions)
            {
                var coord = item.WithoutOffset();
                // Inclusive range, hence +1: Head 3, Tail 5 gives length 3.
                int lenght = (int)(coord.Tail - coord.Head + 1);
                string line = new(text.Skip((int)coord.Head).Take(lenght).ToArray());
                lines.Add(new LineItem(line, item.Tail));
            }

            return lines;
        }
    }
}
