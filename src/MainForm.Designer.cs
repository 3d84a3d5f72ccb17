namespace eInventory
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.menuItemFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemSave = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemBrowse = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemScan = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemArea = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemAction = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemCollect = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemCache = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemProcess = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemShutdown = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemReboot = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemRename = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemTool = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.listViewComputer = new System.Windows.Forms.ListView();
            this.columnStatus = new System.Windows.Forms.ColumnHeader();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.columnIP = new System.Windows.Forms.ColumnHeader();
            this.columnMAC = new System.Windows.Forms.ColumnHeader();
            this.columnDomain = new System.Windows.Forms.ColumnHeader();
            this.columnComment = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStripComputer = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.panelAccount = new System.Windows.Forms.Panel();
            this.labelUser = new System.Windows.Forms.Label();
            this.textBoxUser = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.textBoxInventory = new System.Windows.Forms.TextBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.menuStrip1.SuspendLayout();
            this.panelAccount.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemFile,
            this.menuItemSearch,
            this.menuItemAction,
            this.menuItemTool});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(640, 26);
            this.menuStrip1.TabIndex = 0;
            // 
            // menuItemFile
            // 
            this.menuItemFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemOpen,
            this.menuItemSave});
            this.menuItemFile.Name = "menuItemFile";
            this.menuItemFile.Text = "ファイル(&F)";
            // 
            // menuItemOpen
            // 
            this.menuItemOpen.Name = "menuItemOpen";
            this.menuItemOpen.Text = "インベントリを開く(&O)...";
            this.menuItemOpen.Click += new System.EventHandler(this.menuItemOpen_Click);
            // 
            // menuItemSave
            // 
            this.menuItemSave.Name = "menuItemSave";
            this.menuItemSave.Text = "インベントリを保存(&S)...";
            this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
            // 
            // menuItemSearch
            // 
            this.menuItemSearch.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemBrowse,
            this.menuItemScan,
            this.toolStripSeparator1,
            this.menuItemArea});
            this.menuItemSearch.Name = "menuItemSearch";
            this.menuItemSearch.Text = "検索(&S)";
            // 
            // menuItemBrowse
            // 
            this.menuItemBrowse.Name = "menuItemBrowse";
            this.menuItemBrowse.Text = "ネットワークの参照(&B)";
            this.menuItemBrowse.Click += new System.EventHandler(this.menuItemBrowse_Click);
            // 
            // menuItemScan
            // 
            this.menuItemScan.Name = "menuItemScan";
            this.menuItemScan.Text = "IPアドレス範囲の検索(&I)";
            this.menuItemScan.Click += new System.EventHandler(this.menuItemScan_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // menuItemArea
            // 
            this.menuItemArea.Name = "menuItemArea";
            this.menuItemArea.Text = "検索範囲設定(&R)...";
            this.menuItemArea.Click += new System.EventHandler(this.menuItemArea_Click);
            // 
            // menuItemAction
            // 
            this.menuItemAction.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemCollect,
            this.menuItemCache,
            this.menuItemProcess,
            this.toolStripSeparator2,
            this.menuItemShutdown,
            this.menuItemReboot,
            this.menuItemRename});
            this.menuItemAction.Name = "menuItemAction";
            this.menuItemAction.Text = "操作(&A)";
            // 
            // menuItemCollect
            // 
            this.menuItemCollect.Name = "menuItemCollect";
            this.menuItemCollect.Text = "インベントリの収集(&C)";
            this.menuItemCollect.Click += new System.EventHandler(this.menuItemCollect_Click);
            // 
            // menuItemCache
            // 
            this.menuItemCache.Name = "menuItemCache";
            this.menuItemCache.Text = "キャッシュから読み込み(&K)";
            this.menuItemCache.Click += new System.EventHandler(this.menuItemCache_Click);
            // 
            // menuItemProcess
            // 
            this.menuItemProcess.Name = "menuItemProcess";
            this.menuItemProcess.Text = "プロセス一覧(&P)";
            this.menuItemProcess.Click += new System.EventHandler(this.menuItemProcess_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // menuItemShutdown
            // 
            this.menuItemShutdown.Name = "menuItemShutdown";
            this.menuItemShutdown.Text = "シャットダウン(&D)";
            this.menuItemShutdown.Click += new System.EventHandler(this.menuItemShutdown_Click);
            // 
            // menuItemReboot
            // 
            this.menuItemReboot.Name = "menuItemReboot";
            this.menuItemReboot.Text = "再起動(&R)";
            this.menuItemReboot.Click += new System.EventHandler(this.menuItemReboot_Click);
            // 
            // menuItemRename
            // 
            this.menuItemRename.Name = "menuItemRename";
            this.menuItemRename.Text = "コンピュータ名の変更(&N)";
            this.menuItemRename.Click += new System.EventHandler(this.menuItemRename_Click);
            // 
            // menuItemTool
            // 
            this.menuItemTool.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemSetting});
            this.menuItemTool.Name = "menuItemTool";
            this.menuItemTool.Text = "ツール(&T)";
            // 
            // menuItemSetting
            // 
            this.menuItemSetting.Name = "menuItemSetting";
            this.menuItemSetting.Text = "設定(&O)...";
            this.menuItemSetting.Click += new System.EventHandler(this.menuItemSetting_Click);
            // 
            // listViewComputer
            // 
            this.listViewComputer.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName,
            this.columnStatus,
            this.columnIP,
            this.columnMAC,
            this.columnDomain,
            this.columnComment});
            this.listViewComputer.ContextMenuStrip = this.contextMenuStripComputer;
            this.listViewComputer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewComputer.FullRowSelect = true;
            this.listViewComputer.GridLines = true;
            this.listViewComputer.HideSelection = false;
            this.listViewComputer.MultiSelect = false;
            this.listViewComputer.Name = "listViewComputer";
            this.listViewComputer.TabIndex = 1;
            this.listViewComputer.UseCompatibleStateImageBehavior = false;
            this.listViewComputer.View = System.Windows.Forms.View.Details;
            this.listViewComputer.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewComputer_ColumnClick);
            this.listViewComputer.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listViewComputer_AfterLabelEdit);
            // 
            // columnStatus
            // 
            this.columnStatus.Text = "状態";
            this.columnStatus.Width = 40;
            // 
            // columnName
            // 
            this.columnName.Text = "コンピュータ名";
            this.columnName.Width = 120;
            // 
            // columnIP
            // 
            this.columnIP.Text = "IPアドレス";
            this.columnIP.Width = 100;
            // 
            // columnMAC
            // 
            this.columnMAC.Text = "MACアドレス";
            this.columnMAC.Width = 120;
            // 
            // columnDomain
            // 
            this.columnDomain.Text = "ドメイン/ワークグループ";
            this.columnDomain.Width = 120;
            // 
            // columnComment
            // 
            this.columnComment.Text = "コメント";
            this.columnComment.Width = 120;
            // 
            // contextMenuStripComputer
            // 
            this.contextMenuStripComputer.Name = "contextMenuStripComputer";
            // 
            // panelAccount
            // 
            this.panelAccount.Controls.Add(this.labelUser);
            this.panelAccount.Controls.Add(this.textBoxUser);
            this.panelAccount.Controls.Add(this.labelPassword);
            this.panelAccount.Controls.Add(this.textBoxPassword);
            this.panelAccount.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelAccount.Name = "panelAccount";
            this.panelAccount.Size = new System.Drawing.Size(640, 30);
            this.panelAccount.TabIndex = 2;
            // 
            // labelUser
            // 
            this.labelUser.AutoSize = true;
            this.labelUser.Location = new System.Drawing.Point(10, 9);
            this.labelUser.Name = "labelUser";
            this.labelUser.Text = "管理者アカウント";
            // 
            // textBoxUser
            // 
            this.textBoxUser.Location = new System.Drawing.Point(110, 5);
            this.textBoxUser.Name = "textBoxUser";
            this.textBoxUser.Size = new System.Drawing.Size(150, 19);
            this.textBoxUser.TabIndex = 0;
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(280, 9);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Text = "パスワード";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(350, 5);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.Size = new System.Drawing.Size(150, 19);
            this.textBoxPassword.TabIndex = 1;
            this.textBoxPassword.UseSystemPasswordChar = true;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.listViewComputer);
            this.splitContainer1.Panel2.Controls.Add(this.textBoxInventory);
            this.splitContainer1.Size = new System.Drawing.Size(640, 424);
            this.splitContainer1.SplitterDistance = 200;
            this.splitContainer1.TabIndex = 1;
            // 
            // textBoxInventory
            // 
            this.textBoxInventory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxInventory.Multiline = true;
            this.textBoxInventory.Name = "textBoxInventory";
            this.textBoxInventory.ReadOnly = true;
            this.textBoxInventory.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxInventory.WordWrap = false;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "XMLファイル (*.xml)|*.xml";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.Filter = "XMLファイル (*.xml)|*.xml";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panelAccount);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Text = "コンピュータ一覧";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.panelAccount.ResumeLayout(false);
            this.panelAccount.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuItemFile;
        private System.Windows.Forms.ToolStripMenuItem menuItemOpen;
        private System.Windows.Forms.ToolStripMenuItem menuItemSave;
        private System.Windows.Forms.ToolStripMenuItem menuItemSearch;
        private System.Windows.Forms.ToolStripMenuItem menuItemBrowse;
        private System.Windows.Forms.ToolStripMenuItem menuItemScan;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem menuItemArea;
        private System.Windows.Forms.ToolStripMenuItem menuItemAction;
        private System.Windows.Forms.ToolStripMenuItem menuItemCollect;
        private System.Windows.Forms.ToolStripMenuItem menuItemCache;
        private System.Windows.Forms.ToolStripMenuItem menuItemProcess;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem menuItemShutdown;
        private System.Windows.Forms.ToolStripMenuItem menuItemReboot;
        private System.Windows.Forms.ToolStripMenuItem menuItemRename;
        private System.Windows.Forms.ToolStripMenuItem menuItemTool;
        private System.Windows.Forms.ToolStripMenuItem menuItemSetting;
        private System.Windows.Forms.ListView listViewComputer;
        private System.Windows.Forms.ColumnHeader columnStatus;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnIP;
        private System.Windows.Forms.ColumnHeader columnMAC;
        private System.Windows.Forms.ColumnHeader columnDomain;
        private System.Windows.Forms.ColumnHeader columnComment;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripComputer;
        private System.Windows.Forms.Panel panelAccount;
        private System.Windows.Forms.Label labelUser;
        private System.Windows.Forms.TextBox textBoxUser;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TextBox textBoxInventory;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
    }
}
