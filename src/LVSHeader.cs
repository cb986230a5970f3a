/*
 * The grid's columns. LVSHeader holds them in display order, gives their total width and the
 * height shared by the header and every row; LVSHeaderItem is one column. Add is the way a host
 * adds a column, so that each column's Index is its place in Items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ListViewCALRALIXControl
{
    /// <summary>
    /// ヘッダー
    /// </summary>
    public class LVSHeader
    {
        /// <summary>
        /// 列（表示順）
        /// </summary>
        public List<LVSHeaderItem> Items = new List<LVSHeaderItem>();

        /// <summary>
        /// ヘッダー及び各行の高さ
        /// </summary>
        public int Height = 24;

        /// <summary>
        /// 全列の幅の合計
        /// </summary>
        public int Width
        {
            get
            {
                return Items.Sum(n => n.Width);
            }
        }

        /// <summary>
        /// 列の追加
        /// </summary>
        /// <param name="Header">見出し</param>
        /// <param name="Width">幅</param>
        /// <param name="TextFormat">文字の配置（Rightで右寄せ）</param>
        /// <param name="TabStop">横移動時にEnter/Tabで止まるか</param>
        /// <returns></returns>
        public LVSHeaderItem Add(string Header, int Width, TextFormatFlags TextFormat = TextFormatFlags.Left, bool TabStop = true)
        {
            var item = new LVSHeaderItem() { Index = Items.Count, Header = Header, Width = Width, TextFormat = TextFormat, TabStop = TabStop };
            Items.Add(item);
            return item;
        }
    }

    /// <summary>
    /// ヘッダー項目（列）
    /// </summary>
    public class LVSHeaderItem
    {
        /// <summary>
        /// LVSHeader.Items内の位置
        /// </summary>
        public int Index { get; internal set; }
        public string Header = string.Empty;
        public int Width = 100;
        /// <summary>
        /// セルの文字描画フラグに追加される
        /// </summary>
        public TextFormatFlags TextFormat = TextFormatFlags.Left;
        public bool TabStop = true;
    }
}
