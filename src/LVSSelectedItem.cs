/*
 * Cell positions for the selection: LVSSelectedItem is one cell, LVSSelectedItemComparer compares
 * two by position, and LVSSelectedItemRange is a rectangle of cells, kept with From at the
 * top-left and To at the bottom-right whichever way SetFromTo is given the corners.
 */
using System;
using System.Collections.Generic;

namespace ListViewCALRALIXControl
{
    /// <summary>
    /// 選択セル
    /// </summary>
    public class LVSSelectedItem
    {
        public int X;
        public int Y;

        public LVSSelectedItem(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>
    /// 選択セルの比較（位置が同じなら等しい）
    /// </summary>
    public class LVSSelectedItemComparer : IEqualityComparer<LVSSelectedItem>
    {
        public bool Equals(LVSSelectedItem a, LVSSelectedItem b)
        {
            if (a == null || b == null)
            {
                return a == b;
            }
            return a.X == b.X && a.Y == b.Y;
        }

        public int GetHashCode(LVSSelectedItem item)
        {
            return (item.X * 397) ^ item.Y;
        }
    }

    /// <summary>
    /// 範囲選択
    /// </summary>
    public class LVSSelectedItemRange
    {
        /// <summary>
        /// 左上
        /// </summary>
        public LVSSelectedItem From;
        /// <summary>
        /// 右下
        /// </summary>
        public LVSSelectedItem To;

        /// <summary>
        /// 範囲の変更
        /// </summary>
        public event EventHandler RangeChangeEvent;

        public LVSSelectedItemRange() : this(new LVSSelectedItem(0, 0), new LVSSelectedItem(0, 0))
        {
        }

        public LVSSelectedItemRange(LVSSelectedItem from, LVSSelectedItem to)
        {
            From = from;
            To = to;
        }

        /// <summary>
        /// 2つのセルを角とする範囲を設定
        /// </summary>
        /// <param name="IsNew">新しい範囲の開始（範囲が同じでも変更を通知する）</param>
        public void SetFromTo(int x1, int y1, int x2, int y2, bool IsNew)
        {
            int fx = Math.Min(x1, x2);
            int fy = Math.Min(y1, y2);
            int tx = Math.Max(x1, x2);
            int ty = Math.Max(y1, y2);
            bool changed = From.X != fx || From.Y != fy || To.X != tx || To.Y != ty;
            From.X = fx;
            From.Y = fy;
            To.X = tx;
            To.Y = ty;
            if (changed || IsNew)
            {
                RangeChangeEvent?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
