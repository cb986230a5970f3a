/*
 * Drives a ListViewCALRALIX through TestHost, which loads four rows over three files: r1 for
 * a.jpg, its child r1-1, then i1 for b.jpg and r3 for c.jpg. Each test changes the grid by key,
 * context menu, mouse or direct call, and checks the FileChangeData items that SaveEvent
 * delivered. Flush calls SaveComplete before it copies the delivered list, so assertions read what
 * was saved, not what was queued. Later tests cover how the save loop batches changes and fails,
 * find and replace, money sums over a selection, row reset, and CellData's number parsing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ListViewCALRALIXControl;
using Xunit;

public class ModelTests
{
    [Fact]
    public void LoadedRowsShareTheirFileAndRecordAndQueueNothing()
    {
        using (var host = new TestHost())
        {
            var rows = host.Grid.Items;
            // Inserting d.jpg at index 1 moves the child r1-1 to index 2, so the checks below
            // compare index 0 (r1) with index 2.
            host.Grid.ItemsInsert(1, host.Params("d.jpg", "d1"), TestHost.Cells("d.jpg"));
            Assert.Equal("a.jpg,d.jpg,a.jpg,b.jpg,c.jpg", string.Join(",", rows.Select(r => r.Text)));

            // Rows of one file share a CalralixFile object, and a child row shares its parent's
            // record object, so the two rows see the same state.
            Assert.Same(rows[0].CalralixFile, rows[2].CalralixFile);
            Assert.NotSame(rows[0].CalralixFile, rows[3].CalralixFile);
            Assert.Same(rows[0].CalralixFileRecord, rows[2].CalralixFileRecord);
            Assert.True(rows[2].IsChild);
            Assert.False(rows[0].IsChild);
            // FilePath is the full path in the host's temp folder, not the displayed name.
            Assert.Equal(Path.Combine(host.Folder, "a.jpg"), rows[2].FilePath);
            // Adding and inserting rows queues no saves.
            Assert.Empty(host.Flush());

            // F7 on the child row at column 3, row 2 clears IsOutputCSV as read through the parent
            // row at index 0.
            host.Grid.SetCell(3, 2);
            host.Key(Keys.F7);
            Assert.False(rows[0].IsOutputCSV);
        }
    }

    [Fact]
    public void EveryCellEditRaisesValueChangeAndReachesSaveEvent()
    {
        using (var host = new TestHost())
        {
            var g = host.Grid;
            var senders = new List<object>();
            // Keeps every ValueChange sender. The final count of 11 covers all the edit paths
            // below together.
            g.ValueChange += (s, e) => senders.Add(s);
            // Each call flushes again, so the newest item is always the change just made.
            Func<FileChangeData> last = () => host.Flush().Last();

            // Column 4 of row 1 is r1-1's summary cell. F2 opens the editor, and Return sent to
            // the editor commits the text.
            g.SetCell(4, 1);
            host.Key(Keys.F2);
            host.Editor.Text = "交通費";
            host.Key(Keys.Return, true);
            var edit = last();
            Assert.Equal(FileChangeKind.Cell, edit.Kind);
            Assert.Equal(Path.Combine(host.Folder, "a.jpg"), edit.FilePath);
            Assert.Equal("r1-1", edit.UID);
            Assert.Equal(4, edit.Column);
            Assert.Equal("交通費", edit.Value);
            // The event's sender is the edited row itself.
            Assert.Same(g.Items[1], senders.Single());

            // Pasting at (5, 3) writes row r3, column 5. Delete then saves a change with an empty
            // value for the same cell.
            host.Clipboard = "pasted";
            g.SetCell(5, 3);
            host.Key(Keys.Control | Keys.V);
            Assert.Equal("r3/5/pasted", $"{last().UID}/{last().Column}/{last().Value}");

            host.Key(Keys.Delete);
            Assert.Equal("r3/5/", $"{last().UID}/{last().Column}/{last().Value}");

            g.SetCell(3, 2);
            // Replace rewrites i1's company cell and saves it like a typed edit.
            g.Replace("XYZ", "XYZ商事", false);
            Assert.Equal("i1/3/XYZ商事", $"{last().UID}/{last().Column}/{last().Value}");

            // Setting the text directly gives DateConvert a two-digit year. 90-1-5 is saved as
            // 1990-1-5 in column 1.
            g.Items[2].SubItems[1].Text = "90-1-5";
            g.SetCell(1, 2);
            g.DateConvert(1);
            Assert.Equal("i1/1/1990-1-5", $"{last().UID}/{last().Column}/{last().Value}");

            // The full-width letters and digits come back half-width as ABC123.
            g.Items[3].SubItems[4].Text = "ＡＢＣ１２３";
            g.KatakanaHalf();
            Assert.Equal("r3/4/ABC123", $"{last().UID}/{last().Column}/{last().Value}");

            // The new name joins r3's date without dashes (20300312), its company DEF and its
            // amount 880.
            g.FileNameConvert();
            Assert.Equal("r3/0/20300312_DEF_880.jpg", $"{last().UID}/{last().Column}/{last().Value}");
            Assert.Equal(11, senders.Count);
        }
    }

    [Fact]
    public void OutputAndRegistrationFlagsReachSaveEventWithTheRecordColour()
    {
        using (var host = new TestHost())
        {
            var g = host.Grid;
            // With IsCSVChangeColor on, each output flag change also saves a Color change. That is
            // why a Color entry follows each OutputCSV entry below.
            g.IsCSVChangeColor = true;
            g.SetCell(2, 2);
            // i1 starts with output off and registration on. F6 turns output on and F9 turns
            // registration off, and the two menu items reverse both.
            host.Key(Keys.F6);
            host.Key(Keys.F9);
            Assert.True(g.Items[2].IsOutputCSV);
            Assert.False(g.Items[2].IsRegistrationNumber);
            host.ClickMenu("ContextNoOutput");
            host.ClickMenu("ContextRegistNum");
            Assert.False(g.Items[2].IsOutputCSV);
            Assert.True(g.Items[2].IsRegistrationNumber);

            var saved = host.Flush();
            Assert.All(saved, d => Assert.Equal("i1", d.UID));
            Assert.Equal(string.Join(",", new[] { FileChangeKind.OutputCSV, FileChangeKind.Color, FileChangeKind.RegistrationNumber, FileChangeKind.OutputCSV, FileChangeKind.Color, FileChangeKind.RegistrationNumber }), string.Join(",", saved.Select(d => d.Kind)));
            Assert.Equal(new[] { true, false }, saved.Where(d => d.Kind == FileChangeKind.OutputCSV).Select(d => d.OutputCSV));
            // DefOnColor is saved when output goes on and DefOffColor when it goes off.
            Assert.Equal(new[] { g.DefOnColor, g.DefOffColor }, saved.Where(d => d.Kind == FileChangeKind.Color).Select(d => d.Color));
            Assert.Equal(new[] { false, true }, saved.Where(d => d.Kind == FileChangeKind.RegistrationNumber).Select(d => d.IsRegistrationNumber));
        }
    }

    [Fact]
    public void CtrlIAddsAChildRowAndCtrlDRemovesItAndTheFileSortKeepsRootsFirst()
    {
        using (var host = new TestHost())
        {
            var g = host.Grid;
            g.SetCell(4, 0);
            host.Key(Keys.Control | Keys.I);
            var added = g.Items[1];
            Assert.Equal(new[] { "a.jpg", "2030-03-04", "", "ABC", "" }, added.SubItems.Take(5).Select(c => c.Text));
            Assert.Equal("r1", added.ParentUID);
            Assert.Same(g.Items[0].CalralixFileRecord, added.CalralixFileRecord);
            Assert.Equal(1, g.SelectedItems[0].Y);
            var insert = host.Flush().Single();
            Assert.Equal(FileChangeKind.RecordInsert, insert.Kind);
            // The RecordInsert carries the new UID, r1 as RecordID, the copied date and company,
            // and the two flags.
            Assert.Equal(added.UID + "/r1/2030-03-04/ABC/True/False", $"{insert.UID}/{insert.RecordID}/{insert.Date}/{insert.Pay}/{insert.OutputCSV}/{insert.IsRegistrationNumber}");

            // Two clicks on the file-name header leave the rows in c, b, a order. r1 still comes
            // ahead of its two children.
            host.Click(host.CellPoint(0, -1));
            host.Click(host.CellPoint(0, -1));
            Assert.Equal("r3,i1,r1," + added.UID + ",r1-1", string.Join(",", g.Items.Select(r => r.UID)));

            // Row 3 is the added child after the sort, so Ctrl+D removes it and saves a
            // RecordDelete with its UID.
            g.SetCell(0, 3);
            host.Key(Keys.Control | Keys.D);
            Assert.Equal("r3,i1,r1,r1-1", string.Join(",", g.Items.Select(r => r.UID)));
            var delete = host.Flush().Last();
            Assert.Equal(FileChangeKind.RecordDelete + "/" + added.UID, delete.Kind + "/" + delete.UID);
        }
    }

    [Fact]
    public void ImageSettingChangeIsReadBackAndSaved()
    {
        using (var host = new TestHost())
        {
            host.Grid.SetCell(1, 1);
            // Stores scale 150 and rotation 90 for the selected row's file. ImageSettings reads
            // them back by the row's Hash, and one ImageSetting change with the file path is
            // saved.
            host.Grid.ImageSettingChange(150, 90);
            int scale = 0, rotate = 0;
            host.Grid.ImageSettings(host.Grid.Items[0].Hash, ref scale, ref rotate);
            Assert.Equal(new[] { 150, 90 }, new[] { scale, rotate });
            var saved = host.Flush().Single();
            Assert.Equal($"ImageSetting/{Path.Combine(host.Folder, "a.jpg")}/150/90", $"{saved.Kind}/{saved.FilePath}/{saved.ImageScale}/{saved.ImageRotate}");
        }
    }

    [Fact]
    public void RenamingARowWhoseFileIsGoneShowsTheWarningAndSavesNothing()
    {
        using (var host = new TestHost())
        {
            // With b.jpg gone from disk, renaming i1 or its new child shows the banner and leaves
            // the cell as b.jpg.
            File.Delete(Path.Combine(host.Folder, "b.jpg"));
            host.Grid.SetCell(0, 2);
            host.Key(Keys.Control | Keys.I); // row 3: a child row of b.jpg
            foreach (int y in new[] { 2, 3 })
            {
                host.Grid.SetCell(0, y);
                host.Key(Keys.F2);
                host.Editor.Text = "new.jpg";
                host.Key(Keys.Return, true);
                Assert.Equal("ファイルが削除、または移動されています。", host.Banner);
                Assert.Equal("b.jpg", host.Text(0, y));
            }

            // A direct edit still saves, so this c.jpg rename is the only Cell change, which shows
            // the refused renames saved nothing.
            host.Grid.Items[4].SubItems[0].Text = "c2.jpg";
            Assert.Equal("r3/0/c2.jpg", string.Join(",", host.Flush().Where(d => d.Kind == FileChangeKind.Cell).Select(d => $"{d.UID}/{d.Column}/{d.Value}")));
        }
    }

    [Fact]
    public void ManyQueuedChangesAreDeliveredGroupedPerFileAndEndDeliversTheRest()
    {
        var host = new TestHost();
        try
        {
            var g = host.Grid;
            var hold = new ManualResetEventSlim();
            var entered = new ManualResetEventSlim();
            // The handler signals entered, then blocks for up to 5 seconds. This keeps the save
            // loop busy on "first" while the loop below queues 60 more changes.
            g.SaveEvent += (s, e) => { entered.Set(); hold.Wait(5000); };

            // While the first change is being saved, 60 more are queued.
            g.Items[0].SubItems[5].Text = "first";
            Assert.True(entered.Wait(5000));
            for (int i = 0; i < 30; i++)
            {
                g.Items[0].SubItems[6].Text = "a" + i;
                g.Items[3].SubItems[6].Text = "c" + i;
            }
            hold.Set();
            // The total is 1 change plus 60 queued ones.
            Assert.Equal(61, host.Flush().Count);
            lock (host.Saved)
            {
                // Only the two batches sent after the hold have several items. Each batch has one
                // file path, and r1's batch keeps the order a0 to a29.
                var batch = host.Batches.Where(b => b.Count > 1).ToList();
                Assert.Equal(2, batch.Count);
                Assert.All(batch, b => Assert.Single(b.Select(d => d.FilePath).Distinct()));
                Assert.Equal(Enumerable.Range(0, 30).Select(i => "a" + i), batch.Single(b => b[0].UID == "r1").Select(d => d.Value));
            }

            // Reset makes the next save block again. End, called after Set, returns with SaveTask
            // completed and x and y delivered after the first 61.
            hold.Reset();
            g.Items[1].SubItems[6].Text = "x";
            g.Items[2].SubItems[6].Text = "y";
            hold.Set();
            g.ListViewCALRALIXEnd();
            Assert.True(g.SaveTask.IsCompleted);
            Assert.Equal(new[] { "x", "y" }, host.Saved.Skip(61).Select(d => d.Value));
        }
        finally
        {
            host.Dispose();
        }
    }

    [Fact]
    public void ASaveThatThrowsEndsTheSaveLoopAndSaveCompleteRethrowsIt()
    {
        var host = new TestHost();
        try
        {
            // Every save throws. SaveComplete runs on a worker, so a hang shows up as the 5-second
            // timeout, and its task ends faulted with the IOException inside.
            host.Grid.SaveEvent += (s, e) => { throw new IOException("disk full"); };
            host.Grid.Items[0].SubItems[5].Text = "x";
            var complete = System.Threading.Tasks.Task.Run(() => host.Grid.SaveComplete());
            Assert.True(((IAsyncResult)complete).AsyncWaitHandle.WaitOne(5000));
            Assert.IsType<IOException>(complete.Exception.Flatten().InnerException);
        }
        finally
        {
            // Dispose calls ListViewCALRALIXEnd, which throws here as well. Dispose's finally
            // still closes the form and deletes the folder.
            Assert.Throws<AggregateException>(() => host.Dispose());
        }
    }

    [Fact]
    public void FindReplaceAndMoneyCalcWorkOnTheSelection()
    {
        using (var host = new TestHost())
        {
            var g = host.Grid;
            g.SetCell(0, 0);
            // "abc" finds the ABC cells in column 3, first in row 0 and then in row 1, so the
            // match ignores case. With false, the search lands on (1, 1), which is before the
            // current cell (3, 1).
            Assert.True(g.Find("abc"));
            Assert.Equal(new Point(3, 0), new Point(g.SelectedItems[0].X, g.SelectedItems[0].Y));
            Assert.True(g.Find("abc"));
            Assert.Equal(new Point(3, 1), new Point(g.SelectedItems[0].X, g.SelectedItems[0].Y));
            Assert.True(g.Find("2030", false));
            Assert.Equal(new Point(1, 1), new Point(g.SelectedItems[0].X, g.SelectedItems[0].Y));
            Assert.False(g.Find("nowhere"));

            // With true, every ABC in column 3 becomes abc, and XYZ and DEF stay as they are.
            g.Replace("ABC", "abc", true);
            Assert.Equal("abc,abc,XYZ,DEF", string.Join(",", g.Items.Select(r => r.SubItems[3].Text)));

            // "n/a" is no number. Shift+Down twice selects rows 0 to 2 of column 2, and the
            // Ctrl-click adds row 3. The sum is 1500 + 300 + 22000 = 23800.
            g.Items[3].SubItems[2].Text = "n/a";
            g.SetCell(2, 0);
            host.Key(Keys.Shift | Keys.Down);
            host.Key(Keys.Shift | Keys.Down);
            host.Click(2, 3, Keys.Control);
            Assert.Equal(23800, g.MoneyCalc());
            g.SetCell(3, 0);
            // Column 3 holds only text, so there is no sum.
            Assert.Null(g.MoneyCalc());
        }
    }

    [Fact]
    public void SetCellDataResetAndGetAllRecordWorkOnRows()
    {
        using (var host = new TestHost())
        {
            var g = host.Grid;
            // Each key is the file's full path, then a separator and the UID. Cutting off the
            // folder and its separator leaves a.jpg/r1.
            Assert.Equal(new[] { "a.jpg/r1", "a.jpg/r1-1", "b.jpg/i1", "c.jpg/r3" }, g.GetAllRecord().Select(k => k.Substring(host.Folder.Length + 1)));

            int selected = 0;
            g.SelectedChanged += (s, e) => selected++;
            g.SetCell(5, 1);
            // One SetCell raises SelectedChanged once.
            Assert.Equal(1, selected);
            Assert.Equal(new Point(5, 1), new Point(g.SelectedItems[0].X, g.SelectedItems[0].Y));

            // DataReset returns 0 and removes the a.jpg rows. Afterwards, reading a.jpg's settings
            // leaves the ref values at 7.
            Assert.Equal(0, g.DataReset());
            Assert.Equal("b.jpg,c.jpg", string.Join(",", g.Items.Select(r => r.Text)));
            int scale = 7, rotate = 7;
            g.ImageSettings("a.jpg".GetHashCode().ToString(), ref scale, ref rotate);
            Assert.Equal(7, scale);
        }
    }

    [Fact]
    public void MoneyCellsReadThousandsCommasAndTextIsNoNumber()
    {
        // Thousands commas are dropped before parsing. Empty text, letters, or commas mixed with
        // letters give null, and Value keeps the digits without commas.
        var cells = new[] { "1,500", "-2,000.5", "", "abc", "1,2x" }.Select(t => new CellData(t).Num);
        Assert.Equal(new double?[] { 1500, -2000.5, null, null, null }, cells);
        Assert.Equal("1500", new CellData("1,500").Value);
    }
}
