/*
 * Example host: a Form with the grid docked, the 13 columns the control reckons with and rows for
 * three image files that it creates in a temp folder. It prints what SaveEvent, DeleteFile,
 * ExplorerShow and BatchCreate hand it, shows MoneyCalc's total, and ends the save loop on close.
 * A top bar shows an UnderlineLabel (a click toggles Checked) and a VerticalSeparator.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using ListViewCALRALIXControl;

namespace ListViewCALRALIXExample
{
    static class Program
    {
        /// <summary>
        /// Windows Forms, the clipboard and the common colour dialog need the main thread in a
        /// single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Must run before the first control is created, so that the form and grid are drawn
            // with visual styles.
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }

    class MainForm : Form
    {
        private ListViewCALRALIX grid = new ListViewCALRALIX();
        private Label total = new Label() { AutoSize = true, Padding = new Padding(0, 6, 0, 0) };
        /// <summary>
        /// Rows point at real files in this folder because the grid refuses edits to a file-name
        /// cell whose file no longer exists (MSG_10009).
        /// </summary>
        private string folder = Path.Combine(Path.GetTempPath(), "ListViewCALRALIXExample");

        public MainForm()
        {
            Text = "ListViewCALRALIX";
            Size = new Size(1200, 400);

            var underline = new UnderlineLabel() { Text = "出力対象のみ", AutoSize = true, Margin = new Padding(3, 8, 3, 0) };
            underline.Click += (s, e) => underline.Checked = !underline.Checked;
            var bar = new FlowLayoutPanel() { Dock = DockStyle.Top, Height = 32 };
            bar.Controls.Add(underline);
            bar.Controls.Add(new VerticalSeparator() { Height = 24 });
            bar.Controls.Add(total);

            // The Fill grid is added before the Top bar because docking lays out the last-added
            // control first; the bar then takes its strip and the grid fills the rest instead of
            // lying under it.
            grid.Dock = DockStyle.Fill;
            Controls.Add(grid);
            Controls.Add(bar);

            string[] columns = { "ファイル名", "日付", "金額", "会社名", "摘要", "科目名（借方）", "補助（借方）", "部門（借方）", "税区分（借方）", "科目名（貸方）", "補助（貸方）", "部門（貸方）", "税区分（貸方）" };
            for (int i = 0; i < columns.Length; i++)
            {
                // Column 0, the file name, gets 160 px and the rest get 90; only column 2, the
                // amount, is right-aligned, a flag added to its cells' text drawing.
                grid.Header.Add(columns[i], i == 0 ? 160 : 90, i == 2 ? TextFormatFlags.Right : TextFormatFlags.Left);
            }

            Directory.CreateDirectory(folder);
            AddRow("receipt_001.jpg", "receipt", "r1", "", true, false, "2030-03-04", "1,500", "ABC商店", "文具");
            // PUID r1 makes this a child line of r1 in the same file, so it shares r1's record and
            // that record's CSV and registration flags.
            AddRow("receipt_001.jpg", "receipt", "r1-1", "r1", true, false, "2030-03-04", "300", "ABC商店", "送料");
            AddRow("invoice_002.jpg", "invoice", "i1", "", false, true, "2030-03-10", "22,000", "XYZ株式会社", "保守料");
            AddRow("receipt_003.jpg", "receipt", "r3", "", true, true, "2030-03-12", "880", "喫茶ひかり", "会議費");
            grid.ItemAddEnd();

            grid.SaveEvent += (s, e) =>
            {
                // The sender is the batch as a List<FileChangeData>; each entry fills only the
                // fields of its Kind, so a Color change prints column=-1 and an empty value.
                foreach (FileChangeData d in (List<FileChangeData>)s)
                {
                    Console.WriteLine($"SaveEvent {d.Kind} {Path.GetFileName(d.FilePath)} uid={d.UID} column={d.Column} value={d.Value} output={d.OutputCSV} regist={d.IsRegistrationNumber} color={d.Color.Name} scale={d.ImageScale} rotate={d.ImageRotate} record={d.RecordID} date={d.Date} pay={d.Pay}");
                }
            };
            grid.DeleteFile += (s, e) => Console.WriteLine("DeleteFile " + string.Join(", ", (List<string>)s));
            grid.ExplorerShow += (s, e) => Console.WriteLine("ExplorerShow " + s);
            grid.BatchCreate += (s, e) => Console.WriteLine("BatchCreate " + s);
            // The total is refreshed alike on value, selection and range changes.
            grid.CalcEvent += (s, e) => ShowTotal();
            grid.SelectedChanged += (s, e) => ShowTotal();
            grid.RangeChangeEvent += (s, e) => ShowTotal();
            Deactivate += (s, e) => grid.Deactivate();
            FormClosing += (s, e) => grid.ListViewCALRALIXEnd();
        }

        private void AddRow(string name, string type, string uid, string puid, bool output, bool regist, string date, string money, string company, string summary)
        {
            string path = Path.Combine(folder, name);
            // The file is made only when missing: the second receipt_001.jpg row finds the file
            // the first one wrote, and a rerun reuses the folder.
            if (!File.Exists(path))
            {
                using (var image = new Bitmap(64, 64))
                {
                    image.Save(path, ImageFormat.Jpeg);
                }
            }
            var param = new Dictionary<string, object>()
            {
                { ListViewCALRALIXConst.PARAM_PATH, path },
                { ListViewCALRALIXConst.PARAM_FILENAME, name },
                { ListViewCALRALIXConst.PARAM_TYPE, type },
                { ListViewCALRALIXConst.PARAM_ISOUTPUT, output },
                { ListViewCALRALIXConst.PARAM_IS_RESIST_NUM, regist },
                { ListViewCALRALIXConst.PARAM_UID, uid },
                { ListViewCALRALIXConst.PARAM_PUID, puid },
            };
            // Thirteen texts, one per column above; amounts keep their commas, which
            // CellData.Value strips, so "1,500" reads as 1500 through Num.
            string[] texts = { name, date, money, company, summary, "消耗品費", "", "", "課税仕入10%", "現金", "", "", "" };
            grid.ItemsAdd(param, Array.ConvertAll(texts, t => new CellData(t)));
        }

        private void ShowTotal()
        {
            double? sum = grid.MoneyCalc();
            // A null from MoneyCalc blanks the label; otherwise "#,0" groups thousands and rounds
            // to a whole number, so 22000.4 shows as 合計 22,000.
            total.Text = sum.HasValue ? $"合計 {sum.Value:#,0}" : "";
        }
    }
}
