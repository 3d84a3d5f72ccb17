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
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.menuItemSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemBrowse = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemScan = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemArea = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemTool = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.listViewComputer = new System.Windows.Forms.ListView();
            this.columnStatus = new System.Windows.Forms.ColumnHeader();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.columnIP = new System.Windows.Forms.ColumnHeader();
            this.columnMAC = new System.Windows.Forms.ColumnHeader();
            this.columnDomain = new System.Windows.Forms.ColumnHeader();
            this.columnComment = new System.Windows.Forms.ColumnHeader();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemSearch,
            this.menuItemTool});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(640, 26);
            this.menuStrip1.TabIndex = 0;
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
            this.columnStatus,
            this.columnName,
            this.columnIP,
            this.columnMAC,
            this.columnDomain,
            this.columnComment});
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
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.Controls.Add(this.listViewComputer);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Text = "コンピュータ一覧";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuItemSearch;
        private System.Windows.Forms.ToolStripMenuItem menuItemBrowse;
        private System.Windows.Forms.ToolStripMenuItem menuItemScan;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem menuItemArea;
        private System.Windows.Forms.ToolStripMenuItem menuItemTool;
        private System.Windows.Forms.ToolStripMenuItem menuItemSetting;
        private System.Windows.Forms.ListView listViewComputer;
        private System.Windows.Forms.ColumnHeader columnStatus;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnIP;
        private System.Windows.Forms.ColumnHeader columnMAC;
        private System.Windows.Forms.ColumnHeader columnDomain;
        private System.Windows.Forms.ColumnHeader columnComment;
    }
}
