/*
 * xUnit tests that drive the grid as a user would, through a TestHost's keys, clicks, drags and
 * clipboard. They then read back cell texts, the selection, column widths, colours and the banner.
 * Each test builds its own host in a using block, so no test sees another's edits. Cells are
 * addressed as (column, row), and CellPoint with row -1 aims at the header. The Range helper makes
 * the Shift-extended selection that copy and paste treat as the live range.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ListViewCALRALIXControl;
using Xunit;

public class GridTests
{
    /// <summary>
    /// Banner texts compared verbatim with host.Banner when a copy or paste is refused.
    /// </summary>
    const string MSG_10001 = "複数選択でのコピーはできません。";
    const string MSG_10003 = "複数の範囲への貼り付けはできません。";
    const string MSG_10004 = "領域サイズが異なるため、貼り付けできません。";
    const string MSG_10005 = "貼り付けるサイズが足りないため、貼り付けできません。";
    const string MSG_10007 = "ファイル名欄には、貼り付けできません。";

    /// <summary>Selects (x1, y1) to (x2, y2) as a live Shift range through the keyboard.</summary>
    static void Range(TestHost host, int x1, int y1, int x2, int y2)
    {
        // Assumes x1 <= x2 and y1 <= y2, otherwise a loop runs zero times; Range(host, 3, 0, 4, 1)
        // presses Shift+Right once and Shift+Down once, giving a 2 by 2 block.
        host.Grid.SetCell(x1, y1);
        for (int x = x1; x < x2; x++) { host.Key(Keys.Shift | Keys.Right); }
        for (int y = y1; y < y2; y++) { host.Key(Keys.Shift | Keys.Down); }
    }

    [Fact]
    public void CopyTakesOneCellOrTheLiveRangeAndRefusesSeveralCells()
    {
        using (var host = new TestHost())
        {
            host.Grid.SetCell(3, 0);
            host.Key(Keys.Control | Keys.C);
            Assert.Equal("ABC", host.Clipboard);

            host.Key(Keys.Shift | Keys.Right);
            host.Key(Keys.Shift | Keys.Down);
            host.Key(Keys.Control | Keys.C);
            // Cells of a row are joined by tabs and rows by CRLF, with no break after the last
            // row.
            Assert.Equal("ABC\t文具\r\nABC\t送料", host.Clipboard);

            // The Ctrl-click adds a second selected cell apart from the range; with two areas,
            // copy shows MSG_10001 and leaves the clipboard as it was.
            host.Click(6, 3, Keys.Control);
            host.Clipboard = "kept";
            host.Key(Keys.Control | Keys.C);
            Assert.Equal(MSG_10001, host.Banner);
            Assert.Equal("kept", host.Clipboard);
        }
    }

    [Fact]
    public void PasteFillsTheSelectionOrPlacesABlockByTheRangeShape()
    {
        using (var host = new TestHost())
        {
            // one value into every selected cell
            host.Clipboard = "X";
            Range(host, 3, 0, 4, 1);
            host.Key(Keys.Control | Keys.V);
            // A single value fills every cell of the range, not only the first.
            Assert.Equal(new[] { "X", "X", "X", "X" }, new[] { host.Text(3, 0), host.Text(4, 0), host.Text(3, 1), host.Text(4, 1) });

            // a block from the active cell, which then shows as the selected range
            host.Clipboard = "a\tb\r\nc\td";
            host.Grid.SetCell(5, 0);
            host.Key(Keys.Control | Keys.V);
            Assert.Equal(new[] { "a", "b", "c", "d" }, new[] { host.Text(5, 0), host.Text(6, 0), host.Text(5, 1), host.Text(6, 1) });
            // After a block is placed the selection covers it: 2 by 2 from (5,0) ends at (6,1).
            Assert.Equal(6, host.Grid.SelectedItemsRange.To.X);
            Assert.Equal(1, host.Grid.SelectedItemsRange.To.Y);

            // onto a range of the block's size
            Range(host, 7, 2, 8, 3);
            host.Key(Keys.Control | Keys.V);
            Assert.Equal(new[] { "a", "b", "c", "d" }, new[] { host.Text(7, 2), host.Text(8, 2), host.Text(7, 3), host.Text(8, 3) });

            // a one-row block down a taller range
            host.Clipboard = "x\ty";
            Range(host, 9, 0, 9, 3);
            host.Key(Keys.Control | Keys.V);
            // The one-row block repeats on each of the 4 rows and, being two columns wide, also
            // fills column 10, outside the one-column range.
            Assert.All(Enumerable.Range(0, 4), y => Assert.Equal("x|y", host.Text(9, y) + "|" + host.Text(10, y)));

            // a one-column block across a wider range
            host.Clipboard = "p\r\nq";
            Range(host, 10, 2, 12, 2);
            host.Key(Keys.Control | Keys.V);
            // Likewise the one-column block repeats across columns 10 to 12 and, being two rows
            // tall, reaches row 3.
            Assert.All(Enumerable.Range(10, 3), x => Assert.Equal("p|q", host.Text(x, 2) + "|" + host.Text(x, 3)));
        }
    }

    [Fact]
    public void PasteTakesASpreadsheetBlockAsItsOwnSizeAndAnEmptyCellStaysEmpty()
    {
        using (var host = new TestHost())
        {
            // PasteData drops the trailing CRLF, so this is a one-row, two-column block.
            host.Clipboard = "m\tn\r\n";
            host.Grid.SetCell(5, 2);
            host.Key(Keys.Control | Keys.V);
            Assert.Equal("m|n|", host.Text(5, 2) + "|" + host.Text(6, 2) + "|" + host.Text(5, 3));

            host.Grid.SetCell(7, 0);
            host.Key(Keys.Control | Keys.C);
            host.Grid.SetCell(8, 0);
            host.Key(Keys.Control | Keys.V);
            // The copied text comes back through PasteData.Value, which reads the NUL that Copy
            // writes for an empty cell as an empty string.
            Assert.Equal("", host.Text(8, 0));
        }
    }

    [Fact]
    public void PasteRefusalsShowTheirBannerAndWriteNothing()
    {
        using (var host = new TestHost())
        {
            // Snapshot of every cell's text, row by row, to show at the end that none of the
            // refused pastes wrote anything.
            Func<string> all = () => string.Join("|", host.Grid.Items.SelectMany(r => r.SubItems.Select(c => c.Text)));
            string before = all();

            host.Clipboard = "a\tb\r\nc\td";
            Range(host, 3, 0, 4, 1);
            // The added cell lies outside the 2 by 2 range, making two areas.
            host.Click(6, 3, Keys.Control);
            host.Key(Keys.Control | Keys.V);
            Assert.Equal(MSG_10003, host.Banner);

            // A 2 by 3 range against a 2 by 2 block matches neither the block's size nor a one-row
            // or one-column repeat.
            Range(host, 3, 0, 4, 2);
            host.Key(Keys.Control | Keys.V);
            Assert.Equal(MSG_10004, host.Banner);

            // Column 12 is the last of the 13, so a two-column block from here would need a column
            // 13.
            host.Grid.SetCell(12, 0);
            host.Key(Keys.Control | Keys.V);
            Assert.Equal(MSG_10005, host.Banner);

            host.Clipboard = "one";
            // Column 0 is the file-name column, refused even for a single value.
            host.Grid.SetCell(0, 1);
            host.Key(Keys.Control | Keys.V);
            Assert.Equal(MSG_10007, host.Banner);

            Assert.Equal(before, all());
        }
    }

    [Fact]
    public void HeaderClickSortsByThatColumnAndTheNextClickTheOtherWay()
    {
        using (var host = new TestHost())
        {
            Func<int, string> column = x => string.Join(",", host.Grid.Items.Select(r => r.SubItems[x].Text));

            host.Click(host.CellPoint(2, -1));
            // Money sorts by number; as text, "1,500" and "22,000" would come before "300" and
            // "880".
            Assert.Equal("300,880,1,500,22,000", column(2));
            host.Click(host.CellPoint(2, -1));
            Assert.Equal("22,000,1,500,880,300", column(2));

            host.Click(host.CellPoint(3, -1));
            // A first click on another column sorts ascending, and sorting clears the cell
            // selection.
            Assert.Equal("ABC,ABC,DEF,XYZ", column(3));
            Assert.Empty(host.Grid.SelectedItems);
        }
    }

    [Fact]
    public void FileColumnSortKeepsTheLineOrderOfRowsThatShareAFile()
    {
        // The assertions over all Items need these 17 lines of a.jpg to be the only rows.
        using (var host = new TestHost(false))
        {
            // The summaries first sort the file's lines 0–16 into this order.
            int[] order = { 0, 12, 4, 1, 5, 2, 6, 13, 16, 7, 9, 11, 3, 14, 8, 10, 15 };
            for (int line = 0; line < order.Length; line++)
            {
                host.AddRow("a.jpg", "r" + line, "", "2030-03-04", "100", "ABC", "s" + Array.IndexOf(order, line).ToString("00"));
            }
            host.Grid.ItemAddEnd();

            host.Click(host.CellPoint(4, -1));
            Assert.Equal(order, host.Grid.Items.Select(r => r.DataIndex));
            host.Click(host.CellPoint(0, -1));
            // All file names are equal, so the order comes from DataIndex, the line order in the
            // file, not from the summary sort just before.
            Assert.Equal(Enumerable.Range(0, order.Length), host.Grid.Items.Select(r => r.DataIndex));
        }
    }

    [Fact]
    public void DragOnAColumnEdgeResizesIt()
    {
        using (var host = new TestHost())
        {
            // Drags from offset TestHost.Width in header cell 1 to 40 px further right.
            host.Drag(host.CellPoint(1, -1, TestHost.Width), host.CellPoint(1, -1, TestHost.Width + 40));
            Assert.Equal(TestHost.Width + 40, host.Grid.Header.Items[1].Width);
            // The panel is kept 5 px wider than the sum of the column widths.
            Assert.Equal(host.Grid.Header.Width + 5, host.Panel.Width);
        }
    }

    [Fact]
    public void DoubleClickOnAColumnEdgeFitsTheColumnItMeasured()
    {
        using (var host = new TestHost())
        {
            var g = host.Grid;
            // The widest text in column x, measured with the grid's base font, plus 4 px.
            Func<int, int> widest = x =>
            {
                using (var graphics = host.Panel.CreateGraphics())
                {
                    return g.Items.Max(r => TextRenderer.MeasureText(graphics, r.SubItems[x].Text, host.Field<Font>("font_Base")).Width) + 4;
                }
            };

            // The column after column 3 is nearly hidden, so the grip on column 3's edge is its.
            g.Header.Items[4].Width = 3;
            // The double-click lands on column 3's last pixel, yet column 4 is fitted and column 3
            // keeps TestHost.Width.
            host.DoubleClick(host.CellPoint(3, -1, TestHost.Width - 1));
            Assert.Equal(widest(4), g.Header.Items[4].Width);
            Assert.Equal(TestHost.Width, g.Header.Items[3].Width);

            // Column 0 reserves the icon width, whichever row holds the widest name.
            g.Items[2].SubItems[0].Text = "b_12345.jpg";
            g.Items[3].SubItems[0].Text = "c_123456.jpg";
            // Expects the widest name plus 4 px from widest, plus 16 more.
            host.DoubleClick(host.CellPoint(0, -1, TestHost.Width0 - 1));
            Assert.Equal(widest(0) + 16, g.Header.Items[0].Width);
        }
    }

    [Fact]
    public void EnterAndTabWalkTabStopColumnsAndRightAlignedColumnsEditRightAligned()
    {
        using (var host = new TestHost())
        {
            var g = host.Grid;
            g.EnterMode = ListViewCALRALIX.EnterDirection.Horizontal;
            // Tab stops remain at columns 0, 1, 2 and 5.
            foreach (var item in g.Header.Items.Where(n => n.Index >= 3 && n.Index != 5)) { item.TabStop = false; }

            host.Click(1, 0);
            host.Key(Keys.Return);
            // In Horizontal mode Enter moves right, here from column 1 to column 2.
            Assert.Equal(2, g.SelectedItems[0].X);
            host.Type(0xFF09); // Tab
            // Tab skips columns 3 and 4, which are not tab stops.
            Assert.Equal(5, g.SelectedItems[0].X);
            host.Key(Keys.Shift | Keys.Tab);
            Assert.Equal(2, g.SelectedItems[0].X);
            host.Key(Keys.Tab);
            host.Key(Keys.Return);
            // From column 5, the last tab stop, Enter wraps to column 0 of the next row, passing
            // over columns 6 to 12.
            Assert.Equal(new Point(0, 1), new Point(g.SelectedItems[0].X, g.SelectedItems[0].Y));

            g.SetCell(2, 0);
            host.Key(Keys.F2);
            // The editor takes the column's alignment: right for column 2, left for column 3.
            Assert.Equal(HorizontalAlignment.Right, host.Editor.TextAlign);
            host.Key(Keys.Escape);
            g.SetCell(3, 0);
            host.Key(Keys.F2);
            Assert.Equal(HorizontalAlignment.Left, host.Editor.TextAlign);
        }
    }

    [Fact]
    public void MoneyEditorTakesDigitsMinusAndCommasOnly()
    {
        using (var host = new TestHost())
        {
            host.Click(2, 3);
            host.Type(0xFFBF); // F2
            Assert.True(host.Editor.IsMoney);
            host.Type('1', 'a', '-', 'Z', ',', '2');
            // EditSp drops a and Z; 1, the minus sign, the comma and 2 are appended to the cell's
            // 880.
            Assert.Equal("8801-,2", host.Editor.Text);
            host.Type(0xFF0D); // Enter
            // Enter stores the editor text as typed, commas and minus sign included.
            Assert.Equal("8801-,2", host.Text(2, 3));
        }
    }

    [Fact]
    public void PaletteAndOtherColourDialogColourTheSelectedCells()
    {
        using (var host = new TestHost())
        {
            Range(host, 3, 1, 4, 2);
            // This click on the range's corner opens the context menu while the 2 by 2 range stays
            // selected.
            host.Click(host.CellPoint(4, 2), Keys.None, 3);
            var menu = host.Field<ContextMenuStrip>("contextMenu");
            Assert.True(menu.Visible);
            var palette = (ControlColor)menu.Items.OfType<ToolStripControlHost>().Single().Control;
            // x = 3 + 21 + 9 = 33 lies in swatch 1, which spans 24 to 42 (GAP 3 plus one step of
            // SWATCH 18 and GAP 3), and y = 12 lies in 3 to 21; swatch 0 is white, swatch 1 is
            // not.
            host.Click(palette.PointToScreen(new Point(3 + 21 + 9, 12)));
            Assert.False(menu.Visible);
            var picked = palette.SelectedColor;
            Assert.NotEqual(Color.White, picked);
            // Cells (3,1) and (4,2), corners of the range, take the colour, while (3,0) outside it
            // stays white.
            Assert.All(new[] { host.Grid.Items[1].SubItems[3], host.Grid.Items[2].SubItems[4] }, c => Assert.Equal(picked, c.BackColor));
            Assert.Equal(Color.White, host.Grid.Items[0].SubItems[3].BackColor);

            // The dialog opens modal; its OK button takes the colour it shows.
            var timer = new Timer() { Interval = 300 };
            // ShowDialog blocks until the dialog closes, so this timer is started before the menu
            // click; it ticks inside the dialog's message loop, finds the other form's OK button
            // and presses it.
            timer.Tick += (s, e) =>
            {
                var ok = Application.OpenForms.Cast<Form>().Where(f => f != host.Form).SelectMany(f => f.Controls.OfType<Button>()).FirstOrDefault(b => b.Text == "OK");
                if (ok != null) { timer.Stop(); ok.PerformClick(); }
            };
            timer.Start();
            host.ClickMenu("ContextOtherColor");
            // A ColorDialog starts on black unless set; ToArgb is compared because Color equality
            // also checks whether a colour is a named one.
            Assert.Equal(Color.Black.ToArgb(), host.Grid.Items[2].SubItems[4].BackColor.ToArgb());
        }
    }
}
