/*
 * One row of the grid and its cells. A cell tells its row when its text changes; the row then
 * queues the change on its CALRALIXFile and raises ValueChange. A change to the file-name cell is
 * refused with ErrProcessing (MSG_10009) when no file stands at the row's FilePath any more. The
 * CSV output and registration-number flags belong to the row's record, shared with its child rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;

namespace ListViewCALRALIXControl
{
    /// <summary>
    /// 行
    /// </summary>
    public class LVSItems
    {
        public List<CellData> SubItems;

        public string UID = string.Empty;
        public string ParentUID = string.Empty;
        /// <summary>
        /// FileListのキー
        /// </summary>
        public string Hash = string.Empty;
        public string DataType = string.Empty;
        public string DataTypeSub = string.Empty;
        public string Position = string.Empty;
        public object tag;

        public CALRALIXFile CalralixFile;
        public CALRALIXFileRecord CalralixFileRecord;

        /// <summary>
        /// セルの値の変更
        /// </summary>
        public event EventHandler ValueChange;
        /// <summary>
        /// エラー
        /// </summary>
        public event EventHandler<ErrEventArgs> ErrProcessing;

        public LVSItems(params CellData[] Values)
        {
            SubItems = new List<CellData>(Values);
            foreach (CellData cell in SubItems)
            {
                cell.Row = this;
            }
        }

        /// <summary>
        /// 先頭セルの値
        /// </summary>
        public string Text
        {
            get
            {
                return SubItems[0].Text;
            }
        }

        /// <summary>
        /// ファイル内の行順
        /// </summary>
        public int DataIndex
        {
            get
            {
                return CalralixFile == null ? 0 : CalralixFile.IndexOf(UID);
            }
        }

        public string FilePath
        {
            get
            {
                return CalralixFile == null ? string.Empty : CalralixFile.FilePath;
            }
        }

        public bool IsChild
        {
            get
            {
                return !string.IsNullOrEmpty(ParentUID);
            }
        }

        /// <summary>
        /// CSV出力（レコード単位）
        /// </summary>
        public bool IsOutputCSV
        {
            get
            {
                return CalralixFileRecord.OutputCSV;
            }
            set
            {
                if (CalralixFileRecord.OutputCSV != value)
                {
                    CalralixFileRecord.OutputCSV = value;
                    Update(new FileChangeData() { Kind = FileChangeKind.OutputCSV, UID = CalralixFileRecord.RecordID, OutputCSV = value });
                }
            }
        }

        /// <summary>
        /// 登録番号（レコード単位）
        /// </summary>
        public bool IsRegistrationNumber
        {
            get
            {
                return CalralixFileRecord.IsRegistrationNumber;
            }
            set
            {
                if (CalralixFileRecord.IsRegistrationNumber != value)
                {
                    CalralixFileRecord.IsRegistrationNumber = value;
                    Update(new FileChangeData() { Kind = FileChangeKind.RegistrationNumber, UID = CalralixFileRecord.RecordID, IsRegistrationNumber = value });
                }
            }
        }

        /// <summary>
        /// セルの値を変更してよいか（ファイル名欄はファイルが残っている場合のみ）
        /// </summary>
        internal bool CanChange(CellData cell)
        {
            if (cell.IsFileCell && !File.Exists(FilePath))
            {
                ErrProcessing?.Invoke(this, new ErrEventArgs("MSG_10009"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// セルの値の変更を保存対象とし、通知する
        /// </summary>
        internal void CellChanged(CellData cell)
        {
            Update(new FileChangeData() { Kind = FileChangeKind.Cell, UID = UID, Column = SubItems.IndexOf(cell), Value = cell.Text });
            ValueChange?.Invoke(this, EventArgs.Empty);
        }

        private void Update(FileChangeData data)
        {
            if (CalralixFile != null)
            {
                CalralixFile.Update(data);
            }
        }
    }

    /// <summary>
    /// セル
    /// </summary>
    public class CellData
    {
        private string _Text;

        /// <summary>
        /// 値の変更を通知する行
        /// </summary>
        internal LVSItems Row;

        public Color BackColor = Color.White;
        /// <summary>
        /// ファイル名欄か
        /// </summary>
        public bool IsFileCell = false;
        /// <summary>
        /// ファイル名欄のファイル
        /// </summary>
        public CALRALIXFile CalralixFile;

        public CellData(string Text)
        {
            _Text = Text;
        }

        /// <summary>
        /// 表示値
        /// </summary>
        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                if (_Text == value) { return; }
                if (Row != null && !Row.CanChange(this)) { return; }
                _Text = value;
                if (Row != null)
                {
                    Row.CellChanged(this);
                }
            }
        }

        /// <summary>
        /// 桁区切りのカンマを除いた値
        /// </summary>
        public string Value
        {
            get
            {
                return _Text.Replace(",", "");
            }
        }

        /// <summary>
        /// 数値（数値でない場合はnull）
        /// </summary>
        public double? Num
        {
            get
            {
                double num;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out num))
                {
                    return num;
                }
                return null;
            }
        }
    }
}
