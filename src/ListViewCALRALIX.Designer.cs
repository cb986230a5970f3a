namespace ListViewCALRALIXControl
{
    partial class ListViewCALRALIX
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary> 
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.BasePanel = new System.Windows.Forms.TableLayoutPanel();
            this.vScroll = new System.Windows.Forms.VScrollBar();
            this.hScroll = new System.Windows.Forms.HScrollBar();
            this.ContentsBasePanel = new System.Windows.Forms.Panel();
            this.ContentsPanel = new ListViewCALRALIXControl.PanelEx();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ContextOutput = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextNoOutput = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.ContextRegistNum = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextNoRegistNum = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.ContextBatchCreate = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.ContextCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextExplorerSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.ContextExplorer = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextDataOpeSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.ContextDataAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextDataDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextFileDeleteSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.ContextFileDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.ContextOtherColor = new System.Windows.Forms.ToolStripMenuItem();
            this.BasePanel.SuspendLayout();
            this.ContentsBasePanel.SuspendLayout();
            this.contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // BasePanel
            // 
            this.BasePanel.ColumnCount = 2;
            this.BasePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.BasePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.BasePanel.Controls.Add(this.vScroll, 1, 0);
            this.BasePanel.Controls.Add(this.hScroll, 0, 1);
            this.BasePanel.Controls.Add(this.ContentsBasePanel, 0, 0);
            this.BasePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BasePanel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.BasePanel.Location = new System.Drawing.Point(0, 0);
            this.BasePanel.Name = "BasePanel";
            this.BasePanel.RowCount = 2;
            this.BasePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.BasePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.BasePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasePanel.Size = new System.Drawing.Size(712, 260);
            this.BasePanel.TabIndex = 0;
            // 
            // vScroll
            // 
            this.vScroll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vScroll.Location = new System.Drawing.Point(695, 0);
            this.vScroll.Name = "vScroll";
            this.vScroll.Size = new System.Drawing.Size(17, 243);
            this.vScroll.TabIndex = 0;
            this.vScroll.ValueChanged += new System.EventHandler(this.vScroll_ValueChanged);
            // 
            // hScroll
            // 
            this.hScroll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hScroll.Location = new System.Drawing.Point(0, 243);
            this.hScroll.Name = "hScroll";
            this.hScroll.Size = new System.Drawing.Size(695, 17);
            this.hScroll.TabIndex = 1;
            this.hScroll.ValueChanged += new System.EventHandler(this.hScroll_ValueChanged);
            // 
            // ContentsBasePanel
            // 
            this.ContentsBasePanel.Controls.Add(this.ContentsPanel);
            this.ContentsBasePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ContentsBasePanel.Location = new System.Drawing.Point(0, 0);
            this.ContentsBasePanel.Margin = new System.Windows.Forms.Padding(0);
            this.ContentsBasePanel.Name = "ContentsBasePanel";
            this.ContentsBasePanel.Size = new System.Drawing.Size(695, 243);
            this.ContentsBasePanel.TabIndex = 0;
            // 
            // ContentsPanel
            // 
            this.ContentsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.ContentsPanel.BackColor = System.Drawing.Color.White;
            this.ContentsPanel.ImeMode = System.Windows.Forms.ImeMode.On;
            this.ContentsPanel.Location = new System.Drawing.Point(0, 0);
            this.ContentsPanel.Margin = new System.Windows.Forms.Padding(0);
            this.ContentsPanel.Name = "ContentsPanel";
            this.ContentsPanel.Size = new System.Drawing.Size(695, 243);
            this.ContentsPanel.TabIndex = 0;
            this.ContentsPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.ContentsPanel_Paint);
            this.ContentsPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ContentsPanel_MouseClick);
            this.ContentsPanel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ContentsPanel_MouseDoubleClick);
            this.ContentsPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ContentsPanel_MouseDown);
            this.ContentsPanel.MouseEnter += new System.EventHandler(this.ContentsPanel_MouseEnter);
            this.ContentsPanel.MouseLeave += new System.EventHandler(this.ContentsPanel_MouseLeave);
            this.ContentsPanel.MouseHover += new System.EventHandler(this.ContentsPanel_MouseHover);
            this.ContentsPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ContentsPanel_MouseMove);
            this.ContentsPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ContentsPanel_MouseUp);
            // 
            // contextMenu
            // 
            this.contextMenu.Font = new System.Drawing.Font("Yu Gothic UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ContextOutput,
            this.ContextNoOutput,
            this.toolStripMenuItem4,
            this.ContextRegistNum,
            this.ContextNoRegistNum,
            this.toolStripSeparator3,
            this.ContextBatchCreate,
            this.toolStripMenuItem2,
            this.ContextCopy,
            this.ContextPaste,
            this.ContextExplorerSeparator,
            this.ContextExplorer,
            this.ContextDataOpeSeparator,
            this.ContextDataAdd,
            this.ContextDataDelete,
            this.ContextFileDeleteSeparator,
            this.ContextFileDelete,
            this.toolStripMenuItem3,
            this.ContextOtherColor});
            this.contextMenu.Name = "contextMenu";
            this.contextMenu.Size = new System.Drawing.Size(240, 332);
            this.contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenu_Opening);
            // 
            // ContextOutput
            // 
            this.ContextOutput.Name = "ContextOutput";
            this.ContextOutput.ShortcutKeys = System.Windows.Forms.Keys.F6;
            this.ContextOutput.Size = new System.Drawing.Size(239, 22);
            this.ContextOutput.Text = "CSV出力する";
            this.ContextOutput.Click += new System.EventHandler(this.ContextOutput_Click);
            // 
            // ContextNoOutput
            // 
            this.ContextNoOutput.Name = "ContextNoOutput";
            this.ContextNoOutput.ShortcutKeys = System.Windows.Forms.Keys.F7;
            this.ContextNoOutput.Size = new System.Drawing.Size(239, 22);
            this.ContextNoOutput.Text = "CSV出力しない";
            this.ContextNoOutput.Click += new System.EventHandler(this.ContextNoOutput_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(236, 6);
            // 
            // ContextRegistNum
            // 
            this.ContextRegistNum.Name = "ContextRegistNum";
            this.ContextRegistNum.ShortcutKeys = System.Windows.Forms.Keys.F8;
            this.ContextRegistNum.Size = new System.Drawing.Size(239, 22);
            this.ContextRegistNum.Text = "登録番号あり";
            this.ContextRegistNum.Click += new System.EventHandler(this.ContextRegistNum_Click);
            // 
            // ContextNoRegistNum
            // 
            this.ContextNoRegistNum.Name = "ContextNoRegistNum";
            this.ContextNoRegistNum.ShortcutKeys = System.Windows.Forms.Keys.F9;
            this.ContextNoRegistNum.Size = new System.Drawing.Size(239, 22);
            this.ContextNoRegistNum.Text = "登録番号なし";
            this.ContextNoRegistNum.Click += new System.EventHandler(this.ContextNoRegistNum_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(236, 6);
            // 
            // ContextBatchCreate
            // 
            this.ContextBatchCreate.Name = "ContextBatchCreate";
            this.ContextBatchCreate.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.M | System.Windows.Forms.Keys.Control)));
            this.ContextBatchCreate.Size = new System.Drawing.Size(239, 22);
            this.ContextBatchCreate.Text = "一括設定用CSV生成";
            this.ContextBatchCreate.Click += new System.EventHandler(this.ContextBatchCreate_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(236, 6);
            // 
            // ContextCopy
            // 
            this.ContextCopy.Name = "ContextCopy";
            this.ContextCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control)));
            this.ContextCopy.Size = new System.Drawing.Size(239, 22);
            this.ContextCopy.Text = "コピー";
            this.ContextCopy.Click += new System.EventHandler(this.ContextCopy_Click);
            // 
            // ContextPaste
            // 
            this.ContextPaste.Name = "ContextPaste";
            this.ContextPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.V | System.Windows.Forms.Keys.Control)));
            this.ContextPaste.Size = new System.Drawing.Size(239, 22);
            this.ContextPaste.Text = "貼り付け";
            this.ContextPaste.Click += new System.EventHandler(this.ContextPaste_Click);
            // 
            // ContextExplorerSeparator
            // 
            this.ContextExplorerSeparator.Name = "ContextExplorerSeparator";
            this.ContextExplorerSeparator.Size = new System.Drawing.Size(236, 6);
            // 
            // ContextExplorer
            // 
            this.ContextExplorer.Name = "ContextExplorer";
            this.ContextExplorer.Size = new System.Drawing.Size(239, 22);
            this.ContextExplorer.Text = "エクスプローラーで場所を表示";
            this.ContextExplorer.Click += new System.EventHandler(this.ContextExplorer_Click);
            // 
            // ContextDataOpeSeparator
            // 
            this.ContextDataOpeSeparator.Name = "ContextDataOpeSeparator";
            this.ContextDataOpeSeparator.Size = new System.Drawing.Size(236, 6);
            // 
            // ContextDataAdd
            // 
            this.ContextDataAdd.Name = "ContextDataAdd";
            this.ContextDataAdd.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.I | System.Windows.Forms.Keys.Control)));
            this.ContextDataAdd.Size = new System.Drawing.Size(239, 22);
            this.ContextDataAdd.Text = "行追加";
            this.ContextDataAdd.Click += new System.EventHandler(this.ContextDataAdd_Click);
            // 
            // ContextDataDelete
            // 
            this.ContextDataDelete.Name = "ContextDataDelete";
            this.ContextDataDelete.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.D | System.Windows.Forms.Keys.Control)));
            this.ContextDataDelete.Size = new System.Drawing.Size(239, 22);
            this.ContextDataDelete.Text = "行削除";
            this.ContextDataDelete.Click += new System.EventHandler(this.ContextDataDelete_Click);
            // 
            // ContextFileDeleteSeparator
            // 
            this.ContextFileDeleteSeparator.Name = "ContextFileDeleteSeparator";
            this.ContextFileDeleteSeparator.Size = new System.Drawing.Size(236, 6);
            // 
            // ContextFileDelete
            // 
            this.ContextFileDelete.Name = "ContextFileDelete";
            this.ContextFileDelete.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Q | System.Windows.Forms.Keys.Control)));
            this.ContextFileDelete.Size = new System.Drawing.Size(239, 22);
            this.ContextFileDelete.Text = "ファイルの削除";
            this.ContextFileDelete.Click += new System.EventHandler(this.ContextFileDelete_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(236, 6);
            // 
            // ContextOtherColor
            // 
            this.ContextOtherColor.Name = "ContextOtherColor";
            this.ContextOtherColor.Size = new System.Drawing.Size(239, 22);
            this.ContextOtherColor.Text = "その他の色";
            this.ContextOtherColor.Click += new System.EventHandler(this.ContextOtherColor_Click);
            // 
            // ListViewCALRALIX
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.BasePanel);
            this.ImeMode = System.Windows.Forms.ImeMode.On;
            this.Name = "ListViewCALRALIX";
            this.Size = new System.Drawing.Size(712, 260);
            this.Load += new System.EventHandler(this.ListViewCALRALIX_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ListViewCALRALIX_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ListViewCALRALIX_KeyUp);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ListViewCALRALIX_PreviewKeyDown);
            this.Resize += new System.EventHandler(this.ListViewCALRALIX_Resize);
            this.BasePanel.ResumeLayout(false);
            this.ContentsBasePanel.ResumeLayout(false);
            this.contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion コンポーネント デザイナーで生成されたコード
    }
}
