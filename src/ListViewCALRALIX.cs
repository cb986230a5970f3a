/*
 * Implements a grid control that paints its rows of cells itself on an inner panel, handles mouse
 * and keyboard selection, in-place editing, clipboard copy and paste, sorting and colouring, and
 * hands every record change to a background save loop. Rows are LVSItems held in Items, and Header
 * supplies the columns. Each row is tied through FileList to a shared CALRALIXFile, whose
 * FileUpdateEvent queues FileChangeData into SaveTaskList; the loop started in the constructor
 * drains that list by raising SaveEvent. Selection is spread over SelectedItems (active cell
 * first), SelectedSftPos with SelectedItemsRange (the Shift range), and SelectedItemsRangeList
 * (ranges kept by Ctrl-click), and every editing command walks all three. Vertical scrolling is
 * virtual, with painting starting at row vScroll.Value, while horizontal scrolling moves the
 * oversized ContentsPanel inside ContentsBasePanel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Linq;
using System.Drawing.Imaging;
using Microsoft.VisualBasic;

namespace ListViewCALRALIXControl
{
    public partial class ListViewCALRALIX : UserControl
    {
        /// <summary>
        /// BasePanel lays out ContentsBasePanel, vScroll and hScroll. ContentsBasePanel clips the
        /// wider ContentsPanel, which is the only surface the grid is painted on and the only
        /// control whose mouse events are wired to grid handlers.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel BasePanel;
        private System.Windows.Forms.VScrollBar vScroll;
        private System.Windows.Forms.HScrollBar hScroll;
        private PanelEx ContentsPanel;
        private Panel ContentsBasePanel;
        /// <summary>
        /// Context menu items. Their Visible and Enabled states are changed at run time by
        /// SetToolContextMenu and contextMenu_Opening, and the colour palette host is inserted
        /// among them by the constructor.
        /// </summary>
        private ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem ContextCopy;
        private System.Windows.Forms.ToolStripMenuItem ContextPaste;
        private ToolStripSeparator ContextFileDeleteSeparator;
        private System.Windows.Forms.ToolStripMenuItem ContextOtherColor;
        private System.Windows.Forms.ToolStripMenuItem ContextOutput;
        private ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem ContextFileDelete;
        private System.Windows.Forms.ToolStripMenuItem ContextDataDelete;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripSeparator ContextDataOpeSeparator;
        private System.Windows.Forms.ToolStripMenuItem ContextDataAdd;
        private ToolStripSeparator ContextExplorerSeparator;
        private ToolStripMenuItem ContextExplorer;
        private System.Windows.Forms.ToolStripMenuItem ContextNoOutput;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem ContextBatchCreate;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem ContextRegistNum;
        private System.Windows.Forms.ToolStripMenuItem ContextNoRegistNum;

        public ListViewCALRALIX()
        {
            // InitializeComponent must run before anything else here, because the panels, scroll
            // bars and menu it creates are used by the following lines. InitializePaint then
            // builds the brushes and pens that ViewPaint draws with.
            InitializeComponent();
            InitializePaint();
            this.MouseWheel += ListViewCALRALIX_MouseWheel;

            // Keeps the painted panel as tall as its container. ContentsPanel is also anchored top
            // and bottom, so it follows later height changes, while its width is managed
            // separately by SizeRefresh, MouseUp and Deactivate.
            ContentsPanel.Height = ContentsBasePanel.Height;

            // TabStop lets the control itself take keyboard focus, which the KeyDown, KeyUp and
            // PreviewKeyDown handlers depend on.
            this.TabStop = true;

            // 保存用タスク
            this.SaveTask = Task.Run(() =>
            {
                // Background save loop that runs on a thread-pool thread for the life of the
                // control. Each pass looks at SaveTaskList: when it is empty the loop sleeps 1 ms,
                // otherwise it raises SaveEvent (through Save) for queued FileChangeData and only
                // afterwards removes those entries, so an entry stays listed until its save call
                // has returned. The loop exits only once AppEnd is true and the list is empty,
                // which is what ListViewCALRALIXEnd waits for.
                while (true)
                {
                    if (SaveTaskList.Count != 0)
                    {
                        // MaxCount is a snapshot, so entries queued while this pass runs wait for
                        // the next pass. Below 50 pending entries they are saved one per pass in
                        // queue order; from 50 upward they are batched by file.
                        int MaxCount = SaveTaskList.Count;
                        if (MaxCount < 50)
                        {
                            // Only the oldest entry is sent to Save, wrapped in a one-element
                            // list; with 3 pending entries, three passes are needed and each
                            // raises SaveEvent once.
                            List<FileChangeData> UpData = new List<FileChangeData>();
                            FileChangeData Data; lock (SaveTaskList) { Data = SaveTaskList[0]; }
                            UpData.Add(Data);
                            Save(UpData);
                            // isLock is a plain flag shared with CalralixFile_FileUpdateEvent and the
                            // batch branch below. Whoever finds it set sleeps in 1 ms steps until
                            // it clears, then sets it around its own change to SaveTaskList and
                            // clears it afterwards. Two threads can pass the check together, so each
                            // change to SaveTaskList and each read of an entry is made under
                            // lock (SaveTaskList).
                            if (isLock)
                            {
                                // 削除をロック中
                                while (true)
                                {
                                    System.Threading.Thread.Sleep(1);
                                    if (!isLock)
                                    {
                                        break;
                                    }
                                }
                            }
                            isLock = true;
                            // Removes the first list entry matching Data, the entry that was read
                            // from index 0 and has just been saved.
                            lock (SaveTaskList) { SaveTaskList.Remove(Data); }
                            isLock = false;
                        }
                        else
                        {
                            // Groups the first MaxCount entries by FilePath and keeps queue order
                            // inside each group; for example, entries for files A, B, A give A →
                            // [1st, 3rd] and B → [2nd].
                            Dictionary<string, List<FileChangeData>> HashList = new Dictionary<string, List<FileChangeData>>();

                            lock (SaveTaskList)
                            for (int i = 0; i < MaxCount; i++)
                            {
                                string path = SaveTaskList[i].FilePath;
                                if (HashList.ContainsKey(path))
                                {
                                    HashList[path].Add(SaveTaskList[i]);
                                }
                                else
                                {
                                    List<FileChangeData> UpData = new List<FileChangeData>();
                                    UpData.Add(SaveTaskList[i]);
                                    HashList.Add(path, UpData);
                                }
                            }

                            // One task is started per file group, each calling SaveProcessTask, so
                            // SaveEvent can be raised concurrently from several threads with
                            // different file lists, while all entries for one file always travel
                            // together and in order. SaveEvent handlers therefore run on worker
                            // threads, not on the UI thread.
                            List<Task> TaskList = new List<Task>();

                            foreach (KeyValuePair<string, List<FileChangeData>> kvp in HashList)
                            {
                                Task task = new Task(SaveProcessTask, kvp.Value);
                                task.Start();
                                TaskList.Add(task);
                            }

                            // Entries are removed only after every group's save has returned. If
                            // any save throws, Task.WaitAll throws an AggregateException that
                            // leaves this loop and ends the save task with the entries still
                            // queued; a throwing save in the single-entry branch ends it the same
                            // way.
                            Task.WaitAll(TaskList.ToArray());

                            // Removal is done per group under isLock. The flag is released between
                            // files, so entries queued by CalralixFile_FileUpdateEvent can be added
                            // in between.
                            foreach (KeyValuePair<string, List<FileChangeData>> kvp in HashList)
                            {
                                if (isLock)
                                {
                                    // 削除をロック中
                                    while (true)
                                    {
                                        System.Threading.Thread.Sleep(1);
                                        if (!isLock)
                                        {
                                            break;
                                        }
                                    }
                                }
                                isLock = true;
                                foreach (FileChangeData Data in kvp.Value)
                                {
                                    lock (SaveTaskList) { SaveTaskList.Remove(Data); }
                                }
                                isLock = false;
                            }
                        }
                    }
                    else
                    {
                        // Idle wait when nothing is queued. The loop polls every 1 ms rather than
                        // blocking on a signal.
                        System.Threading.Thread.Sleep(1);
                    }
                    // Checked after every pass, so once AppEnd has been set the loop finishes only
                    // after the last queued entry has been saved and removed.
                    if (AppEnd && SaveTaskList.Count == 0)
                    {
                        break;
                    }
                }
            });

            // Builds the colour palette (ControlColor) into the context menu. Choosing a colour
            // raises its SelectedChanged event, which colorMenu_SelectedChanged handles.
            ControlColor controlColor = new ControlColor();
            controlColor.SelectedChanged += colorMenu_SelectedChanged;
            var toolStripControlHost = new ToolStripControlHost(controlColor);
            toolStripControlHost.Margin = Padding.Empty;
            toolStripControlHost.Padding = Padding.Empty;
            // Inserting at Count - 1 places the palette just before the last menu item added by
            // InitializeComponent, ContextOtherColor, so the custom colour dialog entry stays at
            // the bottom of the menu.
            contextMenu.Items.Insert(contextMenu.Items.Count - 1, toolStripControlHost);
        }

        /// <summary>
        /// 保存タスク作成
        /// </summary>
        /// <param name="param"></param>
        private void SaveProcessTask(object param)
        {
            // Adapter for new Task(Action<object>, object). The state object is the per-file
            // List<FileChangeData> built by the batching branch of the save loop.
            Save((List<FileChangeData>)param);
        }

        /// <summary>
        /// SPRAIファイル更新
        /// </summary>
        /// <param name="UpData"></param>
        private void Save(List<FileChangeData> UpData)
        {
            // Both the single-entry path and the batch path end here. OnSave raises SaveEvent with
            // the list itself as the sender.
            OnSave(new SaveListEventArgs(UpData));
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~ListViewCALRALIX()
        {
            if (himc != IntPtr.Zero)
            {
                ImmReleaseContext(Handle, himc);
                himc = IntPtr.Zero;
            }
        }

        /// <summary>
        /// ロード時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListViewCALRALIX_Load(object sender, EventArgs e)
        {
            // Turns on owner painting with double buffering for the control itself. The grid
            // content is painted on ContentsPanel through ContentsPanel_Paint.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            // ContentsPanel starts 5 px wider than the total column width (Header.Width); for
            // example, columns totalling 900 px give a 905 px panel. hScroll_Set then enables
            // horizontal scrolling only when that panel is wider than the visible
            // ContentsBasePanel.
            ContentsPanel.Width = Header.Width + 5;
            hScroll_Set();
            vScroll_Set();
            // MouseInit attaches the auto-scroll timer handler, so Load must have run before drag
            // selection can auto-scroll. RangeChangeEvent from SelectedItemsRange is re-raised as
            // this control's own RangeChangeEvent.
            MouseInit();
            SelectedItemsRange.RangeChangeEvent += SelectedItemsRange_RangeChangeEvent;
        }

        /// <summary>
        /// 範囲選択の変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectedItemsRange_RangeChangeEvent(object sender, EventArgs e)
        {
            // Passes range changes on with this control as the sender instead of the range object.
            OnRangeChange(EventArgs.Empty);
        }

        /// <summary>
        /// コンテキストメニューのファイル削除などを非表示にする
        /// </summary>
        public void SetToolContextMenu()
        {
            ContextExplorerSeparator.Visible = false;
            ContextExplorer.Visible = false;
            ContextDataOpeSeparator.Visible = false;
            ContextDataAdd.Visible = false;
            ContextDataDelete.Visible = false;
            ContextFileDeleteSeparator.Visible = false;
            ContextFileDelete.Visible = false;
            moneyIndex = 1;
            IsFileCell = false;
        }

        /// <summary>
        /// アプリ終了時処理
        /// </summary>
        public void ListViewCALRALIXEnd()
        {
            // Stops the save loop. AppEnd lets the loop exit once SaveTaskList is empty, and Wait
            // blocks the caller until then, so every queued change has been passed to SaveEvent
            // before this method returns. If a save threw, the task is faulted and Wait rethrows
            // the error as an AggregateException.
            AppEnd = true;
            if (SaveTask != null)
            {
                SaveTask.Wait();
            }
        }

        /// <summary>
        /// 保存のみ実行
        /// </summary>
        public void SaveComplete()
        {
            // Blocks the caller until SaveTaskList is empty, polling every 10 ms on a pool thread.
            // Because the save loop removes an entry only after its SaveEvent call returns, an
            // empty list means every queued change has been handed on. AppEnd is not touched, so
            // the save loop keeps running afterwards. If the save loop has ended, the wait stops
            // too; when a save threw, Wait rethrows that error as an AggregateException, as in
            // ListViewCALRALIXEnd, since the entries left queued will never be saved.
            Task.Run(() =>
            {
                while (true)
                {
                    if (SaveTaskList.Count == 0 || SaveTask.IsCompleted)
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(10);
                }
            }).Wait();
            if (SaveTask.IsFaulted)
            {
                SaveTask.Wait();
            }
        }

        /// <summary>
        /// 説明の変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Item_ValueChange(object sender, EventArgs e)
        {
            // Re-raises a row's ValueChange with the original sender kept, so ValueChange handlers
            // see the object that raised the row event rather than this control.
            OnValueChange(sender, EventArgs.Empty);
        }

        /// <summary>
        /// コンテキストメニュー色項目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void colorMenu_SelectedChanged(object sender, EventArgs e)
        {
            // The menu is closed first because the palette is hosted inside it. The chosen colour
            // then goes through SetColor to every selected cell, and the panel is repainted.
            contextMenu.Close(ToolStripDropDownCloseReason.CloseCalled);
            SetColor(((ControlColor)sender).SelectedColor);
            ContentsPanel.Invalidate();
        }

        /// <summary>
        /// サイズ最適化
        /// </summary>
        public void SizeRefresh()
        {
            // The ContentsPanel width is the larger of the viewport width and Header.Width + 5.
            // For example, 900 px of columns in a 695 px viewport give 905 px and a scrollable
            // strip, while 400 px of columns give 695 px, so row lines span the whole viewport.
            if (ContentsBasePanel.Width < (Header.Width + 5))
            {
                ContentsPanel.Width = Header.Width + 5;
            }
            else
            {
                ContentsPanel.Width = ContentsBasePanel.Width;
            }
            hScroll_Set();
            vScroll_Set();
        }

        /// <summary>
        /// リサイズ時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListViewCALRALIX_Resize(object sender, EventArgs e)
        {
            // Any resize recomputes both scroll bars, which also pulls their values back into the
            // new range.
            SizeRefresh();
        }

        /// <summary>
        /// Header-resize drag state, set by SetCursor. selectHeaderIndex is the column being
        /// resized, minHeaderPointX its left edge and maxHeaderPointX its right edge at hover time.
        /// nowHeaderPointX is the clamped cursor x during the drag, and -1 means not set.
        /// </summary>
        private int selectHeaderIndex = -1;
        private int minHeaderPointX = -1;
        private int maxHeaderPointX = -1;
        private int nowHeaderPointX = -1;
        /// <summary>
        /// Shared CALRALIXFile objects, keyed by the string form of the file name's GetHashCode. Every
        /// row created with the same FileName gets the same CALRALIXFile, so the record changes of
        /// those rows go to one save target.
        /// </summary>
        private Dictionary<string, CALRALIXFile> FileList = new Dictionary<string, CALRALIXFile>();

        //金額欄のインデックス
        private int moneyIndex = 2;

        //ファイル名欄をもつ設定か
        private bool IsFileCell = true;

        /// <summary>
        /// 項目の追加
        /// </summary>
        /// <param name="Params">パラメータ</param>
        /// <param name="Values">追加する値</param>
        public void ItemsAdd(Dictionary<string, object> Params, params CellData[] Values)
        {
            // Appends without repainting or adjusting the scroll bar; call ItemAddEnd after a
            // batch of additions.
            Items.Add(ItemsCreate(Params, Values));
        }

        public void ItemsInsert(int index, Dictionary<string, object> Params, params CellData[] Values)
        {
            // An index at or past the end appends; for example, index 10 with 7 rows adds the new
            // row as the eighth. A negative index reaches List.Insert, which throws
            // ArgumentOutOfRangeException.
            if(index >= Items.Count)
            {
                Items.Add(ItemsCreate(Params, Values));
                return;
            }
            Items.Insert(index, ItemsCreate(Params, Values));
            return;
        }

        /// <summary>
        /// 新規アイテム作成
        /// </summary>
        /// <param name="Params">パラメータ</param>
        /// <param name="Values">項目の値</param>
        /// <returns></returns>
        private LVSItems ItemsCreate(Dictionary<string, object> Params, params CellData[] Values)
        {
            // Optional settings are read from Params, and a missing key takes the default shown.
            // The casts unbox exactly, so a value of another type (a long under ImageScale, or a
            // string under IsOutput) throws InvalidCastException. A null under IsOutput,
            // IsResistNum, ImageScale or ImageRotate fails as well. The key for the registration
            // flag is IsResistNum.
            string path = (string)getParam(Params, ListViewCALRALIXConst.PARAM_PATH, string.Empty);
            // Without a FileName a fresh GUID is used, so such a row gets a CALRALIXFile of its own
            // that no other row shares.
            string fname = (string)getParam(Params, ListViewCALRALIXConst.PARAM_FILENAME, Guid.NewGuid().ToString());
            string dataType = (string)getParam(Params, ListViewCALRALIXConst.PARAM_TYPE, string.Empty);
            string dataTypeSub = (string)getParam(Params, ListViewCALRALIXConst.PARAM_TYPE_SUB, string.Empty);
            bool output = (bool)getParam(Params, ListViewCALRALIXConst.PARAM_ISOUTPUT, true);
            bool isRegistNum = (bool)getParam(Params, ListViewCALRALIXConst.PARAM_IS_RESIST_NUM, false);
            string uid = (string)getParam(Params, ListViewCALRALIXConst.PARAM_UID, Guid.NewGuid().ToString());
            string puid = (string)getParam(Params, ListViewCALRALIXConst.PARAM_PUID, string.Empty);
            int scale = (int)getParam(Params, ListViewCALRALIXConst.PARAM_IMAGESCALE, 0);
            int rotate = (int)getParam(Params, ListViewCALRALIXConst.PARAM_IMAGEROTATE, 0);
            string position = (string)getParam(Params, ListViewCALRALIXConst.PARAM_POSITION, string.Empty);
            object tag = getParam(Params, ListViewCALRALIXConst.PARAM_TAG, null);

            // A row with a PUID attaches to its parent's record, and a root row uses its own UID.
            // For example, UID u1 with no PUID gives record u1, and a child with PUID u1 also
            // gives record u1.
            string recordId = string.IsNullOrEmpty(puid) ? uid : puid;

            // The FileList key is the decimal text of fname.GetHashCode(). String hash codes in
            // .NET Framework are stable within a process, so the same name maps to the same key on
            // every call.
            string hash = fname.GetHashCode().ToString();
            if (!FileList.ContainsKey(hash))
            {
                CALRALIXFile sf = new CALRALIXFile();
                sf.FileUpdateEvent += CalralixFile_FileUpdateEvent;
                FileList.Add(hash, sf);
            }
            // These properties are overwritten on every call. When several rows share a file, the
            // CALRALIXFile keeps the path, name, scale and rotation passed with the most recently
            // created row.
            FileList[hash].FilePath = path;
            FileList[hash].InitFileName = fname;
            FileList[hash].ImageScale = scale;
            FileList[hash].ImageRotate = rotate;

            var item = new LVSItems(Values);
            item.tag = tag;
            item.CalralixFile = FileList[hash];
            // The row's record comes from getRecord for recordId. Its OutputCSV and
            // IsRegistrationNumber flags are then set from this row's IsOutput and IsResistNum
            // parameters.
            item.CalralixFileRecord = FileList[hash].getRecord(recordId);
            item.CalralixFileRecord.OutputCSV = output;
            item.CalralixFileRecord.IsRegistrationNumber = isRegistNum;
            item.ValueChange += Item_ValueChange;
            item.Hash = hash;
            item.UID = uid;
            item.ParentUID = puid;
            item.DataType = dataType;
            item.DataTypeSub = dataTypeSub;
            item.Position = position;
            // The first cell receives the IsFileCell setting and the file reference at creation
            // time; changing IsFileCell later does not touch existing rows.
            item.SubItems[0].IsFileCell = IsFileCell;
            item.SubItems[0].CalralixFile = FileList[hash];

            if (item.CalralixFile != null)
            {
                // item.CalralixFile has just been taken from FileList, so it is set here. AddRecord
                // registers the row's own UID with that file.
                item.CalralixFile.AddRecord(item.UID);
            }

            // Row errors are reported through lvsi_ErrProcessing. The row is then also listed in
            // its record's RecordItemList, next to any other rows created for the same record.
            item.ErrProcessing += lvsi_ErrProcessing;

            //親レコードに存在する新規ファイルとして追加
            item.CalralixFileRecord.RecordItemList.Add(item);

            return item;
        }

        /// <summary>
        /// パラメータを取得する
        /// </summary>
        /// <param name="Params">パラメータリスト</param>
        /// <param name="Key">指定するキー</param>
        /// <param name="Default">なかった場合のデフォルト値</param>
        /// <returns></returns>
        private object getParam(Dictionary<string, object> Params, string Key, object Default)
        {
            // A key that is present with a null value returns null, not Default.
            if (Params.ContainsKey(Key))
            {
                return Params[Key];
            }
            return Default;
        }

        /// <summary>
        /// SPRAIファイル変更イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">変更リストを含む</param>
        private void CalralixFile_FileUpdateEvent(object sender, SaveEventArgs e)
        {
            // Queues one change for the background save loop and returns as soon as the entry has
            // been appended; the saving itself happens later in the constructor's loop. The
            // handler runs on whatever thread the CALRALIXFile raises FileUpdateEvent on, and the
            // isLock spin waits while the save loop is removing entries.
            if (isLock)
            {
                // 書き込みロック
                while (true)
                {
                    System.Threading.Thread.Sleep(1);
                    if (!isLock)
                    {
                        break;
                    }
                }
            }
            isLock = true;
            lock (SaveTaskList) { SaveTaskList.Add(e.UpData); }
            isLock = false;
        }

        /// <summary>
        /// アイテム追加終了
        /// </summary>
        public void ItemAddEnd()
        {
            // When rows exist, the selection is reset to the top-left cell (0, 0). The vertical
            // scroll range is then recomputed for the new row count, and SelectedChanged is raised
            // even when nothing is selected.
            SelectedItems.Clear();

            if (Items.Count != 0)
            {
                SelectedItems.Add(new LVSSelectedItem(0, 0));
            }
            vScroll_Set();
            ContentsPanel.Invalidate();

            SelectChange();
        }

        /// <summary>
        /// リフレッシュ
        /// </summary>
        public void Clear()
        {
            // Drops all rows, the shared file map and the selection. The final AddSelectCell finds
            // no row 0 (its sy < Items.Count check fails on an empty list), so the selection stays
            // empty. SaveTaskList is left as it is, so changes already queued are still saved, and
            // the scroll bars are not recomputed here.
            Items.Clear();
            FileList.Clear();
            SelectedItems.Clear();
            ClearSelectCell();
            SelectedSftPos.X = -1;
            SelectedSftPos.Y = -1;
            AddSelectCell(SelectedItems, 0, 0);
        }

        /// <summary>
        /// リフレッシュ
        /// </summary>
        public void RefreshView()
        {
            ContentsPanel.Invalidate();
        }

        /// <summary>
        /// 画像の表示加工設定取得
        /// </summary>
        /// <param name="Hash">条件となるハッシュ</param>
        /// <param name="ImageScale">画像の拡大率</param>
        /// <param name="ImageRotate">画像の回転数</param>
        public void ImageSettings(string Hash, ref int ImageScale, ref int ImageRotate)
        {
            // Both ref arguments are left unchanged when Hash is not a FileList key, so their
            // incoming values act as defaults. Hash is the key form stored in LVSItems.Hash.
            if (FileList.ContainsKey(Hash))
            {
                ImageScale = FileList[Hash].ImageScale;
                ImageRotate = FileList[Hash].ImageRotate;
            }
        }

        /// <summary>
        /// 垂直スクロール量の取得
        /// </summary>
        /// <returns></returns>
        public int GetVerticalScrollValue()
        {
            return vScroll.Value;
        }

        /// <summary>
        /// 垂直スクロール量の設定
        /// </summary>
        /// <param name="Value">値</param>
        public void SetVerticalScrollValue(int Value)
        {
            // Assigning a Value outside the bar's Minimum..Maximum throws
            // ArgumentOutOfRangeException. vScroll_Set then pulls a value beyond the last full
            // page back; for example, Value 25 with 30 rows and 10 visible lines becomes 21.
            vScroll.Value = Value;
            vScroll_Set();
            ContentsPanel.Invalidate();
        }

        /// <summary>
        /// エラーイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lvsi_ErrProcessing(object sender, ErrEventArgs e)
        {
            // Only error code MSG_10009 is reported, as a warning banner; other codes are ignored.
            if (e.ErrCode == "MSG_10009")
            {
                AlertMessageWarning(MSG_10009);
            }
        }

        /// <summary>
        /// 横スクロールバーの変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hScroll_ValueChanged(object sender, EventArgs e)
        {
            // Focus is pulled back to the control so that key handling keeps working after the
            // scroll bar is clicked. Horizontal scrolling works by shifting ContentsPanel left
            // inside its clipping parent; Value 120 places it at x = -120.
            this.Focus();
            ContentsPanel.Location = new System.Drawing.Point(-1 * hScroll.Value, 0);
        }

        /// <summary>
        /// 横スクロールバーの設定
        /// </summary>
        private void hScroll_Set()
        {
            // The bar is enabled only when the panel is wider than the viewport. With Maximum set
            // to the panel width and LargeChange to the viewport width, the furthest value a user
            // can reach is Maximum - LargeChange + 1; for 905 and 695 that is 211. A stored value
            // above 211 is reset to 210.
            if (ContentsBasePanel.Width < ContentsPanel.Width)
            {
                hScroll.Enabled = true;
                hScroll.LargeChange = ContentsBasePanel.Width;
                hScroll.SmallChange = 20;
                hScroll.Maximum = ContentsPanel.Width;
                hScroll.Minimum = 0;
                if (hScroll.Value > (ContentsPanel.Width - ContentsBasePanel.Width + 1))
                {
                    hScroll.Value = ContentsPanel.Width - ContentsBasePanel.Width;
                }
            }
            else
            {
                // With everything visible, the panel returns to x = 0 through
                // hScroll_ValueChanged.
                hScroll.Enabled = false;
                hScroll.Value = 0;
            }
        }

        /// <summary>
        /// 縦スクロールバーの変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void vScroll_ValueChanged(object sender, EventArgs e)
        {
            // Vertical scrolling only repaints, because ViewPaint starts drawing at row
            // vScroll.Value.
            this.Focus();
            ContentsPanel.Invalidate();
        }

        /// <summary>
        /// 縦スクロールバーの設定
        /// </summary>
        private void vScroll_Set()
        {
            // ShowLine counts the whole row heights that fit in the viewport, header row included;
            // a 243 px viewport with 24 px rows gives 10, so 9 data rows plus the header fit. The
            // bar is needed when rows plus header exceed ShowLine. The range is then
            // 0..Items.Count with a page of ShowLine, so the top row can reach Items.Count + 1 -
            // ShowLine. For example, 30 rows allow a top row of at most 21, which puts the last
            // row on the bottom line.
            int ShowLine = (int)Math.Floor((double)ContentsBasePanel.Height / Header.Height);
            if (Items.Count + 1 > ShowLine)
            {
                vScroll.Enabled = true;
                vScroll.LargeChange = ShowLine;
                vScroll.SmallChange = 1;
                vScroll.Maximum = Items.Count;
                vScroll.Minimum = 0;
                if (vScroll.Value > (Items.Count + 1 - ShowLine))
                {
                    vScroll.Value = Items.Count + 1 - ShowLine;
                }
            }
            else
            {
                // All rows fit, so painting always starts at row 0.
                vScroll.Enabled = false;
                vScroll.Value = 0;
            }
        }

        /// <summary>
        /// focus
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(EventArgs e)
        {
            // The IME is forced off first, then SetIMEMode reopens it if the active column calls
            // for it. With no selection it stays off.
            this.ImeMode = System.Windows.Forms.ImeMode.Off;
            SetIMEMode();
            base.OnGotFocus(e);
        }

        /// <summary>
        /// lostfocus
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
        }

        /// <summary>
        /// マウスオーバー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContentsPanel_MouseHover(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Paint
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContentsPanel_Paint(object sender, PaintEventArgs e)
        {
            // The ContentsPanel handlers only forward to the Contents_* methods. Those methods
            // re-read the cursor position and convert it to ContentsPanel client coordinates
            // themselves.
            Contents_Paint(sender, e);
        }

        /// <summary>
        /// MouseClick時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContentsPanel_MouseClick(object sender, MouseEventArgs e)
        {
            Contents_MouseClick(sender, e);
        }

        /// <summary>
        /// MouseDoubleClick時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContentsPanel_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Contents_MouseDoubleClick(sender, e);
        }

        /// <summary>
        /// MouseDown時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContentsPanel_MouseDown(object sender, MouseEventArgs e)
        {
            Contents_MouseDown(sender, e);
        }

        /// <summary>
        /// MouseEnter時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContentsPanel_MouseEnter(object sender, EventArgs e)
        {
            Contents_MouseEnter(sender, e);
        }

        /// <summary>
        /// MouseLeave時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContentsPanel_MouseLeave(object sender, EventArgs e)
        {
            Contents_MouseLeave(sender, e);
        }

        /// <summary>
        /// MouseMove時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContentsPanel_MouseMove(object sender, MouseEventArgs e)
        {
            Contents_MouseMove(sender, e);
        }

        /// <summary>
        /// MouseUp時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContentsPanel_MouseUp(object sender, MouseEventArgs e)
        {
            Contents_MouseUp(sender, e);
        }

        #region イベント定義

        /// <summary>
        /// Events raised for the host. SaveEvent passes a List&lt;FileChangeData&gt; and DeleteFile
        /// a List&lt;string&gt; as the sender, ValueChange passes the row event's sender through,
        /// and the other events pass this control. SaveEvent is raised on worker threads.
        /// </summary>
        public event EventHandler<EventArgs> SelectedChanged;
        public event EventHandler<EventArgs> RangeChangeEvent;
        public event EventHandler<EventArgs> ValueChange;
        public event EventHandler<EventArgs> ExplorerShow;
        public event EventHandler<EventArgs> BatchCreate;
        public event EventHandler<EventArgs> DeleteFile;
        public event EventHandler<EventArgs> SaveEvent;
        public event EventHandler<EventArgs> CalcEvent;
        #endregion イベント定義

        #region イベント処理

        /// <summary>
        /// JobSendSelectEvent
        /// </summary>
        /// <param name="e"></param>
        [Browsable(true)]
        protected virtual void OnSelectedChanged(EventArgs e)
        {
            // Copying the delegate to a local before the null check means that a handler removed
            // on another thread between the check and the call cannot cause a
            // NullReferenceException. Every raiser below uses the same pattern.
            EventHandler<EventArgs> Send = SelectedChanged;
            if (Send != null)
            {
                // イベントを発生させる
                Send(this, e);
            }
        }

        /// <summary>
        /// ValueChange
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [Browsable(true)]
        protected virtual void OnValueChange(object sender, EventArgs e)
        {
            EventHandler<EventArgs> Send = ValueChange;
            if (Send != null)
            {
                // イベントを発生させる
                Send(sender, e);
            }
        }

        /// <summary>
        /// ExplorerShow
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [Browsable(true)]
        protected virtual void OnExplorerShow(object sender, EventArgs e)
        {
            EventHandler<EventArgs> Send = ExplorerShow;
            if (Send != null)
            {
                // イベントを発生させる
                Send(sender, e);
            }
        }

        /// <summary>
        /// BatchCreate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [Browsable(true)]
        protected virtual void OnBatchCreate(object sender, EventArgs e)
        {
            EventHandler<EventArgs> Send = BatchCreate;
            if (Send != null)
            {
                // イベントを発生させる
                Send(sender, e);
            }
        }

        /// <summary>
        /// DeleteFile
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [Browsable(true)]
        protected virtual void OnDeleteFile(object sender, EventArgs e)
        {
            EventHandler<EventArgs> Send = DeleteFile;
            if (Send != null)
            {
                // イベントを発生させる
                Send(sender, e);
            }
        }

        /// <summary>
        /// Save
        /// </summary>
        /// <param name="e"></param>
        [Browsable(true)]
        protected virtual void OnSave(SaveListEventArgs e)
        {
            // The change list travels as the sender argument, with EventArgs.Empty as the event
            // data, so handlers cast sender to List<FileChangeData>. SaveListEventArgs only
            // carries the list as far as this method.
            EventHandler<EventArgs> Send = SaveEvent;
            if (Send != null)
            {
                // イベントを発生させる
                Send(e.UpData, EventArgs.Empty);
            }
        }

        /// <summary>
        /// RangeChange
        /// </summary>
        /// <param name="e"></param>
        [Browsable(true)]
        protected virtual void OnRangeChange(EventArgs e)
        {
            EventHandler<EventArgs> Send = RangeChangeEvent;
            if (Send != null)
            {
                // イベントを発生させる
                Send(this, e);
            }
        }

        /// <summary>
        /// Calc
        /// </summary>
        /// <param name="e"></param>
        [Browsable(true)]
        protected virtual void OnCalc(EventArgs e)
        {
            EventHandler<EventArgs> Send = CalcEvent;
            if (Send != null)
            {
                // イベントを発生させる
                Send(this, e);
            }
        }

        /// <summary>
        /// 選択項目に変更があった場合
        /// </summary>
        private void SelectChange()
        {
            OnSelectedChanged(EventArgs.Empty);
        }
        #endregion イベント処理

        /// <summary>
        /// Managed mirror of the Win32 COMPOSITIONFORM structure passed to ImmSetCompositionWindow.
        /// Sequential layout keeps the fields in native order: style, current point, then area
        /// rectangle.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COMPOSITIONFORM
        {
            /// <summary>
            /// dwStyle
            /// style
            /// </summary>
            public uint dwStyle;
            /// <summary>
            /// ptCurrentPos
            /// </summary>
            public C_POINT ptCurrentPos;
            /// <summary>
            /// rcArea
            /// </summary>
            public C_RECT rcArea;
        }

        /// <summary>
        /// Mirror of the Win32 POINT structure: two 32-bit coordinates, in order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct C_POINT
        {
            /// <summary>
            /// x
            /// </summary>
            public Int32 x;
            /// <summary>
            /// y
            /// </summary>
            public Int32 y;
        }

        /// <summary>
        /// Mirror of the Win32 RECT structure: left, top, right and bottom as 32-bit values, in
        /// that order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct C_RECT
        {
            /// <summary>
            /// Left
            /// </summary>
            public Int32 _Left;
            /// <summary>
            /// Top
            /// </summary>
            public Int32 _Top;
            /// <summary>
            /// Right
            /// </summary>
            public Int32 _Right;
            /// <summary>
            /// Bottom
            /// </summary>
            public Int32 _Bottom;
        }

        /// <summary>
        /// Win32 SetFocus gives keyboard focus directly to this control's window, on mouse-down and
        /// after editing ends.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr SetFocus(IntPtr hWnd);

        /// <summary>
        /// Input Method Manager calls. A context obtained with ImmGetContext must be released with
        /// ImmReleaseContext on the same window, which both IMEMode and WndProc do.
        /// </summary>
        [DllImport("Imm32.dll", EntryPoint = "ImmGetContext")]
        private static extern IntPtr ImmGetContext(IntPtr hWnd);

        [DllImport("Imm32.dll", EntryPoint = "ImmGetCompositionString")]
        private static extern int ImmGetCompositionString(IntPtr hIMC, int dwIndex, StringBuilder lpBuf, int dwBufLen);

        [DllImport("Imm32.dll", EntryPoint = "ImmReleaseContext")]
        private static extern bool ImmReleaseContext(IntPtr hWnd, IntPtr hIMC);

        [DllImport("imm32.dll")]
        private static extern IntPtr ImmCreateContext();

        [DllImport("imm32.dll")]
        private static extern bool ImmAssociateContextEx(IntPtr hWnd, IntPtr hIMC, ImmAssociateContextExFlags dwFlags);

        [DllImport("imm32.dll")]
        public static extern int ImmSetCompositionWindow(IntPtr hIMC, ref COMPOSITIONFORM lpCompositionForm);

        [DllImport("Imm32.dll", EntryPoint = "ImmSetOpenStatus", CharSet = CharSet.Auto)]
        private static extern bool ImmSetOpenStatus(IntPtr hIMC, bool fOpen);

        /// <summary>
        /// Direction that Enter and Tab move the active cell. Horizontal walks across TabStop
        /// columns and then wraps to the next row; Vertical walks down a column and then wraps to
        /// the next column.
        /// </summary>
        public enum EnterDirection
        {
            Horizontal,     //横移動
            Vertical        //縦移動
        }

        /// <summary>
        /// Values for the dwFlags argument of ImmAssociateContextEx. Only IACE_DEFAULT is passed,
        /// in WndProc.
        /// </summary>
        public enum ImmAssociateContextExFlags : uint
        {
            IACE_CHILDREN = 0x0001,
            IACE_DEFAULT = 0x0010,
            IACE_IGNORENOCONTEXT = 0x0020,
        };

        /// <summary>
        /// Used together by KeyCodeToUnicode to turn a virtual key into the character it types
        /// under the current keyboard layout and key state.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool GetKeyboardState(byte[] lpKeyState);

        [DllImport("user32.dll")]
        private static extern uint MapVirtualKey(
            uint uCode,    // 指定したコードを変換します
            uint uMapType  // 変換に使用されるマップの種類
            );

        [DllImport("user32.dll")]
        private static extern IntPtr GetKeyboardLayout(
            uint idThread // キーボードのレイアウトを取得するスレッドの識別子
            );

        [DllImport("user32.dll")]
        private static extern int ToUnicodeEx(
            uint wVirtKey,      // 仮想キーコード(押下されているキー)
            uint wScanCode,     // スキャンコード(押下されているキー)
            byte[] lpKeyState,
            [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszBuff,
            int cchBuff,
            uint wFlags,
            IntPtr dwhkl
            );

        #region メッセージ定義
        /// <summary>
        /// Banner texts. The 000xx messages are shown with AlertMessage and the 100xx messages with
        /// AlertMessageWarning.
        /// </summary>
        private string MSG_00001 = "コピーしました。";
        private string MSG_00002 = "貼り付けしました。";
        private string MSG_00003 = "変換しました。";
        private string MSG_00004 = "";
        private string MSG_00005 = "";
        private string MSG_00006 = "";
        private string MSG_00007 = "";
        private string MSG_00008 = "";
        private string MSG_00009 = "";
        private string MSG_00010 = "";
        private string MSG_00011 = "";
        private string MSG_00012 = "";
        private string MSG_00013 = "";
        private string MSG_00014 = "";
        private string MSG_00015 = "";
        private string MSG_00016 = "";
        private string MSG_00017 = "";
        private string MSG_00018 = "";
        private string MSG_00019 = "";
        private string MSG_10001 = "複数選択でのコピーはできません。";
        private string MSG_10002 = "クリップボードへのコピーが失敗しました。";
        private string MSG_10003 = "複数の範囲への貼り付けはできません。";
        private string MSG_10004 = "領域サイズが異なるため、貼り付けできません。";
        private string MSG_10005 = "貼り付けるサイズが足りないため、貼り付けできません。";
        private string MSG_10006 = "ファイル名欄は削除できません。";
        private string MSG_10007 = "ファイル名欄には、貼り付けできません。";
        private string MSG_10008 = "日付欄が1つも選択されていません。";
        private string MSG_10009 = "ファイルが削除、または移動されています。";
        private string MSG_10010 = "";
        private string MSG_10011 = "";
        private string MSG_10012 = "";
        private string MSG_10013 = "";
        private string MSG_10014 = "";
        private string MSG_10015 = "";
        private string MSG_10016 = "";
        private string MSG_10017 = "";
        private string MSG_10018 = "";
        private string MSG_10019 = "";
        #endregion メッセージ定義

        /// <summary>
        /// Windows IME message numbers checked in WndProc, which acts only on start of composition
        /// and set-context. CFS_POINT makes ImmSetCompositionWindow use ptCurrentPos.
        /// </summary>
        private const int WM_IME_COMPOSITION = 0x010F;
        private const int GCS_RESULTREADSTR = 512;
        private const int WM_IME_STARTCOMPOSITION = 0x010D;
        private const int WM_IME_ENDCOMPOSITION = 0x010E;
        private const int WM_IME_NOTIFY = 0x0282;
        private const int WM_IME_SETCONTEXT = 0x0281;

        # region IME LParam
        private const uint CFS_POINT = 0x0002;
        #endregion IME LParam

        private IntPtr himc = IntPtr.Zero;
        private IntPtr createdHimc = IntPtr.Zero;

        /// <summary>
        /// Hand-off flags set by EditTextBox_KeyDown. ReleaseEdit copies isEnter into isEdit, so
        /// the next KeyDown reopens the editor in the neighbouring cell. isCursorEnd makes EditMode
        /// put the caret at position 0 when arriving by Right arrow.
        /// </summary>
        bool isEnter = false;
        bool isCursorEnd = false;
        /// <summary>
        /// The single in-place editor; it is null whenever no cell is being edited.
        /// </summary>
        private EditSp editTextBox = null;

        /// <summary>
        /// The time the Up or Down key was first pressed in the current hold. KeyDown uses the
        /// elapsed time to speed up movement, and KeyUp clears it.
        /// </summary>
        DateTime? pressUpKey = null;
        DateTime? pressDownKey = null;

        /// <summary>
        /// ICON_WIDTH is the number of pixels reserved at the left of column 0 for the output-off
        /// and registration-number icons. CHILD_INDENT further indents a child row's text in that
        /// column.
        /// </summary>
        private const int ICON_WIDTH = 16;
        private const int CHILD_INDENT = 4;

        #region 公開プロパティ
        /// <summary>
        /// Individually selected cells. Index 0 is the active cell: it is the fixed corner of a
        /// Shift range, the cell EditMode edits and the origin of keyboard moves. AddSelectCell
        /// always inserts at the front.
        /// </summary>
        public List<LVSSelectedItem> SelectedItems = new List<LVSSelectedItem>();
        /// <summary>
        /// The live Shift or drag range, from SelectedItems[0] to SelectedSftPos. It counts as
        /// selected only while SelectedSftPos is not (-1, -1).
        /// </summary>
        public LVSSelectedItemRange SelectedItemsRange = new LVSSelectedItemRange();
        /// <summary>
        /// Ranges frozen by Ctrl-click through MergeSelectCell. They stay selected until
        /// ClearSelectCell runs.
        /// </summary>
        public List<LVSSelectedItemRange> SelectedItemsRangeList = new List<LVSSelectedItemRange>();
        /// <summary>
        /// Moving end of the Shift range; (-1, -1) means no Shift range is active. Every method
        /// that walks the selection checks this before reading SelectedItemsRange.
        /// </summary>
        private Point SelectedSftPos = new Point(-1, -1);

        /// <summary>
        /// Header supplies the column widths, the row height (Header.Height, used for every row)
        /// and the total width. Items is the row list in display order, which sorting reorders in
        /// place.
        /// </summary>
        public LVSHeader Header = new LVSHeader();
        public List<LVSItems> Items = new List<LVSItems>();

        /// <summary>
        /// Enter and Tab move down a column unless the host sets Horizontal.
        /// </summary>
        public EnterDirection EnterMode = EnterDirection.Vertical;

        /// <summary>
        /// DefPasteColor is the row colour F3 applies. DefOnColor and DefOffColor are passed to the
        /// record's ChangeColor when CSV output is switched on or off while IsCSVChangeColor is
        /// true.
        /// </summary>
        public Color DefPasteColor = Color.FromArgb(255, 221, 255, 238);
        public Color DefOnColor = Color.FromArgb(255, 0, 0, 0);
        public Color DefOffColor = Color.FromArgb(255, 164, 164, 164);

        /// <summary>
        /// 変更対象リスト
        /// </summary>
        public List<FileChangeData> SaveTaskList = new List<FileChangeData>();
        #endregion プロパティ

        #region パブリック変数
        //画像の色を変更に利用する色設定
        public bool IsCSVChangeColor = false;

        //IMEモード状態変更_手入力が前提か
        public bool IsCodeInput = false;

        //保存用タスク
        public Task SaveTask = null;
        //終了前判定
        public bool AppEnd = false;

        //ロック中処理
        private bool isLock = false;

        //編集中
        private bool isEdit;

        /// <summary>
        /// When true and a single cell is selected, ViewPaint also shades every visible row of the
        /// same record and file.
        /// </summary>
        public bool isSubSelect = false;
        #endregion パブリック変数

        #region イベント処理
        /// <summary>
        /// マウスホバイベントタイマー
        /// </summary>
        private Timer mouseHoverTimer = new Timer();

        //ソート順
        private bool sortAsc = true;

        /// <summary>
        /// Values of mouseStatus: MOUSE_HEADER_RESIZE while the cursor is within 5 px of a column's
        /// right edge in the header row, and MOUSE_NORMAL otherwise.
        /// </summary>
        private const int MOUSE_NORMAL = 0;
        private const int MOUSE_HEADER_NORMAL = 1;
        private const int MOUSE_HEADER_RESIZE = 2;

        /// <summary>
        /// isMouseDrag is true from a left mouse-down until mouse-up or Deactivate. The four
        /// mouseHover flags record which viewport edges, within 50 px, the drag is near, for use by
        /// mouseHoverTimer_Tick.
        /// </summary>
        private bool isMouseIn = false;
        private bool isMouseDrag = false;
        private int mouseTmpX = 0;
        private int mouseTmpY = 0;
        private int mouseStatus = 0;
        private int mouseOverHeaderIndex = -1;
        private bool mouseHoverTop = false;
        private bool mouseHoverBottom = false;
        private bool mouseHoverLeft = false;
        private bool mouseHoverRight = false;

        private void MouseInit()
        {
            // While a drag is near an edge, the timer fires every 100 ms and each tick scrolls one
            // step.
            mouseHoverTimer.Tick += new EventHandler(mouseHoverTimer_Tick);
            mouseHoverTimer.Interval = 100;
        }


        /// <summary>
        /// マウスホイールイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListViewCALRALIX_MouseWheel(object sender, MouseEventArgs e)
        {
            // One notch (Delta 120) with MouseWheelScrollLines at 3 gives Val = 3, so wheeling up
            // moves the top row 3 rows up. The result is clamped to 0..Maximum - LargeChange + 1,
            // the last reachable top row; that is 0..21 for 30 rows with 10 visible lines. When
            // the bar is disabled everything fits, so the wheel is ignored.
            if (vScroll.Enabled)
            {
                int Val = e.Delta * SystemInformation.MouseWheelScrollLines / 120;

                if (vScroll.Value - Val < 0)
                {
                    vScroll.Value = 0;
                }
                else if (vScroll.Value - Val > vScroll.Maximum - vScroll.LargeChange + 1)
                {
                    vScroll.Value = vScroll.Maximum - vScroll.LargeChange + 1;
                }
                else
                {
                    vScroll.Value -= Val;
                }
            }
        }

        /// <summary>
        /// マウスイベント_カーソルが乗り移ったとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Contents_MouseEnter(object sender, EventArgs e)
        {
            isMouseIn = true;
        }

        /// <summary>
        /// マウスイベント_カーソルが出ていったとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Contents_MouseLeave(object sender, EventArgs e)
        {
            // The cursor shape is reset on leaving, because SetCursor may have left the split
            // cursor showing from a header edge.
            this.Cursor = Cursors.Default;
            isMouseIn = false;
        }

        /// <summary>
        /// マウスイベント_カーソルが動いた時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Contents_MouseMove(object sender, MouseEventArgs e)
        {
            // During a header resize drag the column width follows the cursor, and nowHeaderPointX
            // is kept at least one pixel right of the column's left edge, so the width is never
            // below 1. With a left edge at 200, a cursor at 180 gives width 1 and a cursor at 320
            // gives 120.
            Point p = ContentsPanel.PointToClient(Cursor.Position);
            if (isMouseDrag && mouseStatus == MOUSE_HEADER_RESIZE)
            {
                nowHeaderPointX = p.X < (minHeaderPointX + 1) ? (minHeaderPointX + 1) : p.X;

                // Caps the drag 5000 px beyond the column's right edge as it was when the drag
                // started.
                nowHeaderPointX = p.X > (maxHeaderPointX + 5000) ? (maxHeaderPointX + 5000) : nowHeaderPointX;

                // Only the header width changes here. The ContentsPanel width and the horizontal
                // scroll range are recalculated on mouse-up.
                Header.Items[selectHeaderIndex].Width = nowHeaderPointX - minHeaderPointX;
                ContentsPanel.Invalidate();
            }
            else if (isMouseDrag && SelectedItems.Count != 0 && p.Y > Header.Height)
            {
                // Outside a resize, a left drag below the header extends the range. SetCursor
                // returns early while dragging, so the cursor shape stays fixed until release.
                DragSelect(p);
            }

            SetCursor(p);
        }

        /// <summary>
        /// マウスイベント_マウスが離れた時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Contents_MouseUp(object sender, MouseEventArgs e)
        {
            // Ending a left drag re-fits ContentsPanel to the columns, which may have been
            // resized, refreshes the horizontal bar and then stops edge auto-scrolling. Deactivate
            // repeats these steps when the form loses activation mid-drag.
            if (e.Button == MouseButtons.Left)
            {
                if (isMouseDrag)
                {
                    if (ContentsBasePanel.Width < (Header.Width + 5))
                    {
                        ContentsPanel.Width = Header.Width + 5;
                    }
                    else
                    {
                        ContentsPanel.Width = ContentsBasePanel.Width;
                    }

                    hScroll_Set();

                    ContentsPanel.Invalidate();
                }
                isMouseDrag = false;

                if (mouseHoverTimer.Enabled)
                {
                    mouseHoverTimer.Stop();
                }
            }
            
            if(e.Button == MouseButtons.Right)
            {
                // On release, the right button opens the context menu at the screen cursor
                // position; contextMenu_Opening may still cancel it.
                contextMenu.Show(new Point(Control.MousePosition.X, Control.MousePosition.Y));
            }
        }

        /// <summary>
        /// マウスイベント_マウスが押されたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Contents_MouseDown(object sender, MouseEventArgs e)
        {
            // A left press starts a drag and selects through ClickSelect. SetFocus moves keyboard
            // focus from any open editor back to this control, and the IME is set for the newly
            // active column.
            if (e.Button == MouseButtons.Left)
            {
                isMouseDrag = true;

                SetFocus(this.Handle);

                Point clickPoint = ContentsPanel.PointToClient(Cursor.Position);
                ClickSelect(clickPoint);
                mouseTmpX = clickPoint.X;
                mouseTmpY = clickPoint.Y;

                SetIMEMode();

                ContentsPanel.Invalidate();
            }
            else
            {
                // A right or other press changes the selection only while a single cell is
                // selected, so right-clicking inside a multi-cell selection keeps that selection
                // for the context menu.
                if (IsSingleSelect())
                {
                    SetFocus(this.Handle);

                    Point clickPoint = ContentsPanel.PointToClient(Cursor.Position);
                    ClickSelect(clickPoint);
                    mouseTmpX = clickPoint.X;
                    mouseTmpY = clickPoint.Y;

                    SetIMEMode();

                    ContentsPanel.Invalidate();

                }
            }
        }

        private void Contents_MouseClick(object sender, MouseEventArgs e)
        {

        }

        private void Contents_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double-click on a column boundary auto-fits the width. Each row's text in column
            // selectHeaderIndex is measured with the grid font and padded by 4 px, plus ICON_WIDTH
            // for column 0, so the widest text at 96 px in column 3 gives 100. The width is
            // written to that same column. A result of exactly 4, when all texts measure 0 px,
            // becomes 1; with no rows Max stays 0.
            if (mouseStatus == MOUSE_HEADER_RESIZE)
            {
                Graphics g = Graphics.FromHwnd(ContentsPanel.Handle);

                int Max = 0;
                foreach (var item in Items)
                {
                    Size size = TextRenderer.MeasureText(g, item.SubItems[selectHeaderIndex].Text, font_Base);
                    if (size.Width + 4 + (selectHeaderIndex == 0 ? ICON_WIDTH : 0) > Max)
                    {
                        Max = size.Width + 4 + (selectHeaderIndex == 0 ? ICON_WIDTH : 0);
                    }
                }
                g.Dispose();

                Header.Items[selectHeaderIndex].Width = 4 == Max ? 1 : Max;

                hScroll_Set();

                ContentsPanel.Invalidate();

            }
            else
            {
                // Elsewhere, a double-click below the header opens the editor on the active cell
                // that the preceding mouse-down selected.
                if (ContentsPanel.PointToClient(Cursor.Position).Y > Header.Height)
                {
                    EditMode();
                }
            }
        }

        /// <summary>
        /// マウスカーソル変更
        /// </summary>
        /// <param name="Pt"></param>
        private void SetCursor(Point Pt)
        {
            // The cursor shape and mouseStatus stay frozen during a drag, so a resize keeps its
            // column.
            if (isMouseDrag) { return; }

            int status = MOUSE_NORMAL;

            if (Pt.Y < Header.Height)
            {
                // Walks the column right edges: xTmp accumulates the widths, and a cursor within 5
                // px either side of an edge selects that column for resizing. With widths 100 and
                // 80 the edges are at 100 and 180, so x = 97 hits the first. mouseOverHeaderIndex
                // ends as the index of the hit column.
                int xTmp = 0;
                mouseOverHeaderIndex = 0;
                foreach (LVSHeaderItem item in Header.Items)
                {
                    xTmp += item.Width;
                    if ((xTmp - 5) < Pt.X && Pt.X < (xTmp + 5))
                    {
                        minHeaderPointX = xTmp - item.Width;
                        maxHeaderPointX = xTmp;
                        if (item.Index < Header.Items.Count - 1)
                        {
                            // When the next column is 5 px wide or less, the grip resizes that
                            // next column instead, starting from this edge, so a nearly hidden
                            // column can be pulled open again.
                            if (Header.Items[item.Index + 1].Width <= 5)
                            {
                                selectHeaderIndex = item.Index + 1;
                                minHeaderPointX = xTmp;
                                maxHeaderPointX += Header.Items[item.Index + 1].Width;
                            }
                            else
                            {
                                selectHeaderIndex = item.Index;
                            }
                        }
                        else
                        {
                            selectHeaderIndex = item.Index;
                        }
                        status = MOUSE_HEADER_RESIZE;
                        break;
                    }
                    mouseOverHeaderIndex++;
                }
            }

            if (status == MOUSE_HEADER_RESIZE)
            {
                this.Cursor = Cursors.VSplit;
                mouseStatus = status;
            }
            else
            {
                this.Cursor = Cursors.Default;
                mouseStatus = status;
            }
        }

        /// <summary>
        /// クリック時処理
        /// </summary>
        /// <param name="Pt">クリック点</param>
        private void ClickSelect(Point Pt)
        {
            // A click on the header row sorts by that column unless the cursor is on a resize
            // grip. The column is found by cumulative width, and a click right of the last column
            // (selx -1) does nothing.
            if (Pt.Y <= Header.Height)//ヘッダークリック
            {
                if (mouseStatus == MOUSE_HEADER_RESIZE) { return; }
                int selx = -1;
                int minx = 0;
                for (int x = 0; x < Header.Items.Count; x++)
                {
                    if (minx <= Pt.X && Pt.X <= minx + Header.Items[x].Width)
                    {
                        selx = x;
                        break;
                    }
                    minx += Header.Items[x].Width;
                }
                if (selx == -1) { return; }

                if (selx == 0 && IsFileCell)
                {
                    // With a file column, column 0 sorts by each row's Text. For equal texts the
                    // comparer puts the lower DataIndex first, in both directions; for example,
                    // DataIndex 3 comes before 7. A row compared with itself gives 0.
                    Items.Sort((a, b) =>
                    {
                        if (a.Text == b.Text)
                        {
                            if (a.DataIndex == b.DataIndex)
                            {
                                return 0;
                            }
                            if (a.DataIndex < b.DataIndex)
                            {
                                return -1;
                            }
                            return 1;
                        }
                        return string.Compare(a.Text, b.Text) * (sortAsc ? 1 : -1);
                    });
                }
                else if (selx != moneyIndex)
                {
                    // Other columns except the money column compare SubItems Text with
                    // culture-sensitive string.Compare. List.Sort is not stable, so rows with
                    // equal text may change their relative order.
                    Items.Sort((a, b) =>
                    {
                        return string.Compare(a.SubItems[selx].Text, b.SubItems[selx].Text) * (sortAsc ? 1 : -1);
                    });
                }
                else
                {
                    // The money column compares Num values. When both are present they compare
                    // numerically, when both are null they compare by Text, and when only one is
                    // null that row comes first ascending and last descending.
                    Items.Sort((a, b) =>
                    {
                        if (a.SubItems[selx].Num != null && b.SubItems[selx].Num != null)
                        {
                            if (a.SubItems[selx].Num == b.SubItems[selx].Num) { return 0; }
                            return (a.SubItems[selx].Num > b.SubItems[selx].Num ? 1 : -1) * (sortAsc ? 1 : -1);
                        }
                        else if (a.SubItems[selx].Num == null && b.SubItems[selx].Num == null)
                        {
                            return string.Compare(a.SubItems[selx].Text, b.SubItems[selx].Text) * (sortAsc ? 1 : -1);
                        }
                        else
                        {
                            return (a.SubItems[selx].Num == null ? -1 : 1) * (sortAsc ? 1 : -1);
                        }
                    });
                }

                // sortAsc is shared by all columns and flips after every sort, so the next header
                // click on any column sorts the other way.
                sortAsc = !sortAsc;

                // Sorting changes the row indices, so the whole selection is dropped and
                // SelectedChanged is raised with nothing selected.
                SelectedItems.Clear();
                ClearSelectCell();
                SelectedSftPos.X = -1;
                SelectedSftPos.Y = -1;

                SelectChange();

                ContentsPanel.Invalidate();
            }
            else//ヘッダー以外クリック
            {
                int sx = -1;
                // The row index comes from y, with the header taking the first row band: sy = top
                // row + floor((y + 1) / rowHeight) - 1. With 24 px rows and vScroll.Value 5, y =
                // 30 gives 5 and y = 50 gives 6. sx stays -1 when the click lies right of the last
                // column.
                int sy = vScroll.Value + (Pt.Y + 1) / Header.Height - 1;
                int minx = 0;

                for (int x = 0; x < Header.Items.Count; x++)
                {
                    if (minx <= Pt.X && Pt.X <= minx + Header.Items[x].Width)
                    {
                        sx = x;
                        break;
                    }
                    minx += Header.Items[x].Width;
                }

                // Shift-click stores the clicked cell as the moving end, then stretches the range
                // from the active cell SelectedItems[0] to it, so a RangeChangeEvent handler sees
                // the live range. SelectedChanged is not raised on this path.
                if ((ModifierKeys & Keys.Shift) == Keys.Shift)//Shiftが押されているか
                {
                    SelectedSftPos.X = sx;
                    SelectedSftPos.Y = sy;
                    if (SelectedItems.Count != 0)
                    {
                        SelectedItemsRange.SetFromTo(SelectedItems[0].X, SelectedItems[0].Y, sx, sy, false);
                    }
                    else
                    {
                        AddSelectCell(SelectedItems, sx, sy);
                    }
                }
                else if ((ModifierKeys & Keys.Control) == Keys.Control)//Controlが押されているか
                {
                    // Ctrl-click first freezes any active Shift range into SelectedItemsRangeList
                    // so it stays selected, then adds the clicked cell as the new active cell.
                    if (SelectedSftPos.X != -1 && SelectedSftPos.Y != -1)
                    {
                        MergeSelectCell();
                    }
                    SelectedSftPos.X = -1;
                    SelectedSftPos.Y = -1;

                    AddSelectCell(SelectedItems, sx, sy);

                    SelectChange();
                }
                else
                {
                    // A plain click discards every selection part and selects only the clicked
                    // cell.
                    SelectedItems.Clear();
                    ClearSelectCell();
                    SelectedSftPos.X = -1;
                    SelectedSftPos.Y = -1;

                    AddSelectCell(SelectedItems, sx, sy);

                    SelectChange();
                }

            }
        }

        /// <summary>
        /// マウスを押しながら移動
        /// </summary>
        /// <param name="Pt"></param>
        private void DragSelect(Point Pt)
        {
            // The point is clamped to the painted grid: x to 0..Header.Width, and y from just
            // below the header to the panel height. Dragging outside the grid therefore still
            // selects edge cells.
            if (Pt.X < 0) { Pt.X = 0; }
            if (Pt.X > Header.Width) { Pt.X = Header.Width; }
            if (Pt.Y <= Header.Height) { Pt.Y = Header.Height + 1; }
            if (Pt.Y > ContentsPanel.Height) { Pt.Y = ContentsPanel.Height; }
            try
            {
                // The edge zones are 50 px wide. Left and right are measured in panel coordinates
                // offset by hScroll.Value, because the panel itself is shifted left by that
                // amount. With hScroll.Value 200 and a 695 px viewport, x below 250 or above 845
                // starts auto-scrolling.
                mouseHoverTop = Pt.Y < 50;
                mouseHoverBottom = Pt.Y > ContentsBasePanel.Height - 50;
                mouseHoverLeft = Pt.X < (hScroll.Value + 50);
                mouseHoverRight = Pt.X > (ContentsBasePanel.Width + hScroll.Value - 50);

                if (mouseHoverTop || mouseHoverBottom || mouseHoverLeft || mouseHoverRight)
                {
                    mouseHoverTimer.Start();
                }
                else
                {
                    mouseHoverTimer.Stop();
                }
            }
            catch
            {

            }

            if (Pt.Y > Header.Height)//ヘッダー以外クリック
            {
                int sx = -1;
                // Uses the same row formula as ClickSelect. A row past the end is pulled back to
                // the last row, so dragging into the blank area below 12 rows selects row 11.
                int sy = vScroll.Value + (Pt.Y + 1) / Header.Height - 1;
                int minx = 0;

                for (int x = 0; x < Header.Items.Count; x++)
                {
                    if (minx <= Pt.X && Pt.X <= minx + Header.Items[x].Width)
                    {
                        sx = x;
                        break;
                    }
                    minx += Header.Items[x].Width;
                }

                if (SelectedItems.Count != 0)
                {
                    if (sy >= Items.Count)
                    {
                        sy = Items.Count - 1;
                    }
                    // The fixed corner is always SelectedItems[0]; only the other end follows the
                    // cursor.
                    SelectedItemsRange.SetFromTo(SelectedItems[0].X, SelectedItems[0].Y, sx, sy, false);
                }
                else
                {
                    if (sy >= Items.Count)
                    {
                        sy = Items.Count - 1;
                    }
                    AddSelectCell(SelectedItems, sx, sy);
                }
                SelectedSftPos.X = sx;
                SelectedSftPos.Y = sy;
                ContentsPanel.Invalidate();
            }
        }

        /// <summary>
        /// マウスホバータイマー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mouseHoverTimer_Tick(object sender, EventArgs e)
        {
            // Each tick scrolls one row, or 30 px horizontally, toward the edge the drag is near,
            // then reruns DragSelect with the current cursor position so the range grows into the
            // newly shown cells. Horizontal steps stop at 0 and at Maximum - LargeChange + 1.
            Point Pt = ContentsPanel.PointToClient(Cursor.Position);
            if (vScroll.Enabled)
            {
                if (mouseHoverTop)
                {
                    if (vScroll.Value > vScroll.Minimum)
                    {
                        vScroll.Value--;
                        DragSelect(Pt);
                    }
                }
                if (mouseHoverBottom)
                {
                    if (vScroll.Value < vScroll.Maximum - vScroll.LargeChange + 1)
                    {
                        vScroll.Value++;
                        DragSelect(Pt);
                    }
                }
            }
            if (hScroll.Enabled)
            {
                int v = 30;
                if (mouseHoverLeft)
                {
                    if (hScroll.Value > 0)
                    {
                        hScroll.Value = 0 > (hScroll.Value - v) ? 0 : hScroll.Value - v;
                        DragSelect(Pt);
                    }
                }
                if (mouseHoverRight)
                {
                    if (hScroll.Value < hScroll.Maximum - hScroll.LargeChange + 1)
                    {
                        hScroll.Value = (hScroll.Value + v) > (hScroll.Maximum - hScroll.LargeChange + 1) ? hScroll.Maximum - hScroll.LargeChange + 1 : hScroll.Value + v;
                        DragSelect(Pt);
                    }
                }
            }
        }

        /// <summary>
        /// 選択範囲に追加
        /// </summary>
        /// <param name="sx"></param>
        /// <param name="sy"></param>
        private void AddSelectCell(List<LVSSelectedItem> item, int sx, int sy)
        {
            // A point below the last row, or with sx -1, is ignored. An already selected cell is
            // moved rather than duplicated, and the new entry always goes to index 0, which makes
            // it the active cell.
            if (sy < Items.Count && sx != -1)
            {
                var exItem = item.Find(n => n.X == sx && n.Y == sy);
                var newItem = new LVSSelectedItem(sx, sy);
                if (exItem == null)
                {
                    item.Insert(0, newItem);
                }
                else
                {
                    item.Remove(exItem);
                    item.Insert(0, newItem);
                }
            }
        }

        /// <summary>
        /// 選択範囲をクリア
        /// </summary>
        private void ClearSelectCell()
        {
            // Clears only the frozen ranges. Callers reset SelectedItems and SelectedSftPos
            // themselves.
            SelectedItemsRangeList.Clear();
        }

        /// <summary>
        /// 選択範囲をマージ
        /// </summary>
        private void MergeSelectCell()
        {
            // Copies the current range's corners into new objects, so later changes to
            // SelectedItemsRange do not alter the frozen copy.
            SelectedItemsRangeList.Add(new LVSSelectedItemRange(new LVSSelectedItem(SelectedItemsRange.From.X, SelectedItemsRange.From.Y), new LVSSelectedItem(SelectedItemsRange.To.X, SelectedItemsRange.To.Y)));
        }
        #endregion イベント処理

        #region ペイント
        /// <summary>
        /// The brushes and pens are created once by InitializePaint from the color_ fields below.
        /// Changing a color_ field afterwards has no effect until InitializePaint runs again.
        /// </summary>
        SolidBrush brush_Background;
        SolidBrush brush_Base;
        SolidBrush brush_LightLine;
        SolidBrush brush_DarkLine;
        SolidBrush brush_ResizaLine;
        SolidBrush brush_Select;
        SolidBrush brush_SelectBG;
        SolidBrush brush_SelectHeaderBG;

        Pen pen_Base;
        Pen pen_LightLine;
        Pen pen_DarkLine;
        Pen pen_ResizaLine;
        Pen pen_Select;
        Pen pen_SelectHeader;

        Color color_Background = Color.FromArgb(255, 255, 255, 255);
        Color color_Base = Color.FromArgb(255, 247, 247, 247);
        Color color_LightLine = Color.FromArgb(255, 213, 213, 213);
        Color color_DarkLine = Color.FromArgb(255, 173, 173, 173);
        Color color_ResizaLine = Color.FromArgb(255, 173, 173, 173);
        Color color_Select = Color.FromArgb(255, 28, 138, 198);
        /// <summary>
        /// Semi-transparent overlay drawn over selected cells, so the cells' own background colours
        /// show through.
        /// </summary>
        Color color_SelectBG = Color.FromArgb(48, 28, 138, 198);
        Color color_SelectHeaderBG = Color.FromArgb(255, 205, 230, 248);
        Color color_ChildData = Color.FromArgb(255, 32, 32, 32);

        /// <summary>
        /// GraphicsUnit.Pixel keeps these sizes in pixels. font_Base is also used by the editor,
        /// the message banners and auto-fit measuring; font_ChildBase is used for child-row text in
        /// column 0.
        /// </summary>
        Font font_Base = new System.Drawing.Font("メイリオ", 13F, FontStyle.Regular, GraphicsUnit.Pixel);
        Font font_ChildBase = new System.Drawing.Font("メイリオ", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
        #endregion ペイント

        /// <summary>
        /// ペイント初期化
        /// </summary>
        public void InitializePaint()
        {
            // Called from the constructor before the first paint; ViewPaint assumes every brush
            // and pen here exists.
            brush_Background = new SolidBrush(color_Background);
            brush_Base = new SolidBrush(color_Base);
            brush_LightLine = new SolidBrush(color_LightLine);
            brush_DarkLine = new SolidBrush(color_DarkLine);
            brush_ResizaLine = new SolidBrush(color_DarkLine);
            brush_Select = new SolidBrush(color_Select);
            brush_SelectBG = new SolidBrush(color_SelectBG);
            brush_SelectHeaderBG = new SolidBrush(color_SelectHeaderBG);

            pen_Base = new Pen(color_Base);
            pen_LightLine = new Pen(color_LightLine);
            pen_DarkLine = new Pen(color_DarkLine);
            pen_ResizaLine = new Pen(color_DarkLine);
            pen_Select = new Pen(color_Select, 3);
            pen_SelectHeader = new Pen(color_SelectHeaderBG, 3);
        }

        /// <summary>
        /// ペイント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Contents_Paint(object sender, PaintEventArgs e)
        {
            ViewPaint(e.Graphics);
        }

        /// <summary>
        /// ペイント
        /// </summary>
        /// <param name="g"></param>
        private void ViewPaint(Graphics g)
        {
            //描画対象の確認
            int maxW = ContentsPanel.Width;
            // Repaints the whole panel each time, in layers: background, header strip, grid lines,
            // per-column header text and visible cell contents, then selection overlays and
            // borders, then shading of related records. Row r is drawn at y = (r - vScroll.Value +
            // 1) × Header.Height, one band below the header.
            int maxH = ContentsPanel.Height;

            //描画モードの調整
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            // 編集エリアの背景
            g.FillRectangle(brush_Background, 0, 0, maxW, maxH);

            //ヘッダーの背景
            g.FillRectangle(brush_Base, 0, 0, maxW, Header.Height);

            //ヘッダーの下のボーダーライン
            g.DrawLine(pen_DarkLine, 0, Header.Height, maxW, Header.Height);

            {//横線描画処理
                // Horizontal lines start under the first data row and repeat every row height down
                // to the bottom, however many rows exist.
                int h = Header.Height + Header.Height;
                while (h < maxH)
                {
                    g.DrawLine(pen_DarkLine, 0, h, maxW, h);
                    h += Header.Height;
                }
            }

            {//縦線描画
                // Draws a vertical line at each column's right edge, the running sum of the
                // widths.
                int w = 0;
                foreach (LVSHeaderItem item in Header.Items)
                {
                    w += item.Width;
                    g.DrawLine(pen_DarkLine, w, 0, w, maxH);
                }
            }

            //ヘッダー及びコンテンツ描画処理
            int Xtmp = 0;
            int Ytmp = 0;
            int Stemp = vScroll.Value;
            List<int> wList = new List<int>();
            //ヘッダー
            if (Header != null)
            {
                Xtmp = 0;
                int iconW = 0;
                foreach (LVSHeaderItem item in Header.Items)
                {
                    // Only the first column (x = 0) reserves ICON_WIDTH before its text.
                    iconW = Xtmp == 0 ? ICON_WIDTH : 0;

                    if (SelectedItems.Count != 0)
                    {
                        // The header of the active cell's column is shaded and gets a thick
                        // underline.
                        if (item.Index == SelectedItems[0].X)
                        {
                            g.FillRectangle(brush_SelectHeaderBG, Xtmp + (item.Index == 0 ? 0 : 1), 0, item.Width - (item.Index == 0 ? 0 : 1), Header.Height);
                            g.DrawLine(pen_Select, Xtmp + (item.Index == 0 ? 0 : 1), Header.Height, Xtmp + item.Width, Header.Height);
                        }
                    }

                    var textFlag = TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.WordEllipsis;
                    TextRenderer.DrawText(g, item.Header, font_Base, new Rectangle(Xtmp, 2, item.Width - 1, Header.Height - 1), Color.Black, textFlag);

                    //コンテンツ
                    for (int i = Stemp; i < Items.Count; i++)
                    {
                        //下にはみ出る場合は処理しない
                        Ytmp = (i - Stemp + 1) * Header.Height + 2;
                        // Rows are painted from the top row down to the first row that would start
                        // below the panel, where painting stops.
                        if (Ytmp > maxH) { break; }

                        // Each cell's own BackColor fills its band, inset 1 px from the left grid
                        // line in every column except column 0.
                        using (SolidBrush brush_Cell = new SolidBrush(Items[i].SubItems[item.Index].BackColor))
                        {
                            g.FillRectangle(brush_Cell, Xtmp + (item.Index == 0 ? 0 : 1), Ytmp - 1, item.Width - (item.Index == 0 ? 0 : 1), Header.Height - 1);
                        }

                        //出力OFF状態のアイコン_左列表示
                        if (item.Index == 0)
                        {
                            // Rows excluded from CSV output show two red bars with white outlines
                            // in the icon area.
                            if (!Items[i].IsOutputCSV)
                            {
                                g.FillRectangle(Brushes.White, 5, Ytmp + 5, 5, Header.Height - 13);
                                g.FillRectangle(Brushes.White, 11, Ytmp + 5, 5, Header.Height - 13);
                                g.FillRectangle(Brushes.Red, 6, Ytmp + 6, 3, Header.Height - 15);
                                g.FillRectangle(Brushes.Red, 12, Ytmp + 6, 3, Header.Height - 15);
                            }
                        }
                        //登録番号アイコン_左列表示
                        if (item.Index == 0)
                        {
                            // Rows flagged with a registration number show a small green square
                            // marker in the icon area.
                            if (Items[i].IsRegistrationNumber)
                            {
                                g.FillRectangle(Brushes.White, 3, Ytmp + 2, 10, 10);
                                g.FillRectangle(Brushes.ForestGreen, 4, Ytmp + 3, 8, 8);
                                g.FillRectangle(Brushes.White, 5, Ytmp + 4, 6, 2);
                                g.FillRectangle(Brushes.White, 7, Ytmp + 5, 2, 5);
                            }
                        }

                        //表示テキスト_子要素か
                        if (Items[i].IsChild && item.Index == 0)
                        {
                            // Child rows show their first-column text in brackets, in the smaller
                            // darker font, indented by CHILD_INDENT.
                            TextRenderer.DrawText(g, $"({Items[i].SubItems[item.Index].Text})", font_ChildBase, new Rectangle(Xtmp + iconW + CHILD_INDENT, Ytmp + 1, item.Width - 1 - iconW - CHILD_INDENT, Header.Height - 3), color_ChildData, textFlag | item.TextFormat);
                        }
                        else
                        {
                            TextRenderer.DrawText(g, Items[i].SubItems[item.Index].Text, font_Base, new Rectangle(Xtmp + iconW, Ytmp, item.Width - 1 - iconW, Header.Height - 1), Color.Black, textFlag | item.TextFormat);
                        }
                    }

                    // wList collects each column's left x for the selection pass below.
                    wList.Add(Xtmp);
                    Xtmp += item.Width;
                }
            }

            //選択範囲
            Xtmp = 0;
            // IsSelect decides membership for every visible cell. Selected cells other than the
            // active cell SelectedItems[0] get the translucent overlay; the active cell stays
            // unshaded. An edge is drawn only where the neighbouring cell in that direction is not
            // selected, so a rectangle or a set of merged ranges gets a single outline.
            if (SelectedItems.Count != 0)
            {
                for (int j = Stemp; j < Items.Count; j++)
                {
                    Ytmp = (j - Stemp + 1) * Header.Height + 2;
                    if (Ytmp > maxH)
                    {
                        break;
                    }
                    for (int i = 0; i < Header.Items.Count; i++)
                    {
                        bool flg = IsSelect(i, j);
                        if (flg)
                        {
                            if (SelectedItems[0].X != i || SelectedItems[0].Y != j)
                            {
                                g.FillRectangle(brush_SelectBG, wList[i], Header.Height * (j - Stemp + 1), Header.Items[i].Width, Header.Height);
                            }
                        }
                        if (flg)
                        {
                            // The top edge is drawn unless the cell above is selected; row 0
                            // always gets it.
                            if (!(j != 0 && IsSelect(i, j - 1)))
                            {
                                g.DrawLine(pen_Select, wList[i] - 1, Header.Height * (j - Stemp + 1), wList[i] + Header.Items[i].Width + 2, Header.Height * (j - Stemp + 1));
                            }
                        }
                        if (flg)
                        {
                            // The bottom edge is drawn unless the cell below is selected; the last
                            // row always gets it.
                            if (!(j != Items.Count - 1 && IsSelect(i, j + 1)))
                            {
                                g.DrawLine(pen_Select, wList[i] - 1, Header.Height * (j - Stemp + 1) + Header.Height, wList[i] + Header.Items[i].Width + 2, Header.Height * (j - Stemp + 1) + Header.Height);
                            }
                        }
                        if (flg)
                        {
                            // Left and right edges follow the same rule with the neighbouring
                            // columns, and the first and last columns always get their outer edge.
                            if (!(i != 0 && IsSelect(i - 1, j)))
                            {
                                g.DrawLine(pen_Select, wList[i], Header.Height * (j - Stemp + 1) - 1, wList[i], Header.Height * (j - Stemp + 1) + Header.Height + 2);
                            }
                        }
                        if (flg)
                        {
                            if (!(i != Header.Items.Count - 1 && IsSelect(i + 1, j)))
                            {
                                g.DrawLine(pen_Select, wList[i] + Header.Items[i].Width, Header.Height * (j - Stemp + 1) - 1, wList[i] + Header.Items[i].Width, Header.Height * (j - Stemp + 1) + Header.Height + 2);
                            }
                        }
                    }
                }

                //関連選択状態のハイライト表示
                if (SelectedItems.Count == 1 && isSubSelect)
                {
                    // Applies only when no multi-cell range is active. recordId is the active
                    // row's record: its ParentUID, or its UID for a root row. Every row from the
                    // top row onward whose UID or ParentUID equals it and whose FilePath matches
                    // is shaded, except the active cell; for example, a root row u1 and its
                    // children with ParentUID u1.
                    if ((SelectedItemsRange.From.X == SelectedItemsRange.To.X && SelectedItemsRange.From.Y == SelectedItemsRange.To.Y) || (SelectedSftPos.X == -1 && SelectedSftPos.Y == -1))
                    {
                        var filePath = Items[SelectedItems[0].Y].FilePath;
                        var recordId = string.IsNullOrEmpty(Items[SelectedItems[0].Y].ParentUID) ? Items[SelectedItems[0].Y].UID : Items[SelectedItems[0].Y].ParentUID;

                        for (int j = Stemp; j < Items.Count; j++)
                        {
                            if (Items[j].UID == recordId || Items[j].ParentUID == recordId)
                            {
                                if (Items[j].FilePath == filePath)
                                {
                                    for (int i = 0; i < Header.Items.Count; i++)
                                    {
                                        if (j != SelectedItems[0].Y || i != SelectedItems[0].X)
                                        {
                                            g.FillRectangle(brush_SelectBG, wList[i], Header.Height * (j - Stemp + 1), Header.Items[i].Width, Header.Height);
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 選択状態を取得
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <returns></returns>
        private bool IsSelect(int X, int Y)
        {
            // A cell is selected if it lies in the live Shift range (only while SelectedSftPos is
            // set), in any frozen range, or matches a single selected cell according to
            // LVSSelectedItemComparer.
            if (SelectedSftPos.X != -1 && SelectedSftPos.Y != -1 && IsRengeSelect(SelectedItemsRange, X, Y))
            {
                return true;
            }
            foreach (LVSSelectedItemRange Range in SelectedItemsRangeList)
            {
                if (IsRengeSelect(Range, X, Y))
                {
                    return true;
                }
            }
            if (SelectedItems.Contains(new LVSSelectedItem(X, Y), new LVSSelectedItemComparer()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 範囲指定の選択状態を取得
        /// </summary>
        /// <param name="Range">範囲指定</param>
        /// <param name="SelectX">選択位置X</param>
        /// <param name="SelectY">選択位置Y</param>
        /// <returns></returns>
        private bool IsRengeSelect(LVSSelectedItemRange Range, int SelectX, int SelectY)
        {
            // Inclusive on both corners, and assumes From is the top-left and To the bottom-right;
            // a range stored the other way round matches no cell.
            if (Range.From.X <= SelectX && SelectX <= Range.To.X && Range.From.Y <= SelectY && SelectY <= Range.To.Y)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 指定セル始点
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private void SetSelection(int x, int y)
        {
            // ブロック切り替え処理
            if (vScroll.Value >= y)
            {
                // Scrolls so that cell (x, y) is visible. A row at or above the top row becomes
                // the top row. A row whose band would end below the panel becomes the bottom
                // visible row; with 10 visible lines, moving to row 30 sets the top row to 22.
                vScroll.Value = y;
            }
            else if (ContentsPanel.Height < (y - vScroll.Value + 2) * Header.Height)
            {
                // コンテンツ選択位置表示に表示範囲変更
                vScroll.Value = y - vScroll.LargeChange + 2;
            }
            // xtmp ends as the left edge and wtmp as the width of column x; widths 100, 80, 120
            // with x = 2 give 180 and 120. The bar moves only when the column sticks out on the
            // left or the right, and hScroll_ValueChanged then shifts the panel.
            int xtmp = 0;
            int wtmp = 0;
            // コンテンツ選択位置表示に表示範囲変更
            for (int i = 0; i <= x; i++)
            {
                xtmp += wtmp;
                wtmp = Header.Items[i].Width;
            }
            if (ContentsBasePanel.Width < ContentsPanel.Width)
            {
                if (hScroll.Value > xtmp)
                {
                    hScroll.Value = xtmp;
                }
                else if (hScroll.Value + hScroll.LargeChange < xtmp + wtmp)
                {
                    hScroll.Value = xtmp + wtmp - hScroll.LargeChange;
                }
            }
        }

        /// <summary>
        /// 選択列のIMEモード設定
        /// </summary>
        public void SetIMEMode()
        {
            // Chooses the IME state from the active cell's column. With a file column, columns 0–2
            // always turn it off and columns 3–4 always on, and other columns are on unless
            // IsCodeInput is set. Without the file column every index is one lower (0–1 off, 2–3
            // on). With nothing selected the state is left unchanged.
            if (SelectedItems.Count != 0)
            {
                if (IsFileCell)
                {
                    if (SelectedItems[0].X == 0 || SelectedItems[0].X == 1 || SelectedItems[0].X == 2)
                    {
                        this.ImeMode = ImeMode.Off;
                        IMEMode(false);
                    }
                    else
                    {
                        if (IsCodeInput && !((SelectedItems[0].X == 3) || (SelectedItems[0].X == 4)))
                        {
                            this.ImeMode = ImeMode.Off;
                            IMEMode(false);
                        }
                        else
                        {
                            this.ImeMode = ImeMode.On;
                            IMEMode(true);
                        }
                    }
                }
                else
                {
                    if (SelectedItems[0].X == 0 || SelectedItems[0].X == 1)
                    {
                        this.ImeMode = ImeMode.Off;
                        IMEMode(false);
                    }
                    else
                    {
                        if (IsCodeInput && !((SelectedItems[0].X == 2) || (SelectedItems[0].X == 3)))
                        {
                            this.ImeMode = ImeMode.Off;
                            IMEMode(false);
                        }
                        else
                        {
                            this.ImeMode = ImeMode.On;
                            IMEMode(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// IMEモード
        /// </summary>
        /// <param name="OpenFlag">開閉状態</param>
        private void IMEMode(bool OpenFlag)
        {
            // Opens or closes the IME on this window's input context and releases the context
            // handle straight afterwards.
            IntPtr hIMC = ImmGetContext(this.Handle);
            ImmSetOpenStatus(hIMC, OpenFlag);
            ImmReleaseContext(this.Handle, hIMC);
        }
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // When the IME begins composing, a blank editor is first opened on the active cell
                // so the composed text goes into it, followed by a 2 ms sleep. The composition
                // window is then placed at point (0, 0) with CFS_POINT before default handling
                // continues.
                case WM_IME_STARTCOMPOSITION:
                    //ペイント後、座標操作
                    EditMode(Keys.None, true);
                    System.Threading.Thread.Sleep(2);

                    IntPtr hIMC = ImmGetContext(this.Handle);
                    COMPOSITIONFORM comp = new COMPOSITIONFORM();
                    comp.dwStyle = CFS_POINT;
                    comp.ptCurrentPos.x = 0; //ペインの離れている位置：入力が表示される
                    comp.ptCurrentPos.y = 0; //ペインの離れている位置：入力が表示される

                    ImmSetCompositionWindow(hIMC, ref comp);
                    ImmReleaseContext(Handle, hIMC);

                    base.WndProc(ref m);
                    break;
                // The first time this message arrives, an input context is created with
                // ImmCreateContext and kept; each time, it is associated with this window using
                // IACE_DEFAULT before default processing.
                case WM_IME_SETCONTEXT:
                    //IMEを取得するために無いとだめだった
                    if (createdHimc == IntPtr.Zero)
                    {
                        createdHimc = ImmCreateContext();
                    }
                    ImmAssociateContextEx(Handle, createdHimc, ImmAssociateContextExFlags.IACE_DEFAULT);

                    base.WndProc(ref m);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// コンテキストメニューオープン時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void contextMenu_Opening(object sender, CancelEventArgs e)
        {
            // No menu is shown without a selection, and Paste is enabled only when the clipboard
            // holds text. Row add is enabled for a single cell (no range, or a one-cell range),
            // and row delete only when that cell's row is a child row; any larger selection
            // disables both.
            if (SelectedItems.Count == 0)
            {
                e.Cancel = true;
                return;
            }
            ContextPaste.Enabled = Clipboard.ContainsText();
            if (SelectedItems.Count == 1)
            {
                if (SelectedSftPos.X == -1 || (SelectedItemsRange.From.X == SelectedItemsRange.To.X && SelectedItemsRange.From.Y == SelectedItemsRange.To.Y))
                {
                    ContextDataAdd.Enabled = true;
                    ContextDataDelete.Enabled = Items[SelectedItems[0].Y].IsChild;
                    return;
                }
            }
            ContextDataAdd.Enabled = false;
            ContextDataDelete.Enabled = false;
        }

        /// <summary>
        /// コンテキストSPRAIで CSV出力するに
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextOutput_Click(object sender, EventArgs e)
        {
            // These menu clicks set the flag on every row touched by the selection, then repaint
            // so the icons update.
            OutPutCSVState(true);
            ContentsPanel.Invalidate();
        }

        /// <summary>
        /// コンテキストSPRAIで CSV出力しないに
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextNoOutput_Click(object sender, EventArgs e)
        {
            OutPutCSVState(false);
            ContentsPanel.Invalidate();
        }

        /// <summary>
        /// コンテキストSPRAIで 登録番号ありに
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextRegistNum_Click(object sender, EventArgs e)
        {
            IsRegistNumState(true);
            ContentsPanel.Invalidate();
        }

        /// <summary>
        /// コンテキストSPRAIで 登録番号なしに
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextNoRegistNum_Click(object sender, EventArgs e)
        {
            IsRegistNumState(false);
            ContentsPanel.Invalidate();
        }

        /// <summary>
        /// ContextCopy
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextCopy_Click(object sender, EventArgs e)
        {
            Copy();
        }

        /// <summary>
        /// ContextPaste
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextPaste_Click(object sender, EventArgs e)
        {
            Paste();
        }

        /// <summary>
        /// DataAdd
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextDataAdd_Click(object sender, EventArgs e)
        {
            DataAdd();
        }

        /// <summary>
        /// DataDelete
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextDataDelete_Click(object sender, EventArgs e)
        {
            DataDelete();
        }


        /// <summary>
        /// ContextFileDelete
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextFileDelete_Click(object sender, EventArgs e)
        {
            FileDelete();
        }

        /// <summary>
        /// ContextOtherColor
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextOtherColor_Click(object sender, EventArgs e)
        {
            // The custom colour dialog is modal; cancelling it leaves the cells unchanged.
            ColorSelect colorSelect = new ColorSelect();
            if (colorSelect.ShowDialog(this) == DialogResult.OK)
            {
                SetColor(colorSelect.Color);
                ContentsPanel.Invalidate();
            }
        }

        /// <summary>
        /// ContextExplorer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextExplorer_Click(object sender, EventArgs e)
        {
            // The explorer and batch-create items only raise events; the host decides what to show
            // or create.
            OnExplorerShow(sender, e);
        }

        /// <summary>
        /// ContextBatchCreate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextBatchCreate_Click(object sender, EventArgs e)
        {
            OnBatchCreate(sender, e);
        }

        /// <summary>
        /// 選択要素が単体であるかを確認する
        /// </summary>
        /// <returns></returns>
        public bool IsSingleSelect()
        {
            // True when at most one individual cell is selected, no ranges are frozen, and any
            // live range covers just one cell. An empty selection also counts as single.
            if (SelectedItems.Count > 1) { return false; }
            if (SelectedItemsRangeList.Count != 0) { return false; }
            if (SelectedSftPos.X != -1)
            {
                if (SelectedItemsRange.From.X != SelectedItemsRange.To.X) { return false; }
                if (SelectedItemsRange.From.Y != SelectedItemsRange.To.Y) { return false; }
            }
            return true;
        }


        /// <summary>
        /// ColorSet
        /// </summary>
        /// <param name="ColorCode"></param>
        private void SetColor(Color ColorCode)
        {
            // Colours the individual cells first, then the live range, then the frozen ranges;
            // overlapping parts are simply coloured again.
            foreach (LVSSelectedItem item in SelectedItems)
            {
                Items[item.Y].SubItems[item.X].BackColor = ColorCode;
            }
            if (SelectedSftPos.X != -1 && SelectedSftPos.Y != -1)
            {
                ColorPaste(SelectedItemsRange, ColorCode);
            }
            foreach (LVSSelectedItemRange Range in SelectedItemsRangeList)
            {
                ColorPaste(Range, ColorCode);
            }
        }

        /// <summary>
        /// 選択行のCSV出力状態を設定
        /// </summary>
        /// <param name="State">出力状態</param>
        private void OutPutCSVState(bool State)
        {
            // Sets IsOutputCSV once for each distinct row touched by any part of the selection,
            // whichever column was selected. regulated records the rows already done, so a cell in
            // row 4 plus a range over rows 3–5 updates rows 4, 3 and 5. With IsCSVChangeColor, the
            // record's ChangeColor also receives DefOnColor or DefOffColor.
            List<int> regulated = new List<int>();
            foreach (LVSSelectedItem item in SelectedItems)
            {
                if (!regulated.Contains(item.Y))
                {
                    Items[item.Y].IsOutputCSV = State;
                    if (IsCSVChangeColor && State)
                    {
                        Items[item.Y].CalralixFileRecord.ChangeColor(DefOnColor);
                    }
                    if (IsCSVChangeColor && !State)
                    {
                        Items[item.Y].CalralixFileRecord.ChangeColor(DefOffColor);
                    }
                    regulated.Add(item.Y);
                }
            }
            if (SelectedSftPos.X != -1 && SelectedSftPos.Y != -1)
            {
                for (int y = SelectedItemsRange.From.Y; y <= SelectedItemsRange.To.Y; y++)
                {
                    if (!regulated.Contains(y))
                    {
                        Items[y].IsOutputCSV = State;
                        if (IsCSVChangeColor && State)
                        {
                            Items[y].CalralixFileRecord.ChangeColor(DefOnColor);
                        }
                        if (IsCSVChangeColor && !State)
                        {
                            Items[y].CalralixFileRecord.ChangeColor(DefOffColor);
                        }
                        regulated.Add(y);
                    }
                }
            }
            foreach (LVSSelectedItemRange Range in SelectedItemsRangeList)
            {
                for (int y = Range.From.Y; y <= Range.To.Y; y++)
                {
                    if (!regulated.Contains(y))
                    {
                        Items[y].IsOutputCSV = State;
                        if (IsCSVChangeColor && State)
                        {
                            Items[y].CalralixFileRecord.ChangeColor(DefOnColor);
                        }
                        if (IsCSVChangeColor && !State)
                        {
                            Items[y].CalralixFileRecord.ChangeColor(DefOffColor);
                        }
                        regulated.Add(y);
                    }
                }
            }
        }

        /// <summary>
        /// 選択行の登録番号状態を設定
        /// </summary>
        /// <param name="State">登録番号の有無</param>
        private void IsRegistNumState(bool State)
        {
            // Walks the rows the same way as OutPutCSVState, but sets IsRegistrationNumber and
            // changes no colour.
            List<int> regulated = new List<int>();
            foreach (LVSSelectedItem item in SelectedItems)
            {
                if (!regulated.Contains(item.Y))
                {
                    Items[item.Y].IsRegistrationNumber = State;
                    regulated.Add(item.Y);
                }
            }
            if (SelectedSftPos.X != -1 && SelectedSftPos.Y != -1)
            {
                for (int y = SelectedItemsRange.From.Y; y <= SelectedItemsRange.To.Y; y++)
                {
                    if (!regulated.Contains(y))
                    {
                        Items[y].IsRegistrationNumber = State;
                        regulated.Add(y);
                    }
                }
            }
            foreach (LVSSelectedItemRange Range in SelectedItemsRangeList)
            {
                for (int y = Range.From.Y; y <= Range.To.Y; y++)
                {
                    if (!regulated.Contains(y))
                    {
                        Items[y].IsRegistrationNumber = State;
                        regulated.Add(y);
                    }
                }
            }
        }

        /// <summary>
        /// Copy
        /// </summary>
        private void Copy()
        {
            // Refuses multiple individual cells or frozen ranges with a warning. A single cell
            // copies its text, and a live range copies a tab-separated block. Any clipboard
            // failure is reported by the MSG_10002 banner.
            if (SelectedItems.Count != 0)
            {
                if (SelectedItems.Count > 1 || SelectedItemsRangeList.Count != 0)
                {
                    AlertMessageWarning(MSG_10001);
                    return;
                }
                try
                {
                    string copyText = string.Empty;
                    if (SelectedSftPos.X == -1 && SelectedSftPos.Y == -1)
                    {
                        copyText = Items[SelectedItems[0].Y].SubItems[SelectedItems[0].X].Text;
                        if (!string.IsNullOrEmpty(copyText))
                        {
                            Clipboard.SetText(copyText);
                        }
                        else
                        {
                            // Clipboard.SetText throws on an empty string, so an empty cell is
                            // copied as a single NUL character.
                            Clipboard.SetText("\0");
                        }
                        AlertMessage(MSG_00001);
                    }
                    else
                    {
                        // Rows are joined by CRLF and columns by tabs, with no trailing newline; a
                        // 2×2 range a, b / c, d gives "a\tb\r\nc\td". As in IsRengeSelect, From
                        // must be the top-left corner.
                        for (int y = SelectedItemsRange.From.Y; y <= SelectedItemsRange.To.Y; y++)
                        {
                            for (int x = SelectedItemsRange.From.X; x <= SelectedItemsRange.To.X; x++)
                            {
                                copyText += Items[y].SubItems[x].Text;
                                if (x != SelectedItemsRange.To.X)
                                {
                                    copyText += "\t";
                                }
                            }
                            if (y != SelectedItemsRange.To.Y)
                            {
                                copyText += "\r\n";
                            }
                        }
                        Clipboard.SetText(copyText);
                        AlertMessage(MSG_00001);
                    }
                }
                catch
                {
                    AlertMessageWarning(MSG_10002);

                }
            }
        }

        /// <summary>
        /// Paste
        /// </summary>
        private void Paste()
        {
            // PasteData splits the clipboard text into a grid, and here Length serves as its
            // column count, Count as its row count and Value(x, y) as one cell. A single value
            // fills every selected cell, while a block is placed from one corner under the shape
            // rules below. Without text on the clipboard nothing happens.
            if (Clipboard.ContainsText())
            {
                int toX = 0;
                int toY = 0;

                int x = 0;
                int y = 0;
                int maxY = 0;

                PasteData pasteTexts = new PasteData(Clipboard.GetText());
                // A block cannot be pasted onto frozen Ctrl ranges.
                if (pasteTexts.Length != 1 || pasteTexts.Count != 1)
                {
                    if (SelectedItemsRangeList.Count != 0)
                    {
                        AlertMessageWarning(MSG_10003);
                        return;
                    }
                }

                // A single value goes into every selected cell, the live range and every frozen
                // range as Value(0, 0). If any of them touches column 0 while it is the file
                // column, nothing is written.
                if (pasteTexts.Length == 1 && pasteTexts.Count == 1)
                {
                    if (IsFileCell)
                    {
                        foreach (LVSSelectedItem item in SelectedItems)
                        {
                            if (item.X == 0)
                            {
                                AlertMessageWarning(MSG_10007);
                                return;
                            }
                        }
                        if (SelectedSftPos.X != -1 && SelectedSftPos.Y != -1)
                        {
                            if (SelectedItemsRange.From.X == 0)
                            {
                                AlertMessageWarning(MSG_10007);
                                return;
                            }
                        }
                        foreach (LVSSelectedItemRange item in SelectedItemsRangeList)
                        {
                            if (item.From.X == 0)
                            {
                                AlertMessageWarning(MSG_10007);
                                return;
                            }
                        }
                    }

                    foreach (LVSSelectedItem item in SelectedItems)
                    {
                        Items[item.Y].SubItems[item.X].Text = pasteTexts.Value(0, 0);
                    }
                    if (SelectedSftPos.X != -1 && SelectedSftPos.Y != -1)
                    {
                        DataPaste(SelectedItemsRange, pasteTexts.Value(0, 0));
                    }
                    foreach (LVSSelectedItemRange item in SelectedItemsRangeList)
                    {
                        DataPaste(item, pasteTexts.Value(0, 0));
                    }
                }
                else
                {
                    if (SelectedItemsRangeList.Count != 0)
                    {
                        AlertMessageWarning(MSG_10003);
                        return;
                    }

                    // A block needs exactly one individual cell as its anchor.
                    if (SelectedItems.Count > 1)
                    {
                        AlertMessageWarning(MSG_10003);
                        return;
                    }

                    // When the anchor is a single cell, the block must fit in the grid from there;
                    // 3 columns × 2 rows at column 10 need at least 13 columns and 2 rows from the
                    // anchor row. After writing, the live range is set to the pasted block so that
                    // it shows as selected.
                    if (SelectedSftPos.X == -1 && SelectedSftPos.Y == -1 || ((SelectedItemsRange.To.X - SelectedItemsRange.From.X == 0) && (SelectedItemsRange.To.Y - SelectedItemsRange.From.Y == 0)))
                    {
                        if (Header.Items.Count < SelectedItems[0].X + pasteTexts.Length || Items.Count < SelectedItems[0].Y + pasteTexts.Count)
                        {
                            AlertMessageWarning(MSG_10005);
                            return;
                        }
                        toX = SelectedItems[0].X;
                        toY = SelectedItems[0].Y;
                        if (IsFileCell)
                        {
                            if (toX == 0)
                            {
                                AlertMessageWarning(MSG_10007);
                                return;
                            }
                        }

                        for (y = 0; y < pasteTexts.Count; y++)
                        {
                            for (x = 0; x < pasteTexts.Length; x++)
                            {
                                Items[toY + y].SubItems[toX + x].Text = pasteTexts.Value(x, y);
                            }
                        }
                        if (pasteTexts.Count != 1 || pasteTexts.Length != 1)
                        {
                            SelectedSftPos.X = SelectedItems[0].X;
                            SelectedSftPos.Y = SelectedItems[0].Y;
                            SelectedItemsRange.From.X = SelectedItems[0].X;
                            SelectedItemsRange.From.Y = SelectedItems[0].Y;
                            SelectedItemsRange.To.X = SelectedItems[0].X + pasteTexts.Length - 1;
                            SelectedItemsRange.To.Y = SelectedItems[0].Y + pasteTexts.Count - 1;
                        }
                    }
                    else if ((SelectedItemsRange.To.X - SelectedItemsRange.From.X + 1) == pasteTexts.Length && (SelectedItemsRange.To.Y - SelectedItemsRange.From.Y + 1) == pasteTexts.Count)
                    {
                        // A range of exactly the block's size receives the block cell for cell,
                        // starting at its top-left corner.
                        toX = SelectedItemsRange.From.X;
                        toY = SelectedItemsRange.From.Y;
                        if (IsFileCell)
                        {
                            if (toX == 0)
                            {
                                AlertMessageWarning(MSG_10007);
                                return;
                            }
                        }
                        for (y = 0; y < pasteTexts.Count; y++)
                        {
                            for (x = 0; x < pasteTexts.Length; x++)
                            {
                                Items[toY + y].SubItems[toX + x].Text = pasteTexts.Value(x, y);
                            }
                        }
                    }
                    else
                    {
                        if (pasteTexts.Count == 1 && ((SelectedItemsRange.To.X - SelectedItemsRange.From.X == 0) || (SelectedItemsRange.To.X - SelectedItemsRange.From.X + 1) == pasteTexts.Length))
                        {
                            // A one-row block over a taller range is repeated down every row of
                            // the range; "x\ty" onto rows 2–5 writes x, y four times. The range
                            // width is then set to the block width. The width check uses the
                            // active cell's column.
                            toX = SelectedItemsRange.From.X;
                            toY = SelectedItemsRange.From.Y;
                            maxY = SelectedItemsRange.To.Y - SelectedItemsRange.From.Y;
                            if (SelectedItems[0].X + pasteTexts.Length > Header.Items.Count)
                            {
                                AlertMessageWarning(MSG_10004);
                                return;
                            }
                            if (IsFileCell)
                            {
                                if (toX == 0)
                                {
                                    AlertMessageWarning(MSG_10007);
                                    return;
                                }
                            }
                            for (y = 0; y <= maxY; y++)
                            {
                                for (x = 0; x < pasteTexts.Length; x++)
                                {
                                    Items[toY + y].SubItems[toX + x].Text = pasteTexts.Value(x, 0);
                                }
                            }
                            SelectedItemsRange.To.X = SelectedItemsRange.From.X + pasteTexts.Length - 1;
                        }
                        else if (pasteTexts.Length == 1 && ((SelectedItemsRange.To.Y - SelectedItemsRange.From.Y == 0) || (SelectedItemsRange.To.Y - SelectedItemsRange.From.Y + 1) == pasteTexts.Count))
                        {
                            // A one-column block over a wider range is written across every column
                            // of the range, and maxY here holds the column span; 3 values onto
                            // columns 4–6 fill a 3×3 area. The range height then becomes the block
                            // height.
                            toX = SelectedItemsRange.From.X;
                            toY = SelectedItemsRange.From.Y;
                            maxY = SelectedItemsRange.To.X - SelectedItemsRange.From.X;
                            if (SelectedItems[0].Y + pasteTexts.Count > Items.Count)
                            {
                                AlertMessageWarning(MSG_10004);
                                return;
                            }
                            if (IsFileCell)
                            {
                                if (toX == 0)
                                {
                                    AlertMessageWarning(MSG_10007);
                                    return;
                                }
                            }
                            for (y = 0; y < pasteTexts.Count; y++)
                            {
                                for (x = 0; x <= maxY; x++)
                                {
                                    Items[toY + y].SubItems[toX + x].Text = pasteTexts.Value(0, y);
                                }
                            }
                            SelectedItemsRange.To.Y = SelectedItemsRange.From.Y + pasteTexts.Count - 1;
                        }
                        else
                        {
                            // Any other shape mismatch is refused with MSG_10004, and nothing is
                            // written.
                            AlertMessageWarning(MSG_10004);
                            return;
                        }
                    }
                }
            }
            else
            {
                return;
            }

            // OnCalc lets the host recompute totals after cell text has changed.
            AlertMessage(MSG_00002);

            OnCalc(EventArgs.Empty);
            ContentsPanel.Invalidate();
        }

        /// <summary>
        /// Delete
        /// </summary>
        private void Delete()
        {
            // Clears the text of every selected cell. Column 0 cells are skipped while IsFileCell
            // is set, and ranges starting in column 0 are cleared from column 1 onward. In either
            // case the MSG_10006 warning follows, but all other cells are still cleared.
            bool IsFileErr = false;
            foreach (LVSSelectedItem item in SelectedItems)
            {
                if (item.X == 0 && IsFileCell)
                {
                    IsFileErr = true;
                    continue;
                }
                Items[item.Y].SubItems[item.X].Text = "";
            }
            if (SelectedSftPos.X != -1 && SelectedSftPos.Y != -1)
            {
                IsFileErr |= !DataDelete(SelectedItemsRange);
            }
            foreach (LVSSelectedItemRange item in SelectedItemsRangeList)
            {
                IsFileErr |= !DataDelete(item);
            }

            if (IsFileErr)
            {
                AlertMessageWarning(MSG_10006);
            }

            OnCalc(EventArgs.Empty);
            ContentsPanel.Invalidate();
        }

        /// <summary>
        /// DataPaste
        /// </summary>
        /// <param name="Range"></param>
        /// <param name="Value"></param>
        private void DataPaste(LVSSelectedItemRange Range, string Value)
        {
            for (int y = Range.From.Y; y <= Range.To.Y; y++)
            {
                for (int x = Range.From.X; x <= Range.To.X; x++)
                {
                    Items[y].SubItems[x].Text = Value;
                }
            }
        }

        /// <summary>
        /// DataDelete
        /// </summary>
        /// <param name="Range"></param>
        private bool DataDelete(LVSSelectedItemRange Range)
        {
            // Returns false when column 0 was skipped, and the caller ORs the negated result into
            // IsFileErr.
            bool flag = true;
            int tmpFrom = Range.From.X;
            if (tmpFrom == 0 && IsFileCell)
            {
                flag = false;
                tmpFrom = 1;
            }
            for (int x = tmpFrom; x <= Range.To.X; x++)
            {
                for (int y = Range.From.Y; y <= Range.To.Y; y++)
                {
                    Items[y].SubItems[x].Text = "";
                }
            }
            return flag;
        }

        /// <summary>
        /// ColorPaste
        /// </summary>
        /// <param name="Range"></param>
        /// <param name="Value"></param>
        private void ColorPaste(LVSSelectedItemRange Range, Color Value)
        {
            for (int y = Range.From.Y; y <= Range.To.Y; y++)
            {
                for (int x = Range.From.X; x <= Range.To.X; x++)
                {
                    Items[y].SubItems[x].BackColor = Value;
                }
            }
        }

        /// <summary>
        /// RowColorPaste
        /// </summary>
        /// <param name="Value"></param>
        private void RowColorPaste(Color Value)
        {
            // Colours whole rows, across all columns, for each distinct row touched by the
            // selection, using the same regulated walk as OutPutCSVState.
            List<int> regulated = new List<int>();
            foreach (LVSSelectedItem item in SelectedItems)
            {
                if (!regulated.Contains(item.Y))
                {
                    RowColorPaste(item.Y, Value);
                    regulated.Add(item.Y);
                }
            }
            if (SelectedSftPos.X != -1 && SelectedSftPos.Y != -1)
            {
                for (int y = SelectedItemsRange.From.Y; y <= SelectedItemsRange.To.Y; y++)
                {
                    if (!regulated.Contains(y))
                    {
                        RowColorPaste(y, Value);
                        regulated.Add(y);
                    }
                }
            }
            foreach (LVSSelectedItemRange Range in SelectedItemsRangeList)
            {
                for (int y = Range.From.Y; y <= Range.To.Y; y++)
                {
                    if (!regulated.Contains(y))
                    {
                        RowColorPaste(y, Value);
                        regulated.Add(y);
                    }
                }
            }
        }

        /// <summary>
        /// RowColorPaste
        /// </summary>
        /// <param name="Row"></param>
        /// <param name="Value"></param>
        private void RowColorPaste(int Row, Color Value)
        {
            LVSSelectedItemRange range = new LVSSelectedItemRange(new LVSSelectedItem(0, Row), new LVSSelectedItem(Header.Items.Count - 1, Row));
            ColorPaste(range, Value);
        }

        #region メソッド
        /// <summary>
        /// メッセージ表示(Alert_Notwithstanding)
        /// </summary>
        /// <param name="Message">メッセージ</param>
        public void AlertMessageWarning(string Message)
        {
            // Warning banners use white text on red; ordinary AlertMessage banners use white on
            // dark grey.
            AlertMessage(Message, Color.FromArgb(255, 255, 255, 255), Color.FromArgb(255, 192, 32, 32));
        }

        /// <summary>
        /// メッセージ表示(Alert_Keynote)
        /// </summary>
        /// <param name="Message">メッセージ</param>
        public void AlertMessage(string Message)
        {
            AlertMessage(Message, Color.FromArgb(255, 255, 255, 255), Color.FromArgb(255, 58, 58, 58));
        }

        /// <summary>
        /// メッセージ表示
        /// </summary>
        /// <param name="Message">メッセージ</param>
        /// <param name="ForeColor">文字色</param>
        /// <param name="BackColor">背景色</param>
        public void AlertMessage(string Message, Color ForeColor, Color BackColor)
        {
            // Shows a temporary banner. A Label is added on top of all child controls, centred
            // over the viewport, and starts just above it at y = -Height.
            Label msg = new Label();
            msg.Font = font_Base;
            msg.Text = Message;
            msg.ForeColor = ForeColor;
            msg.BackColor = BackColor;
            msg.Padding = new Padding(21, 10, 21, 7);
            msg.AutoSize = true;

            this.Controls.Add(msg);
            this.Controls.SetChildIndex(msg, 0);

            msg.Location = new Point((ContentsBasePanel.Width / 2) - (msg.Width / 2), -1 * msg.Height);

            // Animate(550) ticks every 10 ms through frames 0–55. During frames 0–9 the label
            // slides down a tenth of its height per frame, so a 40 px label goes through y = -40,
            // -36, … -4. At frame 55 it is removed and disposed, and focus is returned to the control
            // if the control had it. Each banner has its own timer, so several can overlap.
            Animate(550, (frame, frequency) =>
            {
                if (frame < 10)
                {
                    msg.Location = new Point((ContentsBasePanel.Width / 2) - (msg.Width / 2), (msg.Height * frame / 10) - msg.Height);
                }
                if ((frequency - frame) == 0)
                {
                    bool f = this.Focused;
                    this.Controls.Remove(msg);
                    msg.Dispose();
                    if (f)
                    {
                        this.Focus();
                    }
                }
                return true;
            });
        }

        /// <summary>
        /// アニメーション
        /// </summary>
        /// <param name="interval">間隔</param>
        /// <param name="frequency">回数</param>
        /// <param name="callback">コールバック</param>
        public void Animate(int interval, int frequency, Func<int, int, bool> callback)
        {
            // Runs callback on a UI timer every interval ms with frame = 0, 1, and so on. The
            // timer stops after the call with frame == frequency, or earlier when callback returns
            // false, so callback runs at most frequency + 1 times.
            var timer = new Timer();
            timer.Interval = interval;
            var frame = 0;
            timer.Tick += (sender, e) =>
            {
                if (!callback(frame, frequency) || (frame >= frequency)) { timer.Stop(); }
                frame++;
            };
            timer.Start();
        }

        /// <summary>
        /// アニメーション
        /// </summary>
        /// <param name="duration">期間</param>
        /// <param name="callback">コールバック</param>
        public void Animate(int duration, Func<int, int, bool> callback)
        {
            // duration is split into 10 ms frames, so 550 gives 55. A duration under 10 is raised
            // to 10, which gives one frame step.
            if (duration < 10) { duration = 10; }
            Animate(10, duration / 10, callback);
        }
        #endregion メソッド

        /// <summary>
        /// EditMode
        /// </summary>
        /// <param name="Init"></param>
        private void EditMode(Keys Init = Keys.None, bool IsBlank = false)
        {
            // Opens the in-place editor on the active cell and does nothing without a selection.
            // The cell is scrolled into view first, so the editor's computed position is on
            // screen.
            if (SelectedItems.Count == 0) { return; }

            SetSelection(SelectedItems[0].X, SelectedItems[0].Y);

            // The EditSp editor is reused while it exists. A new one gets the key, key-press and
            // lost-focus handlers, and it takes the cell's background colour only when created.
            if (editTextBox == null)
            {
                isEnter = false;

                editTextBox = new EditSp();

                editTextBox.KeyDown += EditTextBox_KeyDown;
                editTextBox.KeyPress += EditTextBox_KeyPress;
                editTextBox.LostFocus += EditTextBox_LostFocus;

                editTextBox.Font = font_Base;
                editTextBox.BackColor = Items[SelectedItems[0].Y].SubItems[SelectedItems[0].X].BackColor;
                editTextBox.BorderStyle = BorderStyle.None;
            }

            // Xtmp ends as the left edge of the active column and Wtmp as its width, with the icon
            // area excluded for column 0. Widths 150 and 90 with column 1 active give x 150 and
            // width 90, and the box is then 10 px narrower than the cell and inset by 4 px.
            int Xtmp = 0;
            int Wtmp = 0;
            // 座標から場所確認
            for (int i = 0; i <= SelectedItems[0].X; i++)
            {
                Xtmp += Wtmp;
                Wtmp = Header.Items[i].Width;
                if (SelectedItems[0].X == 0)
                {
                    Wtmp -= ICON_WIDTH;
                }
            }

            editTextBox.Size = new Size(Wtmp - 10, Header.Height);
            // y is the row's band top plus 4; row 12 with top row 10 and 24 px rows gives (12 - 10
            // + 1) × 24 + 4 = 76.
            editTextBox.Location = new Point(Xtmp + 4 + (SelectedItems[0].X == 0 ? ICON_WIDTH : 0), (SelectedItems[0].Y - vScroll.Value + 1) * Header.Height + 4);

            // The editor text is the cell text when opened plainly, empty when opened for IME
            // composition, or the character of the key that started editing, in which case typing
            // replaces the cell.
            if (Init == Keys.None)
            {
                if (IsBlank)
                {
                    editTextBox.Text = "";
                }
                else
                {
                    editTextBox.Text = Items[SelectedItems[0].Y].SubItems[SelectedItems[0].X].Text;
                }
            }
            else
            {
                editTextBox.Text = KeyCodeToUnicode(Init);
                editTextBox.SelectionStart = editTextBox.Text.Length;
            }

            // Money mode follows moneyIndex, and columns whose header format is Right are edited
            // right-aligned.
            editTextBox.IsMoney = SelectedItems[0].X == moneyIndex;

            if (Header.Items[SelectedItems[0].X].TextFormat == TextFormatFlags.Right)
            {
                editTextBox.TextAlign = HorizontalAlignment.Right;
            }
            else
            {
                editTextBox.TextAlign = HorizontalAlignment.Left;
            }

            editTextBox.TabIndex = 0;
            // isCursorEnd, set when arriving by Right arrow from the previous editor, puts the
            // caret at position 0; otherwise the caret goes after the text. The flag is consumed
            // here.
            editTextBox.SelectionStart = isCursorEnd ? 0 : editTextBox.Text.Length;
            isCursorEnd = false;
            editTextBox.ImeMode = this.ImeMode;
            // The editor is a child of ContentsPanel, so it moves horizontally with the grid.
            ContentsPanel.Controls.Add(editTextBox);
            editTextBox.Focus();
        }

        /// <summary>
        /// EditTextBox_KeyPress
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter and Escape are handled in KeyDown; marking them handled keeps them out of the
            // text box as characters.
            if (e.KeyChar == '\r' || e.KeyChar == 27)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// EditTextBox_LostFocus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditTextBox_LostFocus(object sender, EventArgs e)
        {
            // Leaving the editor in any other way commits its text to the cell.
            if (editTextBox != null)
            {
                SetEditValue();
                ReleaseEdit();
            }
        }

        /// <summary>
        /// EditTextBox_KeyDown Enter&Tab
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits, closes the editor and passes the key on, so the selection moves as
            // for a plain Enter. Right at the end of the text, or Left at its start, leaves
            // without committing here and moves to the neighbouring cell, and isEnter makes that
            // cell open in edit mode. Up and Down close the editor without calling SetEditValue
            // and then move; Escape closes it without writing the text.
            switch (e.KeyCode)
            {
                case Keys.Return:
                    SetEditValue();
                    ReleaseEdit();
                    ListViewCALRALIX_KeyDown(sender, e);
                    break;
                case Keys.Right:
                    if (editTextBox.Text.Length == editTextBox.SelectionStart && SelectedItems[0].X != Header.Items.Count - 1)
                    {
                        isCursorEnd = true;
                        isEnter = true;
                        ReleaseEdit();
                        ListViewCALRALIX_KeyDown(sender, e);
                    }
                    break;
                case Keys.Left:
                    if (editTextBox.SelectionStart == 0 && SelectedItems[0].X != 0)
                    {
                        isEnter = true;
                        ReleaseEdit();
                        ListViewCALRALIX_KeyDown(sender, e);
                    }
                    break;
                case Keys.Up:
                case Keys.Down:
                    ReleaseEdit();
                    ListViewCALRALIX_KeyDown(sender, e);
                    break;
                case Keys.Escape:
                    ReleaseEdit();
                    break;
            }
        }

        /// <summary>
        /// SetEdit
        /// </summary>
        private void SetEditValue()
        {
            // Assumes the active cell is still the one the editor was opened on.
            Items[SelectedItems[0].Y].SubItems[SelectedItems[0].X].Text = editTextBox.Text;
        }

        /// <summary>
        /// ReleasEdit
        /// </summary>
        private void ReleaseEdit()
        {
            // isEdit takes the value of isEnter, so an arrow move out of the editor reopens
            // editing in the next cell during the same KeyDown. The editor is removed and dropped,
            // and focus returns to the control.
            isEdit = isEnter;
            ContentsPanel.Controls.Remove(editTextBox);
            editTextBox = null;
            SetFocus(Handle);
        }

        /// <summary>
        /// KeyUpDown処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListViewCALRALIX_KeyDown(object sender, KeyEventArgs e)
        {
            // Handles all grid keys in two stages. The switch records either a move (addX, addY,
            // ScrollMove) or a request (edit, copy, paste, delete, colouring). The common part
            // then computes the target cell, updates selection and scrolling, and finally carries
            // out edit, copy, paste and delete, in that order.
            bool ScrollMove = false;
            bool IsCopy = false;
            bool IsPaste = false;
            bool IsDelete = false;
            // IME制御 ⇒キーイベントで入力判定_処理が遅い
            bool IsIMEOn = false;
            int addX = 0;
            int addY = 0;
            switch (e.KeyCode)
            {
                case Keys.Up:
                    // The first press moves one row. While the key is held, each auto-repeat moves
                    // by the whole seconds elapsed since the first press, at least 1 and at most
                    // 10; holding for 3.6 s gives 3 rows per repeat. KeyUp clears pressUpKey.
                    if (!pressUpKey.HasValue)
                    {
                        pressUpKey = DateTime.Now;
                        addY--;
                    }
                    else
                    {
                        double i = (DateTime.Now - pressUpKey.Value).TotalSeconds;
                        if ((int)i == 0)
                        {
                            i = 1;
                        }
                        if (i > 10)
                        {
                            i = 10;
                        }
                        addY -= (int)i;
                    }
                    ScrollMove = true;
                    break;
                case Keys.Left:
                    addX--;
                    ScrollMove = true;
                    break;
                case Keys.Right:
                    addX++;
                    ScrollMove = true;
                    break;
                case Keys.Down:
                    // Down accelerates the same way, using pressDownKey.
                    if (!pressDownKey.HasValue)
                    {
                        pressDownKey = DateTime.Now;
                        addY++;
                    }
                    else
                    {
                        double i = (DateTime.Now - pressDownKey.Value).TotalSeconds;
                        if ((int)i == 0)
                        {
                            i = 1;
                        }
                        if (i > 10)
                        {
                            i = 10;
                        }
                        addY += (int)i;
                    }
                    ScrollMove = true;
                    break;
                // Tab and Enter move according to the EnterMode rules in the common part below.
                case Keys.Tab:
                case Keys.Return:
                    ScrollMove = true;
                    break;
                case Keys.F2:
                    // F2 opens the editor with the cell's existing text.
                    isEdit = true;
                    break;
                case Keys.F3:
                    // F3 paints the selected rows with DefPasteColor, and F4 paints them white.
                    RowColorPaste(DefPasteColor);
                    ContentsPanel.Invalidate();
                    break;
                case Keys.F4:
                    RowColorPaste(Color.FromArgb(255, 255, 255, 255));
                    ContentsPanel.Invalidate();
                    break;
                case Keys.F6:
                    // F6 and F7 switch CSV output, and F8 and F9 the registration-number flag, for
                    // the selected rows, the same as the context menu items that list these as
                    // shortcut keys.
                    if (SelectedItems.Count != 0)
                    {
                        OutPutCSVState(true);
                        ContentsPanel.Invalidate();
                    }
                    break;
                case Keys.F7:
                    if (SelectedItems.Count != 0)
                    {
                        OutPutCSVState(false);
                        ContentsPanel.Invalidate();
                    }
                    break;
                case Keys.F8:
                    if (SelectedItems.Count != 0)
                    {
                        IsRegistNumState(true);
                        ContentsPanel.Invalidate();
                    }
                    break;
                case Keys.F9:
                    if (SelectedItems.Count != 0)
                    {
                        IsRegistNumState(false);
                        ContentsPanel.Invalidate();
                    }
                    break;
                case Keys.Home:
                    // Home and End feed addX and addY, so Ctrl+Home and Ctrl+End go through the
                    // jump logic diagonally; without Ctrl they are handled as absolute moves
                    // below.
                    addY--;
                    addX--;
                    ScrollMove = true;
                    break;
                case Keys.End:
                    addY++;
                    addX++;
                    ScrollMove = true;
                    break;
                case Keys.PageUp:
                    // A page is the number of whole rows below the header, at least 1; a 243 px
                    // panel with 24 px rows gives floor(219 / 24) = 9.
                    addY -= (int)Math.Floor((float)(ContentsPanel.Height - Header.Height) / Header.Height);
                    if (addY == 0)
                    {
                        addY--;
                    }
                    ScrollMove = true;
                    break;
                case Keys.PageDown:
                    addY += (int)Math.Floor((float)(ContentsPanel.Height - Header.Height) / Header.Height);
                    if (addY == 0)
                    {
                        addY++;
                    }
                    ScrollMove = true;
                    break;
                // C, D, I, M, Q, V and Space start editing with the typed character unless Ctrl is
                // held; with Ctrl they are commands.
                case Keys.C:
                    if ((e.Modifiers & Keys.Control) == Keys.Control)
                    {
                        if (SelectedItems.Count != 0)
                        {
                            IsCopy = true;
                        }
                    }
                    else
                    {
                        isEdit = true;
                        IsIMEOn = true;
                    }
                    break;
                case Keys.D:
                    if ((e.Modifiers & Keys.Control) == Keys.Control)
                    {
                        // Ctrl+D acts only with a file column, a single-cell selection and a child
                        // row; otherwise it does nothing.
                        if (!IsFileCell)
                        {
                            return;
                        }

                        if (SelectedItems.Count == 1)
                        {
                            if (SelectedSftPos.X == -1 || ((SelectedItemsRange.From.X == SelectedItemsRange.To.X) && (SelectedItemsRange.From.Y == SelectedItemsRange.To.Y)))
                            {
                                if (Items[SelectedItems[0].Y].IsChild)
                                {
                                    DataDelete();
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        isEdit = true;
                        IsIMEOn = true;
                    }
                    break;
                case Keys.I:
                    if ((e.Modifiers & Keys.Control) == Keys.Control)
                    {
                        if (!IsFileCell)
                        {
                            return;
                        }

                        if (SelectedItems.Count == 1)
                        {
                            if (SelectedSftPos.X == -1 || ((SelectedItemsRange.From.X == SelectedItemsRange.To.X) && (SelectedItemsRange.From.Y == SelectedItemsRange.To.Y)))
                            {
                                SelectedSftPos.X = -1;
                                SelectedSftPos.Y = -1;
                                DataAdd();
                                return;
                            }
                        }
                    }
                    else
                    {
                        isEdit = true;
                        IsIMEOn = true;
                    }
                    break;
                case Keys.M:
                    if ((e.Modifiers & Keys.Control) == Keys.Control)
                    {
                        // Ctrl+M raises BatchCreate and skips all movement and editing.
                        OnBatchCreate(sender, e);
                        return;
                    }
                    else
                    {
                        isEdit = true;
                        IsIMEOn = true;
                    }
                    break;
                case Keys.Q:
                    if ((e.Modifiers & Keys.Control) == Keys.Control)
                    {
                        if (!IsFileCell)
                        {
                            return;
                        }

                        // Ctrl+Q raises DeleteFile for the files of all selected rows, and only in
                        // the file-column layout.
                        if (SelectedItems.Count != 0)
                        {
                            FileDelete();
                            return;
                        }
                    }
                    else
                    {
                        isEdit = true;
                        IsIMEOn = true;

                    }
                    break;
                case Keys.V:
                    if ((e.Modifiers & Keys.Control) == Keys.Control)
                    {
                        if (SelectedItems.Count != 0)
                        {
                            IsPaste = true;
                        }
                    }
                    else
                    {
                        isEdit = true;
                        IsIMEOn = true;
                    }
                    break;
                case Keys.Back:
                case Keys.Delete:
                    // Backspace and Delete both clear the selected cells through Delete.
                    IsDelete = true;
                    break;
                case Keys.Space:
                    if (SelectedItems.Count != 0 && (e.Modifiers & Keys.Control) == Keys.Control)
                    {
                        // Ctrl+Space selects the whole row of the active cell as a live range,
                        // with the active cell stored as the moving end.
                        SelectedSftPos.X = SelectedItems[0].X;
                        SelectedSftPos.Y = SelectedItems[0].Y;
                        SelectedItemsRange.From.X = 0;
                        SelectedItemsRange.To.X = Header.Items.Count - 1;
                        SelectedItemsRange.From.Y = SelectedItems[0].Y;
                        SelectedItemsRange.To.Y = SelectedItems[0].Y;
                        ContentsPanel.Invalidate();
                    }
                    else
                    {
                        isEdit = true;
                        IsIMEOn = true;
                    }
                    break;
                default:
                    // Any other key that produces a character under the current layout, checked
                    // through KeyCodeToUnicode with KeyData, starts editing with that character;
                    // Escape never does.
                    if (e.KeyCode != Keys.Escape && !string.IsNullOrEmpty(KeyCodeToUnicode(e.KeyData)))
                    {
                        isEdit = true;
                        IsIMEOn = true;
                    }
                    break;
            }

            if (ScrollMove && SelectedItems.Count != 0)
            {
                int toX = 0;
                int toY = 0;

                // With Shift held (except for Enter and Tab), moves start from the range's moving
                // end, so the range grows from the fixed active cell; otherwise they start from the
                // active cell.
                if ((e.Modifiers & Keys.Shift) == Keys.Shift && e.KeyCode != Keys.Return && e.KeyCode != Keys.Tab)
                {
                    if (SelectedSftPos.X == -1 && SelectedSftPos.Y == -1)
                    {
                        toX = SelectedItems[0].X;
                        toY = SelectedItems[0].Y;
                    }
                    else
                    {
                        toX = SelectedSftPos.X;
                        toY = SelectedSftPos.Y;
                    }
                }
                else
                {
                    toX = SelectedItems[0].X;
                    toY = SelectedItems[0].Y;
                }

                // Ctrl+arrow jumps along the row or column as in a spreadsheet. From a filled cell
                // it goes to the last filled cell of its block, or past blanks to the next filled
                // cell, and from an empty cell next to a filled one it moves one step. With row
                // texts a, b, c, '', '', d, Ctrl+Right from column 0 stops at 2, and from 2 at 5.
                // Running off the end leaves the index one past the edge, which is clamped below.
                if ((e.Modifiers & Keys.Control) == Keys.Control)
                {
                    int x = SelectedItems[0].X;
                    int y = SelectedItems[0].Y;

                    if ((e.Modifiers & Keys.Shift) == Keys.Shift && SelectedSftPos.X != -1 && SelectedSftPos.Y != -1)
                    {
                        x = SelectedSftPos.X;
                        y = SelectedSftPos.Y;
                    }

                    bool flg = string.IsNullOrEmpty(Items[y].SubItems[x].Text);

                    if (addX < 0)
                    {
                        if (x == 0)
                        {
                            toX = 0;
                        }
                        else
                        {
                            toX = x - 1;

                            bool tmp = string.IsNullOrEmpty(Items[y].SubItems[toX].Text);

                            if (!flg || flg == tmp)
                            {
                                toX--;
                                for (; toX >= 0; toX--)
                                {
                                    if (tmp != string.IsNullOrEmpty(Items[y].SubItems[toX].Text))
                                    {
                                        if (!tmp)
                                        {
                                            toX++;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (addX > 0)
                    {
                        if (x == Header.Items.Count - 1)
                        {
                            toX = Header.Items.Count - 1;
                        }
                        else
                        {
                            toX = x + 1;

                            bool tmp = string.IsNullOrEmpty(Items[y].SubItems[toX].Text);

                            if (!flg || flg == tmp)
                            {
                                toX++;
                                for (; toX < Header.Items.Count; toX++)
                                {
                                    if (tmp != string.IsNullOrEmpty(Items[y].SubItems[toX].Text))
                                    {
                                        if (!tmp)
                                        {
                                            toX--;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (addY < 0)
                    {
                        if (y == 0)
                        {
                            toY = 0;
                        }
                        else
                        {
                            toY = y - 1;

                            bool tmp = string.IsNullOrEmpty(Items[toY].SubItems[x].Text);

                            if (!flg || flg == tmp)
                            {
                                toY--;
                                for (; toY >= 0; toY--)
                                {
                                    if (tmp != string.IsNullOrEmpty(Items[toY].SubItems[x].Text))
                                    {
                                        if (!tmp)
                                        {
                                            toY++;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (addY > 0)
                    {
                        if (y == Items.Count - 1)
                        {
                            toY = Items.Count - 1;
                        }
                        else
                        {
                            toY = y + 1;

                            bool tmp = string.IsNullOrEmpty(Items[toY].SubItems[x].Text);

                            if (!flg || flg == tmp)
                            {
                                toY++;
                                for (; toY < Items.Count; toY++)
                                {
                                    if (tmp != string.IsNullOrEmpty(Items[toY].SubItems[x].Text))
                                    {
                                        if (!tmp)
                                        {
                                            toY--;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (e.KeyCode == Keys.Home)
                {
                    // Plain Home goes to the top-left cell. End aims past the bottom-right corner
                    // and is clamped to the last row and column.
                    toX = 0;
                    toY = 0;
                }
                else if (e.KeyCode == Keys.End)
                {
                    toX = Header.Items.Count;
                    toY = Items.Count + 1;
                }
                else if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab)
                {
                    int ret = -1;
                    int xtmp = -1;
                    int x = 0;
                    // In Horizontal mode, Enter and Tab go to the next column whose TabStop is
                    // set, wrapping to the first such column of the next row, and from the last
                    // row back to row 0. Shift goes backwards, wrapping from the first row to the
                    // last.
                    if (EnterMode == EnterDirection.Horizontal)
                    {
                        if ((e.Modifiers & Keys.Shift) == Keys.Shift)
                        {
                            if (SelectedItems[0].X == 0)
                            {
                                toY--;
                                xtmp = Header.Items.Count - 1;
                            }
                            else
                            {
                                xtmp = SelectedItems[0].X - 1;
                            }
                            for (x = xtmp; x >= 0; x--)
                            {
                                if (Header.Items[x].TabStop)
                                {
                                    ret = x;
                                    break;
                                }
                            }
                            if (ret == -1)
                            {
                                toY--;
                                for (x = Header.Items.Count - 1; x > xtmp - 1; x--)
                                {
                                    if (Header.Items[x].TabStop)
                                    {
                                        ret = x;
                                        break;
                                    }
                                }
                            }
                            if (ret != -1)
                            {
                                toX = ret;
                                if (toY < 0)
                                {
                                    toY = Items.Count - 1;
                                }
                            }
                        }
                        else
                        {
                            if (SelectedItems[0].X == Header.Items.Count - 1)
                            {
                                toY++;
                                xtmp = 0;
                            }
                            else
                            {
                                xtmp = SelectedItems[0].X + 1;
                            }
                            for (x = xtmp; x < Header.Items.Count; x++)
                            {
                                if (Header.Items[x].TabStop)
                                {
                                    ret = x;
                                    break;
                                }
                            }
                            if (ret == -1)
                            {
                                toY++;
                                for (x = 0; x < xtmp - 1; x++)
                                {
                                    if (Header.Items[x].TabStop)
                                    {
                                        ret = x;
                                        break;
                                    }
                                }
                            }
                            if (ret != -1)
                            {
                                toX = ret;
                                if (toY >= Items.Count)
                                {
                                    toY = 0;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Vertical mode moves down one row; past the last row it goes to row 0 of
                        // the next column, or column 0 after the last column. Shift moves up,
                        // wrapping to the last row of the previous column.
                        if ((e.Modifiers & Keys.Shift) == Keys.Shift)
                        {
                            toY--;
                            if (toY < 0)
                            {
                                if (SelectedItems[0].X == 0)
                                {
                                    toX = Header.Items.Count - 1;
                                }
                                else
                                {
                                    toX--;
                                }
                                toY = Items.Count - 1;
                            }
                        }
                        else
                        {
                            toY++;
                            if (toY >= Items.Count)
                            {
                                if (SelectedItems[0].X == Header.Items.Count - 1)
                                {
                                    toX = 0;
                                }
                                else
                                {
                                    toX++;
                                }
                                toY = 0;
                            }
                        }
                    }
                }
                else
                {
                    toX += addX;
                    toY += addY;
                }

                // The final clamp keeps the target inside the grid, whatever branch computed it.
                if (toX < 0)
                {
                    toX = 0;
                }
                if (toX >= Header.Items.Count)
                {
                    toX = Header.Items.Count - 1;
                }
                if (toY < 0)
                {
                    toY = 0;
                }
                if (toY >= Items.Count)
                {
                    toY = Items.Count - 1;
                }

                //Shiftが押されているかどうか
                if ((e.Modifiers & Keys.Shift) == Keys.Shift && e.KeyCode != Keys.Return && e.KeyCode != Keys.Tab)
                {
                    // Shift (except with Enter and Tab) updates the live range from the active cell
                    // to the target, and the last SetFromTo argument is true only when this starts a
                    // new range. Other moves collapse everything to the single target cell and raise
                    // SelectedChanged.
                    bool flg = SelectedSftPos.X == -1 && SelectedSftPos.Y == -1;
                    SelectedSftPos.X = toX;
                    SelectedSftPos.Y = toY;
                    SelectedItemsRange.SetFromTo(SelectedItems[0].X, SelectedItems[0].Y, toX, toY, flg);
                }
                else
                {
                    SelectedSftPos.X = -1;
                    SelectedSftPos.Y = -1;
                    ClearSelectCell();
                    SelectedItems.Clear();
                    SelectedItems.Add(new LVSSelectedItem(toX, toY));
                    SelectChange();
                }

                // The target is then scrolled into view, and the IME is set for its column.
                SetSelection(toX, toY);
                SetIMEMode();
                ContentsPanel.Invalidate();
            }
            // Requests run after the move, so editing opens on the new active cell; Right from an
            // editor lands on the next cell and reopens there. With a typed key, the editor starts
            // with that character.
            if (isEdit)
            {
                if (IsIMEOn)
                {
                    EditMode(e.KeyData);
                }
                else
                {
                    EditMode();
                }
            }
            if (IsCopy)
            {
                Copy();
            }
            if (IsPaste)
            {
                Paste();
            }
            if (IsDelete)
            {
                Delete();
            }
        }

        /// <summary>
        /// KeyUp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListViewCALRALIX_KeyUp(object sender, KeyEventArgs e)
        {
            // Releasing Up or Down ends the acceleration, so the next press moves one row again.
            switch (e.KeyCode)
            {
                case Keys.Up:
                    pressUpKey = null;
                    break;
                case Keys.Down:
                    pressDownKey = null;
                    break;
            }
        }

        /// <summary>
        /// PreviewKeyDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListViewCALRALIX_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Arrow keys and Tab (with or without Shift) are marked as input keys; otherwise
            // Windows Forms would use them for focus navigation and KeyDown would not receive them.
            switch (e.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Tab:
                    e.IsInputKey = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 金額合計算出
        /// </summary>
        /// <returns></returns>
        public double? MoneyCalc()
        {
            // Sums Num of column index 2, used directly rather than moneyIndex, once for each
            // distinct row where that column is selected individually or covered by a range; a
            // missing Num counts as 0. Returns null when no column-2 cell is selected. Selecting
            // column 2 of two rows whose Num values are 100 and null gives 100.
            List<int> regulated = new List<int>();
            double num = 0;
            foreach (LVSSelectedItem item in SelectedItems)
            {
                if (item.X == 2)
                {
                    if (!regulated.Contains(item.Y))
                    {
                        num += Items[item.Y].SubItems[2].Num.GetValueOrDefault();
                        regulated.Add(item.Y);
                    }
                }
            }
            if (SelectedSftPos.X != -1 && SelectedSftPos.Y != -1)
            {
                for (int y = SelectedItemsRange.From.Y; y <= SelectedItemsRange.To.Y; y++)
                {
                    if (SelectedItemsRange.From.X <= 2 && 2 <= SelectedItemsRange.To.X)
                    {
                        if (!regulated.Contains(y))
                        {
                            num += Items[y].SubItems[2].Num.GetValueOrDefault();
                            regulated.Add(y);
                        }
                    }
                }
            }
            foreach (LVSSelectedItemRange Range in SelectedItemsRangeList)
            {
                for (int y = Range.From.Y; y <= Range.To.Y; y++)
                {
                    if (Range.From.X <= 2 && 2 <= Range.To.X)
                    {
                        if (!regulated.Contains(y))
                        {
                            num += Items[y].SubItems[2].Num.GetValueOrDefault();
                            regulated.Add(y);
                        }
                    }
                }
            }
            if (regulated.Count != 0)
            {
                return num;
            }
            return null;
        }

        /// <summary>
        /// 検索
        /// </summary>
        /// <param name="Value">検索文字列</param>
        /// <param name="IsOrderDown">検索順</param>
        /// <returns></returns>
        public bool Find(string Value, bool IsOrderDown = true)
        {
            // Case-insensitive substring search in row-major order. Downward it starts just right
            // of the active cell and runs to the last cell, and upward it starts just left of it
            // and runs back to the first cell, with no wrap-around. The first hit becomes the only
            // selected cell and is scrolled into view, and an empty Value matches the first cell
            // examined.
            int x = 0;
            int y = 0;

            if (IsOrderDown)
            {
                if (SelectedItems.Count != 0)
                {
                    x = SelectedItems[0].X + 1;
                    y = SelectedItems[0].Y;
                }

                for (int i = y; i < Items.Count; i++)
                {
                    for (int j = x; j < Header.Items.Count; j++)
                    {
                        if (-1 != Items[i].SubItems[j].Text.ToUpper().IndexOf(Value.ToUpper()))
                        {
                            SelectedItems.Clear();
                            ClearSelectCell();
                            SelectedSftPos.X = -1;
                            SelectedSftPos.Y = -1;
                            AddSelectCell(SelectedItems, j, i);
                            ContentsPanel.Invalidate();
                            SelectChange();
                            SetSelection(j, i);
                            return true;
                        }
                    }
                    x = 0;
                }
            }
            else
            {
                // Upward with nothing selected, the search starts at the bottom-right cell.
                if (SelectedItems.Count != 0)
                {
                    x = SelectedItems[0].X - 1;
                    y = SelectedItems[0].Y;
                }
                else
                {
                    x = Header.Items.Count - 1;
                    y = Items.Count - 1;
                }

                for (int i = y; i >= 0; i--)
                {
                    for (int j = x; j >= 0; j--)
                    {

                        if (-1 != Items[i].SubItems[j].Text.ToUpper().IndexOf(Value.ToUpper()))
                        {
                            SelectedItems.Clear();
                            ClearSelectCell();
                            SelectedSftPos.X = -1;
                            SelectedSftPos.Y = -1;
                            AddSelectCell(SelectedItems, j, i);
                            ContentsPanel.Invalidate();
                            SelectChange();
                            SetSelection(j, i);
                            return true;
                        }
                    }
                    x = Header.Items.Count - 1;
                }
            }
            return false;
        }

        /// <summary>
        /// 置換
        /// </summary>
        /// <param name="FindValue">対象</param>
        /// <param name="ReplaceValue">置換値</param>
        /// <param name="IsAll">対象外を含めて全置換</param>
        public void Replace(string FindValue, string ReplaceValue, bool IsAll)
        {
            // With IsAll every cell of every row is replaced; otherwise only selected cells, the
            // live range and frozen ranges are. String.Replace here is ordinal and case-sensitive
            // and throws ArgumentException for an empty FindValue. A cell covered twice is
            // replaced twice, so 'a' → 'aa' doubles again on an overlap.
            if (IsAll)
            {
                for (int y = 0; y < Items.Count; y++)
                {
                    for (int x = 0; x < Header.Items.Count; x++)
                    {
                        Items[y].SubItems[x].Text = Items[y].SubItems[x].Text.Replace(FindValue, ReplaceValue);
                    }
                }
            }
            else
            {
                foreach (LVSSelectedItem item in SelectedItems)
                {
                    Items[item.Y].SubItems[item.X].Text = Items[item.Y].SubItems[item.X].Text.Replace(FindValue, ReplaceValue);
                }
                if (SelectedSftPos.X != -1 && SelectedSftPos.Y != -1)
                {
                    ReplaceRange(SelectedItemsRange, FindValue, ReplaceValue);
                }
                foreach (LVSSelectedItemRange item in SelectedItemsRangeList)
                {
                    ReplaceRange(item, FindValue, ReplaceValue);
                }
            }

            ContentsPanel.Invalidate();
        }

        /// <summary>
        /// 置換 指定範囲
        /// </summary>
        /// <param name="Range">範囲</param>
        /// <param name="FindValue">対象</param>
        /// <param name="ReplaceValue">置換値</param>
        private void ReplaceRange(LVSSelectedItemRange Range, string FindValue, string ReplaceValue)
        {
            for (int x = Range.From.X; x <= Range.To.X; x++)
            {
                for (int y = Range.From.Y; y <= Range.To.Y; y++)
                {
                    Items[y].SubItems[x].Text = Items[y].SubItems[x].Text.Replace(FindValue, ReplaceValue);
                }
            }
        }

        /// <summary>
        /// 行追加
        /// </summary>
        private void DataAdd()
        {
            // Adds a child row below the active row. recordId is the root record, so adding from a
            // child row still attaches to the same parent. The new row copies the first-cell text
            // and columns 1 and 3, which go to RecordInsert as the file name and pay values; the
            // other cells of the fixed 13-cell row are blank.
            var ParentItem = Items[SelectedItems[0].Y];
            var uid = Guid.NewGuid().ToString();
            var recordId = string.IsNullOrEmpty(ParentItem.ParentUID) ? ParentItem.UID : ParentItem.ParentUID;

            var fileName = ParentItem.SubItems[1].Text;
            var pay = ParentItem.SubItems[3].Text;

            var Cells = new List<CellData>() { new CellData(ParentItem.SubItems[0].Text), new CellData(fileName), new CellData(""), new CellData(pay), new CellData(""), new CellData(""), new CellData(""), new CellData(""), new CellData(""), new CellData(""), new CellData(""), new CellData(""), new CellData("") };

            // The new row shares the parent's record, file and type. InsertRecord places the new
            // UID after the active row's UID in the file, and RecordInsert adds the record data
            // with the shared record's output and registration flags.
            var item = new LVSItems(Cells.ToArray());
            item.CalralixFileRecord = ParentItem.CalralixFileRecord;
            item.ValueChange += Item_ValueChange;
            item.Hash = ParentItem.Hash;
            item.UID = uid;
            item.ParentUID = recordId;
            item.DataType = ParentItem.DataType;
            item.DataTypeSub = ParentItem.DataTypeSub;
            item.SubItems[0].CalralixFile = ParentItem.SubItems[0].CalralixFile;
            item.SubItems[0].IsFileCell = IsFileCell;
            item.ErrProcessing += lvsi_ErrProcessing;

            item.CalralixFile = ParentItem.SubItems[0].CalralixFile;
            item.CalralixFile.InsertRecord(ParentItem.UID, item.UID);

            // The row is inserted directly below the active row, or appended when the active row
            // is the last one.
            if (SelectedItems[0].Y == Items.Count - 1)
            {
                Items.Add(item);
            }
            else
            {
                Items.Insert(SelectedItems[0].Y + 1, item);
            }

            ParentItem.SubItems[0].CalralixFile.RecordInsert(recordId, uid, item.CalralixFileRecord.OutputCSV, fileName, pay,item.CalralixFileRecord.IsRegistrationNumber);

            // The active cell moves down onto the new row, staying in the same column.
            SelectedItems[0].Y++;
            vScroll_Set();
            OnCalc(EventArgs.Empty);
            ContentsPanel.Invalidate();
        }

        /// <summary>
        /// 行削除
        /// </summary>
        private void DataDelete()
        {
            // Removes the active row from its file (DeleteRecord and RecordDelete with its UID)
            // and from Items. If it was the last row the active cell moves up one; otherwise the
            // next row slides into its place.
            var uid = Items[SelectedItems[0].Y].UID;
            Items[SelectedItems[0].Y].CalralixFile.DeleteRecord(uid);
            Items[SelectedItems[0].Y].CalralixFile.RecordDelete(uid);
            Items.Remove(Items[SelectedItems[0].Y]);
            if (SelectedItems[0].Y >= Items.Count)
            {
                SelectedItems[0].Y--;
            }
            vScroll_Set();
            OnCalc(EventArgs.Empty);
            ContentsPanel.Invalidate();
        }

        /// <summary>
        /// 行リセット
        /// </summary>
        public int DataReset()
        {
            // Removes every row of the active row's file (same Hash) along with its FileList
            // entry, and returns where the active row index lands: each removed row above it
            // shifts it up by one. Active row 5 with rows 2–6 of one file gives 2. An index past
            // the end becomes Items.Count. Selection and scroll bars are not updated here.
            var seY = SelectedItems[0].Y;
            var hash = Items[SelectedItems[0].Y].Hash;

            for (int y = Items.Count - 1; y >= 0; y--)
            {
                if (Items[y].Hash == hash)
                {
                    Items.Remove(Items[y]);
                    if (seY > y)
                    {
                        seY--;
                    }
                }
            }

            FileList.Remove(hash);
            if (seY >= Items.Count)
            {
                seY = Items.Count;
            }
            return seY;
        }

        /// <summary>
        /// セル選択
        /// </summary>
        /// <param name="X">X座標</param>
        /// <param name="Y">Y座標</param>
        public void SetCell(int X, int Y)
        {
            // Public way to make (X, Y) the single selected cell and scroll it into view. A Y at
            // or past the last row is ignored by AddSelectCell, which leaves nothing selected.
            SelectedItems.Clear();
            ClearSelectCell();
            SelectedSftPos.X = -1;
            SelectedSftPos.Y = -1;
            AddSelectCell(SelectedItems, X, Y);
            SetSelection(X, Y);
            vScroll_Set();
            ContentsPanel.Invalidate();
            SelectChange();
        }

        /// <summary>
        /// ファイル削除
        /// </summary>
        private void FileDelete()
        {
            // Collects each distinct FilePath of the rows touched by the selection, in the order
            // found, and passes the list as the DeleteFile sender; no rows are removed here.
            List<string> deleteF = new List<string>();
            string tmpf = string.Empty;

            foreach (LVSSelectedItem item in SelectedItems)
            {
                tmpf = Items[item.Y].FilePath;
                if (!deleteF.Contains(tmpf))
                {
                    deleteF.Add(tmpf);
                }
            }
            if (SelectedSftPos.X != -1 && SelectedSftPos.Y != -1)
            {
                for (int y = SelectedItemsRange.From.Y; y <= SelectedItemsRange.To.Y; y++)
                {
                    tmpf = Items[y].FilePath;
                    if (!deleteF.Contains(tmpf))
                    {
                        deleteF.Add(tmpf);
                    }
                }
            }
            foreach (LVSSelectedItemRange item in SelectedItemsRangeList)
            {
                for (int y = item.From.Y; y <= item.To.Y; y++)
                {
                    tmpf = Items[y].FilePath;
                    if (!deleteF.Contains(tmpf))
                    {
                        deleteF.Add(tmpf);
                    }
                }
            }

            OnCalc(EventArgs.Empty);

            OnDeleteFile(deleteF, EventArgs.Empty);
        }

        /// <summary>
        /// 表示中のファイル名を取得
        /// </summary>
        public List<string> GetAllRecord()
        {
            // Returns one "FilePath/UID" key per distinct row, in display order; child rows appear
            // under their own UID.
            List<string> fNameList = new List<string>();

            foreach (LVSItems item in Items)
            {
                var recordKey = $"{item.FilePath}/{item.UID}";
                if (!fNameList.Contains(recordKey))
                {
                    fNameList.Add(recordKey);
                }
            }

            return fNameList;
        }

        /// <summary>
        /// 画像の拡大率を変更
        /// </summary>
        /// <param name="ImageScale">拡大率</param>
        /// <param name="ImageRotate">反転状態</param>
        public void ImageSettingChange(int ImageScale, int ImageRotate)
        {
            // Applies to the file of the active row, the CALRALIXFile shared by every row created
            // with that file name.
            if (SelectedItems.Count == 0)
            {
                return;
            }
            Items[SelectedItems[0].Y].CalralixFile.ChangeImageSetting(ImageScale, ImageRotate);
        }

        /// <summary>
        /// フォーカスにあるコントロールがくるいずれかのフォームがディアクティブになった際の処理
        /// </summary>
        public void Deactivate()
        {
            // Ends a drag without a mouse-up: re-fits the panel width after any column resize and
            // stops edge auto-scrolling, as Contents_MouseUp does.
            if (isMouseDrag)
            {
                if (ContentsBasePanel.Width < (Header.Width + 5))
                {
                    ContentsPanel.Width = Header.Width + 5;
                }
                else
                {
                    ContentsPanel.Width = ContentsBasePanel.Width;
                }

                hScroll_Set();

                ContentsPanel.Invalidate();
            }
            
            isMouseDrag = false;

            if (mouseHoverTimer.Enabled)
            {
                mouseHoverTimer.Stop();
            }
        }

        /// <summary>
        /// KeyCodeToUnicode
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string KeyCodeToUnicode(Keys key)
        {
            try
            {
                // Translates a key into the text it would type. GetKeyboardState supplies the
                // current key state, MapVirtualKey with map type 0 gives the scan code,
                // GetKeyboardLayout(0) the layout of the calling thread, and ToUnicodeEx writes up
                // to 5 characters. Keys that type nothing give an empty string, and so does any
                // failure.
                byte[] keyboardState = new byte[256];
                bool keyboardStateStatus = GetKeyboardState(keyboardState);

                if (!keyboardStateStatus)
                {
                    return "";
                }

                uint virtualKeyCode = (uint)key;

                uint scanCode = MapVirtualKey(virtualKeyCode, 0);

                IntPtr inputLocaleIdentifier = GetKeyboardLayout(0);

                StringBuilder result = new StringBuilder();
                ToUnicodeEx(virtualKeyCode, scanCode, keyboardState, result, 5, 0, inputLocaleIdentifier);

                return result.ToString();
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 選択セルの和暦を西暦に変換
        /// </summary>
        public void DateConvert(int mode)
        {
            // Converts only cells in column 1 across individual cells, the live range and frozen
            // ranges; other selected columns are untouched. MSG_10008 is shown when no column-1
            // cell was selected.
            bool Flag = false;
            foreach (LVSSelectedItem item in SelectedItems)
            {
                if (item.X == 1)
                {
                    Items[item.Y].SubItems[item.X].Text = DateConvert(Items[item.Y].SubItems[item.X].Text, mode);
                    Flag = true;
                }
            }
            if (SelectedSftPos.X != -1 && SelectedSftPos.Y != -1)
            {
                for (int y = SelectedItemsRange.From.Y; y <= SelectedItemsRange.To.Y; y++)
                {
                    for (int x = SelectedItemsRange.From.X; x <= SelectedItemsRange.To.X; x++)
                    {
                        if (x == 1)
                        {
                            Items[y].SubItems[x].Text = DateConvert(Items[y].SubItems[x].Text, mode);
                            Flag = true;
                        }
                    }
                }
            }
            foreach (LVSSelectedItemRange item in SelectedItemsRangeList)
            {
                for (int y = item.From.Y; y <= item.To.Y; y++)
                {
                    for (int x = item.From.X; x <= item.To.X; x++)
                    {
                        if (x == 1)
                        {
                            Items[y].SubItems[x].Text = DateConvert(Items[y].SubItems[x].Text, mode);
                            Flag = true;
                        }
                    }
                }
            }
            if (Flag)
            {
                AlertMessage(MSG_00003);
                ContentsPanel.Invalidate();
            }
            else
            {
                AlertMessageWarning(MSG_10008);
            }
        }

        /// <summary>
        /// 和暦を西暦に変換
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        private string DateConvert(string Value, int mode = 0)
        {
            string[] Vals;

            // Accepts text that starts with three 1–2 digit numbers joined by hyphens (split on
            // every hyphen, first three parts kept, so "12-3-4abc" keeps "4abc"), or with six
            // digits read as 2+2+2. Anything else is returned unchanged. Only the year part is
            // rewritten; month and day keep their form.
            if (System.Text.RegularExpressions.Regex.IsMatch(Value, @"^[0-9]{1,2}-[0-9]{1,2}-[0-9]{1,2}"))
            {
                Vals = Value.Split('-');
            }
            else if (System.Text.RegularExpressions.Regex.IsMatch(Value, @"^[0-9]{6}"))
            {
                Vals = new string[] { Value.Substring(0, 2), Value.Substring(2, 2), Value.Substring(4, 2) };
            }
            else
            {
                return Value;//元号変換しない
            }

            int val = int.Parse(Vals[0]);
            // Mode 0 adds 2018 to the year, or 1988 when the year is above 20 and the clock year
            // is 2040 or earlier; 12-3-4 gives 2030-3-4, and 31-1-5 gives 2019-1-5. After 2040
            // every year gets 2018.
            if (mode == 0)
            {
                if (DateTime.Now.Year > 2040)
                {
                    Vals[0] = (val + 2018).ToString();
                }
                else
                {
                    if (val > 20)
                    {
                        Vals[0] = (val + 1988).ToString();
                    }
                    else
                    {
                        Vals[0] = (val + 2018).ToString();
                    }
                }
            }
            else
            {
                // Any other mode reads a two-digit year against a sliding pivot: years below
                // (clock year + 7) mod 100 go into the 2000s and the rest into the 1900s. With a
                // pivot of 33, 25 becomes 2025 and 40 becomes 1940.
                if (val < (DateTime.Now.Year + 7) % 100)
                {
                    Vals[0] = (val + 2000).ToString();
                }
                else
                {
                    Vals[0] = (val + 1900).ToString();
                }
            }

            return $"{Vals[0]}-{Vals[1]}-{Vals[2]}";
        }

        /// <summary>
        /// 全角英数字・記号の半角変換
        /// 「P」⇒「p」小文字になるのはNG
        /// </summary>
        public void KatakanaHalf()
        {
            // Narrows full-width characters with VbStrConv.Narrow in columns 3 and 4 of every row,
            // not just the selection, then repaints.
            foreach (LVSItems l in Items)
            {
                l.SubItems[3].Text = Strings.StrConv(l.SubItems[3].Text, VbStrConv.Narrow);
                l.SubItems[4].Text = Strings.StrConv(l.SubItems[4].Text, VbStrConv.Narrow);
            }
            AlertMessage(MSG_00003);
            ContentsPanel.Invalidate();
        }

        /// <summary>
        /// ファイル名変換
        /// </summary>
        public void FileNameConvert()
        {
            // For receipt and invoice root rows (no ParentUID), column 0 is rewritten as
            // date_column3_value.jpg. Column 1 becomes yyyyMMdd when DateTime.TryParse accepts it
            // under the current culture, otherwise it is used as typed, and column 2 contributes
            // its Value rather than its Text. '2030-03-04', 'ABC' and 1500 give
            // '20300304_ABC_1500.jpg'. Child rows and other types are left alone.
            foreach(LVSItems l in Items)
            {
                if(l.DataType == "receipt" || l.DataType == "invoice")
                {
                    if(string.IsNullOrEmpty(l.ParentUID))
                    {
                        string date = string.Empty;
                        DateTime d;
                        if (DateTime.TryParse(l.SubItems[1].Text, out d))
                        {
                            date = d.ToString("yyyyMMdd");
                        }
                        else
                        {
                            date = l.SubItems[1].Text;
                        }

                        string filename = $"{date}_{l.SubItems[3].Text}_{l.SubItems[2].Value}.jpg";
                        l.SubItems[0].Text = filename;
                    }
                }
            }
            AlertMessage(MSG_00003);
            ContentsPanel.Invalidate();
        }
    }
}
