/*
 * The save chain. A CALRALIXFile stands for one file and the rows loaded from it: it keeps the
 * order of the file's line UIDs, one CALRALIXFileRecord per root UID (shared by the root line and
 * its child lines), and the image settings. Every change made to it, to a record or to a row is
 * handed on as a FileChangeData through FileUpdateEvent, which the grid queues for its save loop
 * and then delivers to the host in SaveEvent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ListViewCALRALIXControl
{
    /// <summary>
    /// ファイル
    /// </summary>
    public class CALRALIXFile
    {
        /// <summary>
        /// 変更の通知
        /// </summary>
        public event EventHandler<SaveEventArgs> FileUpdateEvent;

        public string FilePath = string.Empty;
        public string InitFileName = string.Empty;
        public int ImageScale = 0;
        public int ImageRotate = 0;

        private Dictionary<string, CALRALIXFileRecord> records = new Dictionary<string, CALRALIXFileRecord>();
        /// <summary>
        /// 行のUID（ファイル内の順）
        /// </summary>
        private List<string> lineOrder = new List<string>();

        /// <summary>
        /// レコードの取得（無ければ作成）
        /// </summary>
        public CALRALIXFileRecord getRecord(string id)
        {
            CALRALIXFileRecord record;
            if (!records.TryGetValue(id, out record))
            {
                record = new CALRALIXFileRecord(this, id);
                records.Add(id, record);
            }
            return record;
        }

        /// <summary>
        /// 行の追加（末尾）
        /// </summary>
        public void AddRecord(string uid)
        {
            lineOrder.Add(uid);
        }

        /// <summary>
        /// 行の挿入（afterUidの直後）
        /// </summary>
        public void InsertRecord(string afterUid, string uid)
        {
            int index = lineOrder.IndexOf(afterUid);
            lineOrder.Insert(index < 0 ? lineOrder.Count : index + 1, uid);
        }

        /// <summary>
        /// 行の削除
        /// </summary>
        public void DeleteRecord(string uid)
        {
            lineOrder.Remove(uid);
        }

        /// <summary>
        /// ファイル内の行順
        /// </summary>
        internal int IndexOf(string uid)
        {
            return lineOrder.IndexOf(uid);
        }

        /// <summary>
        /// 新しい行の保存
        /// </summary>
        public void RecordInsert(string recordId, string uid, bool output, string date, string pay, bool isRegist)
        {
            Update(new FileChangeData() { Kind = FileChangeKind.RecordInsert, UID = uid, RecordID = recordId, OutputCSV = output, Date = date, Pay = pay, IsRegistrationNumber = isRegist });
        }

        /// <summary>
        /// 行の削除の保存
        /// </summary>
        public void RecordDelete(string uid)
        {
            Update(new FileChangeData() { Kind = FileChangeKind.RecordDelete, UID = uid });
        }

        /// <summary>
        /// 画像の拡大率・回転の変更
        /// </summary>
        public void ChangeImageSetting(int scale, int rotate)
        {
            ImageScale = scale;
            ImageRotate = rotate;
            Update(new FileChangeData() { Kind = FileChangeKind.ImageSetting, ImageScale = scale, ImageRotate = rotate });
        }

        /// <summary>
        /// 変更をこのファイルのものとして通知
        /// </summary>
        internal void Update(FileChangeData data)
        {
            data.FilePath = FilePath;
            FileUpdateEvent?.Invoke(this, new SaveEventArgs(data));
        }
    }

    /// <summary>
    /// レコード（親UIDとその子の行）
    /// </summary>
    public class CALRALIXFileRecord
    {
        private CALRALIXFile file;

        /// <summary>
        /// 親（ルート）行のUID
        /// </summary>
        internal readonly string RecordID;

        public bool OutputCSV = true;
        public bool IsRegistrationNumber = false;
        public List<LVSItems> RecordItemList = new List<LVSItems>();

        internal CALRALIXFileRecord(CALRALIXFile file, string id)
        {
            this.file = file;
            RecordID = id;
        }

        /// <summary>
        /// レコードの色の変更
        /// </summary>
        public void ChangeColor(Color color)
        {
            file.Update(new FileChangeData() { Kind = FileChangeKind.Color, UID = RecordID, Color = color });
        }
    }

    /// <summary>
    /// 変更の種類
    /// </summary>
    public enum FileChangeKind
    {
        Cell,
        OutputCSV,
        RegistrationNumber,
        Color,
        ImageSetting,
        RecordInsert,
        RecordDelete,
    }

    /// <summary>
    /// 保存する変更。Kindごとに使う項目が決まる
    /// </summary>
    public class FileChangeData
    {
        public string FilePath = string.Empty;
        public FileChangeKind Kind;
        /// <summary>
        /// 行のUID（OutputCSV、RegistrationNumber、ColorではレコードのUID）
        /// </summary>
        public string UID = string.Empty;
        /// <summary>
        /// Cell：列と新しい値
        /// </summary>
        public int Column = -1;
        public string Value = string.Empty;
        /// <summary>
        /// OutputCSV、RegistrationNumber、RecordInsert：フラグ
        /// </summary>
        public bool OutputCSV;
        public bool IsRegistrationNumber;
        /// <summary>
        /// Color：レコードの色
        /// </summary>
        public Color Color;
        /// <summary>
        /// ImageSetting：拡大率と回転
        /// </summary>
        public int ImageScale;
        public int ImageRotate;
        /// <summary>
        /// RecordInsert：属するレコードと初期値
        /// </summary>
        public string RecordID = string.Empty;
        public string Date = string.Empty;
        public string Pay = string.Empty;
    }

    /// <summary>
    /// ファイル変更イベント引数
    /// </summary>
    public class SaveEventArgs : EventArgs
    {
        public FileChangeData UpData;

        public SaveEventArgs(FileChangeData UpData)
        {
            this.UpData = UpData;
        }
    }

    /// <summary>
    /// 保存イベント引数
    /// </summary>
    public class SaveListEventArgs : EventArgs
    {
        public List<FileChangeData> UpData;

        public SaveListEventArgs(List<FileChangeData> UpData)
        {
            this.UpData = UpData;
        }
    }

    /// <summary>
    /// エラーイベント引数
    /// </summary>
    public class ErrEventArgs : EventArgs
    {
        public string ErrCode;

        public ErrEventArgs(string ErrCode)
        {
            this.ErrCode = ErrCode;
        }
    }
}
