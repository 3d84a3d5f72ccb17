/*
 * Modal settings dialog that holds a display font and a computer-search option: whether to search
 * only the named group, and the group name. Callers set the properties, show the dialog and read
 * them back afterwards. CurrentOnly and CurrentDomain read the live controls. SettingFont is kept
 * in a field that the font button updates only when the font dialog returns OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace eInventory
{
	public class SettingForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonFont;
		private System.Windows.Forms.FontDialog fontDialog1;
		private System.Windows.Forms.Label labelFont;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckBox checkBoxCur;
		private System.Windows.Forms.TextBox textBoxGp;
	
        private Font settingFont;
        public Font SettingFont
        {
            // Setting null throws here, because the label displays the font's Name.
            set { settingFont = value; labelFont.Text = settingFont.Name; }
            get{ return settingFont;}
        }
		public bool CurrentOnly{
			get{ return checkBoxCur.Checked;}
			set{ checkBoxCur.Checked = value;}
		}
		public string CurrentDomain{
			get{ return textBoxGp.Text;}
			set{ textBoxGp.Text = value;}
		}

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public SettingForm()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			// Defaults to the form's own font until a caller or the font button replaces it.
			settingFont=this.Font;
		}


		#region Windows フォーム デザイナで生成されたコード

		private void buttonFont_Click(object sender, System.EventArgs e)
		{
			// Seeding the dialog with the current font makes it open on that selection. Cancel
			// leaves settingFont unchanged.
			fontDialog1.Font = settingFont;
			if (DialogResult.OK == fontDialog1.ShowDialog() ){
				settingFont = fontDialog1.Font;
				labelFont.Text = settingFont.Name;
			}
		}





		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingForm));
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonFont = new System.Windows.Forms.Button();
			this.fontDialog1 = new System.Windows.Forms.FontDialog();
			this.labelFont = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.checkBoxCur = new System.Windows.Forms.CheckBox();
			this.textBoxGp = new System.Windows.Forms.TextBox();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(215, 167);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonFont
			// 
			this.buttonFont.Location = new System.Drawing.Point(197, 21);
			this.buttonFont.Name = "buttonFont";
			this.buttonFont.Size = new System.Drawing.Size(75, 23);
			this.buttonFont.TabIndex = 1;
			this.buttonFont.Text = "参照";
			this.buttonFont.UseVisualStyleBackColor = true;
			this.buttonFont.Click += new System.EventHandler(this.buttonFont_Click);
			// 
			// labelFont
			// 
			this.labelFont.AutoSize = true;
			this.labelFont.Location = new System.Drawing.Point(17, 26);
			this.labelFont.Name = "labelFont";
			this.labelFont.Size = new System.Drawing.Size(35, 12);
			this.labelFont.TabIndex = 2;
			this.labelFont.Text = "label1";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.labelFont);
			this.groupBox1.Controls.Add(this.buttonFont);
			this.groupBox1.Location = new System.Drawing.Point(12, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(278, 55);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "表示フォント";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.textBoxGp);
			this.groupBox2.Controls.Add(this.checkBoxCur);
			this.groupBox2.Location = new System.Drawing.Point(12, 73);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(278, 88);
			this.groupBox2.TabIndex = 4;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "コンピュータの検索";
			// 
			// checkBoxCur
			// 
			this.checkBoxCur.AutoSize = true;
			this.checkBoxCur.Location = new System.Drawing.Point(19, 27);
			this.checkBoxCur.Name = "checkBoxCur";
			this.checkBoxCur.Size = new System.Drawing.Size(169, 16);
			this.checkBoxCur.TabIndex = 0;
			this.checkBoxCur.Text = "以下のグループのみを検索する";
			this.checkBoxCur.UseVisualStyleBackColor = true;
			// 
			// textBoxGp
			// 
			this.textBoxGp.Location = new System.Drawing.Point(37, 49);
			this.textBoxGp.Name = "textBoxGp";
			this.textBoxGp.Size = new System.Drawing.Size(173, 19);
			this.textBoxGp.TabIndex = 1;
			// 
			// SettingForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(302, 202);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.buttonOK);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "設定";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
