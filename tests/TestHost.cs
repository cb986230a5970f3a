/*
 * Test helper: a Form hosting the grid the way the example does (13 columns, rows for image files
 * made in a temp folder), with real mouse and keyboard input sent to Xvfb through XTest, and keys
 * raised through the control's KeyDown. Pump runs Application's own message loop, so real keys pass
 * PreProcessMessage (input keys, dialog keys) as in a host.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ListViewCALRALIXControl;

/// <summary>
/// Holds one shown form, the grid in it, and a temp folder of empty files that the rows point to.
/// Each test must dispose it, which ends the grid's save loop and deletes the folder.
/// </summary>
sealed class TestHost : IDisposable
{
    /// <summary>
    /// Thirteen column titles. Column 0 gets Width0, and column 2, the amount, is right-aligned.
    /// </summary>
    public static readonly string[] Columns = { "ファイル名", "日付", "金額", "会社名", "摘要", "科目名（借方）", "補助（借方）", "部門（借方）", "税区分（借方）", "科目名（貸方）", "補助（貸方）", "部門（貸方）", "税区分（貸方）" };
    public const int Width0 = 150, Width = 80;

    public readonly Form Form = new Form() { StartPosition = FormStartPosition.Manual, Location = new Point(0, 0), Size = new Size(1000, 330) };
    public readonly ListViewCALRALIX Grid = new ListViewCALRALIX() { Dock = DockStyle.Fill };
    /// <summary>
    /// The SaveEvent handler fills these while the test thread keeps editing, so both sides lock
    /// Saved.
    /// </summary>
    public readonly List<FileChangeData> Saved = new List<FileChangeData>();
    public readonly List<List<FileChangeData>> Batches = new List<List<FileChangeData>>();
    /// <summary>
    /// A GUID in the name keeps each host's files apart.
    /// </summary>
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "lvc-" + Guid.NewGuid().ToString("N"));

    public TestHost(bool rows = true)
    {
        Directory.CreateDirectory(Folder);
        for (int i = 0; i < Columns.Length; i++)
        {
            Grid.Header.Add(Columns[i], i == 0 ? Width0 : Width, i == 2 ? TextFormatFlags.Right : TextFormatFlags.Left);
        }
        if (rows)
        {
            AddRow("a.jpg", "r1", "", "2030-03-04", "1,500", "ABC", "文具");
            AddRow("a.jpg", "r1-1", "r1", "2030-03-04", "300", "ABC", "送料");
            AddRow("b.jpg", "i1", "", "2030-03-10", "22,000", "XYZ", "保守料", "invoice", false, true);
            AddRow("c.jpg", "r3", "", "2030-03-12", "880", "DEF", "会議費");
            // ItemAddEnd is called once, after all four rows are added.
            Grid.ItemAddEnd();
        }
        Grid.SaveEvent += (s, e) =>
        {
            lock (Saved)
            {
                // Each SaveEvent passes a List as sender. The whole list is kept as one batch, and
                // its items are appended to Saved in order.
                Batches.Add((List<FileChangeData>)s);
                Saved.AddRange((List<FileChangeData>)s);
            }
        };
        Form.Controls.Add(Grid);
        Form.Show();
        // Pumping lets the form finish showing before any input arrives.
        Pump();
    }

    /// <summary>
    /// Writes an empty file so the row's path exists on disk, then builds the parameter set that
    /// ItemsAdd and ItemsInsert take.
    /// </summary>
    public Dictionary<string, object> Params(string name, string uid, string puid = "", string type = "receipt", bool output = true, bool regist = false)
    {
        string path = Path.Combine(Folder, name);
        File.WriteAllText(path, "");
        return new Dictionary<string, object>()
        {
            { ListViewCALRALIXConst.PARAM_PATH, path }, { ListViewCALRALIXConst.PARAM_FILENAME, name },
            { ListViewCALRALIXConst.PARAM_TYPE, type }, { ListViewCALRALIXConst.PARAM_UID, uid },
            { ListViewCALRALIXConst.PARAM_PUID, puid }, { ListViewCALRALIXConst.PARAM_ISOUTPUT, output },
            { ListViewCALRALIXConst.PARAM_IS_RESIST_NUM, regist },
        };
    }

    /// <summary>
    /// Pads with empty cells to the column count, so Cells("d.jpg") gives the name plus 12 blanks.
    /// More texts than columns make Repeat's count negative, and Repeat throws.
    /// </summary>
    public static CellData[] Cells(params string[] texts)
    {
        var all = texts.Concat(Enumerable.Repeat("", Columns.Length - texts.Length));
        return all.Select(t => new CellData(t)).ToArray();
    }

    public void AddRow(string name, string uid, string puid, string date, string money, string company, string summary, string type = "receipt", bool output = true, bool regist = false)
    {
        Grid.ItemsAdd(Params(name, uid, puid, type, output, regist), Cells(name, date, money, company, summary));
    }

    public string Text(int x, int y) => Grid.Items[y].SubItems[x].Text;

    /// <summary>The changes SaveEvent has delivered once the queue is empty.</summary>
    public List<FileChangeData> Flush()
    {
        Grid.SaveComplete();
        lock (Saved)
        {
            return Saved.ToList();
        }
    }

    /// <summary>
    /// Reads a non-public instance field of the grid by name. A wrong name leaves GetField null and
    /// fails with NullReferenceException.
    /// </summary>
    public T Field<T>(string name) => (T)typeof(ListViewCALRALIX).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Grid);

    public PanelEx Panel => Field<PanelEx>("ContentsPanel");

    /// <summary>
    /// Null while no editor is open, which the stub tests check.
    /// </summary>
    public EditSp Editor => Field<EditSp>("editTextBox");

    /// <summary>The text of the newest message banner.</summary>
    public string Banner => Grid.Controls.OfType<Label>().Select(l => l.Text).FirstOrDefault();

    public string Clipboard
    {
        get => System.Windows.Forms.Clipboard.GetText();
        set => System.Windows.Forms.Clipboard.SetText(value);
    }

    /// <summary>Raises KeyDown on the grid, or on the open editor, as a key press does.</summary>
    public void Key(Keys keys, bool toEditor = false)
    {
        // Calls the protected OnKeyDown directly, so the key bypasses the message loop and
        // PreProcessMessage. Keys that must travel that way go through Type instead.
        typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(toEditor ? Editor : Grid, new object[] { new KeyEventArgs(keys) });
        Pump();
    }

    public void ClickMenu(string name)
    {
        Field<ToolStripMenuItem>(name).PerformClick();
        Pump();
    }

    /// <summary>The screen point inside cell (x, y); y -1 is the header.</summary>
    public Point CellPoint(int x, int y, int dx = 0)
    {
        // Adds up the widths of the columns before x. For cell 2 that is 150 + 80 = 230, plus half
        // of 80, giving 270.
        int left = Grid.Header.Items.Take(x).Sum(n => n.Width);
        int middle = dx == 0 ? Grid.Header.Items[x].Width / 2 : dx;
        // Takes each row as tall as the header. At scroll 0, y -1 gives 0 * height + 12, inside
        // the header band.
        return Panel.PointToScreen(new Point(left + middle, (y - Grid.GetVerticalScrollValue() + 1) * Grid.Header.Height + 12));
    }

    public void Click(int x, int y, Keys modifiers = Keys.None, int button = 1) => Click(CellPoint(x, y), modifiers, button);

    /// <summary>A single click: one that follows another too soon would be a double-click.</summary>
    public void Click(Point p, Keys modifiers = Keys.None, int button = 1)
    {
        // lastClick is static, so the wait also covers a click from an earlier host.
        WaitPastDoubleClick();
        Move(p);
        ModifierDown(modifiers, true);
        X.Button(button, true);
        X.Button(button, false);
        Pump();
        // The modifier is released only after a pump, so the click is handled while it is still
        // down.
        ModifierDown(modifiers, false);
        lastClick = DateTime.Now;
        Pump();
    }

    public void DoubleClick(Point p)
    {
        // Four button events with no pump between them, so both presses fall within the
        // double-click time.
        Move(p);
        X.Button(1, true);
        X.Button(1, false);
        X.Button(1, true);
        X.Button(1, false);
        lastClick = DateTime.Now;
        Pump();
    }

    private static DateTime lastClick;

    /// <summary>Waits until a press can no longer make a double-click with the last one.</summary>
    private static void WaitPastDoubleClick() => Pump((int)(lastClick.AddMilliseconds(SystemInformation.DoubleClickTime + 50) - DateTime.Now).TotalMilliseconds);

    public void Drag(Point from, Point to)
    {
        WaitPastDoubleClick();
        Move(from);
        X.Button(1, true);
        Pump();
        // The midpoint gives the grid one motion event between the press and the release.
        Move(new Point((from.X + to.X) / 2, (from.Y + to.Y) / 2));
        Move(to);
        X.Button(1, false);
        lastClick = DateTime.Now;
        Pump();
    }

    public void Move(Point p)
    {
        X.Motion(p.X, p.Y);
        Pump();
    }

    /// <summary>Presses a key on the X keyboard (keysym), for what must travel as real input.</summary>
    public void Type(params int[] keysyms)
    {
        foreach (int keysym in keysyms)
        {
            X.Key(keysym, true);
            X.Key(keysym, false);
            Pump();
        }
    }

    private static void ModifierDown(Keys modifiers, bool down)
    {
        // Shift and Control are sent as the X keysyms for the left keys.
        if ((modifiers & Keys.Shift) != 0) { X.Key(0xFFE1, down); }
        if ((modifiers & Keys.Control) != 0) { X.Key(0xFFE3, down); }
        Pump();
    }

    /// <summary>
    /// Runs Application's loop until the timer fires once, stops itself and exits the context, so
    /// queued input and paints are handled meanwhile. The default is 120 ms.
    /// </summary>
    public static void Pump(int ms = 120)
    {
        var context = new ApplicationContext();
        var timer = new Timer() { Interval = Math.Max(ms, 1) };
        timer.Tick += (s, e) => { timer.Stop(); context.ExitThread(); };
        timer.Start();
        Application.Run(context);
        timer.Dispose();
    }

    public void Dispose()
    {
        try
        {
            // Ends the save loop first. If that throws, the finally still closes the form and
            // deletes the folder, and the exception reaches the caller.
            Grid.ListViewCALRALIXEnd();
        }
        finally
        {
            Form.Close();
            Form.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>XTest input to the X server the tests run on.</summary>
    static class X
    {
        [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(string name);
        [DllImport("libX11.so.6")] static extern int XSync(IntPtr display, bool discard);
        [DllImport("libX11.so.6")] static extern uint XKeysymToKeycode(IntPtr display, IntPtr keysym);
        [DllImport("libXtst.so.6")] static extern int XTestFakeKeyEvent(IntPtr display, uint keycode, bool press, ulong delay);
        [DllImport("libXtst.so.6")] static extern int XTestFakeButtonEvent(IntPtr display, uint button, bool press, ulong delay);
        [DllImport("libXtst.so.6")] static extern int XTestFakeMotionEvent(IntPtr display, int screen, int x, int y, ulong delay);

        /// <summary>
        /// One connection, opened when X is first used. A null name makes Xlib read the DISPLAY
        /// variable.
        /// </summary>
        static readonly IntPtr display = XOpenDisplay(null);

        public static void Key(int keysym, bool press)
        {
            XTestFakeKeyEvent(display, XKeysymToKeycode(display, (IntPtr)keysym), press, 0);
            // XSync flushes the request and waits for the server, so the event is queued before
            // the next Pump.
            XSync(display, false);
        }

        public static void Button(int button, bool press)
        {
            XTestFakeButtonEvent(display, (uint)button, press, 0);
            XSync(display, false);
        }

        public static void Motion(int x, int y)
        {
            // Screen -1 tells XTest to use the current screen.
            XTestFakeMotionEvent(display, -1, x, y, 0);
            XSync(display, false);
        }
    }
}
