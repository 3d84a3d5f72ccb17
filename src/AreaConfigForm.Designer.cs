namespace eInventory
{
    partial class AreaConfigForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AreaConfigForm));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.listViewArea = new System.Windows.Forms.ListView();
            this.maskedTextBoxIP = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBoxSubnet = new System.Windows.Forms.MaskedTextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.maskedTextBoxTimeout = new System.Windows.Forms.MaskedTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.maskedTextBoxPort = new System.Windows.Forms.MaskedTextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(25, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(93, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "ネットワークアドレス";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(25, 53);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(75, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "サブネットマスク";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.buttonDelete);
            this.groupBox1.Controls.Add(this.buttonAdd);
            this.groupBox1.Controls.Add(this.listViewArea);
            this.groupBox1.Location = new System.Drawing.Point(25, 144);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(384, 260);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "対象検索範囲";
            // 
            // buttonDelete
            // 
            this.buttonDelete.Location = new System.Drawing.Point(303, 227);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(75, 27);
            this.buttonDelete.TabIndex = 2;
            this.buttonDelete.Text = "削除";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // buttonAdd
            // 
            this.buttonAdd.Location = new System.Drawing.Point(11, 229);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(75, 23);
            this.buttonAdd.TabIndex = 1;
            this.buttonAdd.Text = "追加";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // listViewArea
            // 
            this.listViewArea.Location = new System.Drawing.Point(11, 18);
            this.listViewArea.Name = "listViewArea";
            this.listViewArea.Size = new System.Drawing.Size(367, 205);
            this.listViewArea.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listViewArea.TabIndex = 0;
            this.listViewArea.UseCompatibleStateImageBehavior = false;
            this.listViewArea.View = System.Windows.Forms.View.Details;
            this.listViewArea.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewArea_ColumnClick);
            this.listViewArea.SelectedIndexChanged += new System.EventHandler(this.listViewArea_SelectedIndexChanged);
            // 
            // maskedTextBoxIP
            // 
            this.maskedTextBoxIP.Location = new System.Drawing.Point(158, 21);
            this.maskedTextBoxIP.Name = "maskedTextBoxIP";
            this.maskedTextBoxIP.Size = new System.Drawing.Size(240, 19);
            this.maskedTextBoxIP.TabIndex = 1;
            // 
            // maskedTextBoxSubnet
            // 
            this.maskedTextBoxSubnet.Location = new System.Drawing.Point(158, 50);
            this.maskedTextBoxSubnet.Name = "maskedTextBoxSubnet";
            this.maskedTextBoxSubnet.Size = new System.Drawing.Size(240, 19);
            this.maskedTextBoxSubnet.TabIndex = 3;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(342, 420);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 9;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(25, 82);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(93, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "タイムアウト(msec)";
            // 
            // maskedTextBoxTimeout
            // 
            this.maskedTextBoxTimeout.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.maskedTextBoxTimeout.Location = new System.Drawing.Point(158, 79);
            this.maskedTextBoxTimeout.Name = "maskedTextBoxTimeout";
            this.maskedTextBoxTimeout.Size = new System.Drawing.Size(241, 19);
            this.maskedTextBoxTimeout.TabIndex = 5;
            this.maskedTextBoxTimeout.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.maskedTextBoxTimeout_KeyPress);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(25, 111);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(57, 12);
            this.label4.TabIndex = 6;
            this.label4.Text = "代替ポート";
            // 
            // maskedTextBoxPort
            // 
            this.maskedTextBoxPort.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.maskedTextBoxPort.Location = new System.Drawing.Point(158, 108);
            this.maskedTextBoxPort.Name = "maskedTextBoxPort";
            this.maskedTextBoxPort.Size = new System.Drawing.Size(240, 19);
            this.maskedTextBoxPort.TabIndex = 7;
            this.maskedTextBoxPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.maskedTextBoxPort_KeyPress);
            // 
            // AreaConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(429, 452);
            this.Controls.Add(this.maskedTextBoxPort);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.maskedTextBoxTimeout);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.maskedTextBoxSubnet);
            this.Controls.Add(this.maskedTextBoxIP);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AreaConfigForm";
            this.ShowInTaskbar = false;
            this.Text = "検索範囲設定";
            this.Load += new System.EventHandler(this.AreaConfigForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.ListView listViewArea;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxIP;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxSubnet;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxTimeout;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.MaskedTextBox maskedTextBoxPort;
    }
}
