/*
 * Sends real clicks and a drag through TestHost and checks the selection model. A click selects
 * one cell, and Shift extends a range from it. Ctrl adds a separate cell while the range moves to
 * SelectedItemsRangeList, and a drag replaces everything with one range.
 */
using System.Windows.Forms;
using ListViewCALRALIXControl;
using Xunit;

public class SelectionTests
{
    [Fact]
    public void ClickShiftClickCtrlClickAndDragSelectCells()
    {
        using (var host = new TestHost())
        {
            int ranges = 0;
            double? sum = null;
            var g = host.Grid;
            // Each range change records the selection's money sum at that moment.
            g.RangeChangeEvent += (s, e) => { ranges++; sum = g.MoneyCalc(); };

            host.Click(3, 2);
            Assert.Single(g.SelectedItems);
            Assert.Equal(3, g.SelectedItems[0].X);
            Assert.Equal(2, g.SelectedItems[0].Y);

            // Shift-clicking (1, 0) from (3, 2) gives From at the top left and To at the bottom
            // right. The sum covers column 2 of rows 0 to 2.
            host.Click(1, 0, Keys.Shift);
            Assert.Equal(1, g.SelectedItemsRange.From.X);
            Assert.Equal(0, g.SelectedItemsRange.From.Y);
            Assert.Equal(3, g.SelectedItemsRange.To.X);
            Assert.Equal(2, g.SelectedItemsRange.To.Y);
            Assert.Equal(1, ranges);
            Assert.Equal(1500 + 300 + 22000, sum);

            host.Click(5, 3, Keys.Control);
            Assert.Equal(2, g.SelectedItems.Count);
            Assert.Single(g.SelectedItemsRangeList);
            Assert.False(g.IsSingleSelect());

            // Dragging up and left from (4, 3) to (2, 1) still gives From (2, 1) and To (4, 3).
            host.Drag(host.CellPoint(4, 3), host.CellPoint(2, 1));
            Assert.Single(g.SelectedItems);
            Assert.Empty(g.SelectedItemsRangeList);
            Assert.Equal(2, g.SelectedItemsRange.From.X);
            Assert.Equal(1, g.SelectedItemsRange.From.Y);
            Assert.Equal(4, g.SelectedItemsRange.To.X);
            Assert.Equal(3, g.SelectedItemsRange.To.Y);
            Assert.True(ranges >= 2);
        }
    }
}
