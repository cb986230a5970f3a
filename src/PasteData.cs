/*
 * Clipboard text read as a block of cells: rows split on CRLF or LF, columns on tabs. The one
 * line break that spreadsheets put after the last row makes no row, and the NUL that Copy writes
 * for an empty cell reads back as an empty cell.
 */
using System.Collections.Generic;
using System.Linq;

namespace ListViewCALRALIXControl
{
    /// <summary>
    /// 貼り付けデータ
    /// </summary>
    public class PasteData
    {
        private List<string[]> rows = new List<string[]>();

        public PasteData(string text)
        {
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            int count = lines.Length;
            if (count > 1 && lines[count - 1] == string.Empty)
            {
                count--;
            }
            for (int i = 0; i < count; i++)
            {
                rows.Add(lines[i].Split('\t'));
            }
        }

        /// <summary>
        /// 列数（最も長い行の列数）
        /// </summary>
        public int Length
        {
            get
            {
                return rows.Max(n => n.Length);
            }
        }

        /// <summary>
        /// 行数
        /// </summary>
        public int Count
        {
            get
            {
                return rows.Count;
            }
        }

        /// <summary>
        /// セルの値（行が短い場合は空文字）
        /// </summary>
        public string Value(int x, int y)
        {
            if (x >= rows[y].Length || rows[y][x] == "\0")
            {
                return string.Empty;
            }
            return rows[y][x];
        }
    }
}
