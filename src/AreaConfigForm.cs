/*
 * Edits the list of scan ranges in a dialog, where each row holds a network address, a subnet
 * mask, a timeout in milliseconds and an alternate port. The caller must hand in an ArrayList
 * through xalAreaScope before the form loads. The Load handler turns its entries into rows, and
 * the Add, Delete and selection handlers change only the rows. The OK click then rebuilds that
 * same ArrayList from the rows, so the caller sees the result without copying anything back.
 * Column clicks sort the rows with a ListViewItemComparer whose mode is chosen per column.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace eInventory
{
    public partial class AreaConfigForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Created in the Load handler and kept across clicks, so it remembers the last sorted
        /// column and direction.
        /// </summary>
        private ListViewItemComparer ColumnSorter;
        /// <summary>
        /// The caller's own list object, not a copy; FlushAreaScope clears and refills it in place.
        /// </summary>
        private System.Collections.ArrayList alAreaScope;

        public AreaConfigForm()
        {
            InitializeComponent();

            // Defaults that stay when the host has no IPv4 address; the loop below replaces the
            // loopback address with the first IPv4 address it finds.
            this.maskedTextBoxIP.Text = "127.0.0.1";
            this.maskedTextBoxSubnet.Text = "255.255.255.0";
            this.maskedTextBoxTimeout.Text = "100";
            this.maskedTextBoxPort.Text = "0";

            //IPv4だけ取り出したい//
            IPHostEntry ipHost = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress ip in ipHost.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    this.maskedTextBoxIP.Text = ip.ToString();
                    // Leaves the constructor at the first IPv4 match, so any later addresses are
                    // ignored; IPv6 entries fail the family test and are skipped.
                    return;
                }
            }
        }

        private void AreaConfigForm_Load(object sender, EventArgs e)
        {
            ColumnSorter = new ListViewItemComparer();

            this.listViewArea.FullRowSelect = true;
            this.listViewArea.GridLines = true;
            this.listViewArea.View = View.Details;

            ColumnHeader header = new ColumnHeader();
            header.Text = "ネットワークアドレス";
            header.Width = 112;
            header.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.listViewArea.Columns.Add(header);
            ColumnHeader header2 = new ColumnHeader();
            header2.Text = "サブネットアドレス";
            header2.Width = 112;
            header2.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.listViewArea.Columns.Add(header2);
            ColumnHeader header3 = new ColumnHeader();
            header3.Text = "タイムアウト";
            header3.Width = 70;
            header3.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.listViewArea.Columns.Add(header3);
            ColumnHeader header4 = new ColumnHeader();
            header4.Text = "代替ポート";
            header4.Width = 70;
            header4.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.listViewArea.Columns.Add(header4);

            this.listViewArea.Items.Clear();

            // The designer sets ascending sorting; switching it off here keeps the rows in the
            // list's order, so an OK click writes the entries back in that order.
            this.listViewArea.Sorting = SortOrder.None;
            // alAreaScope is null here unless xalAreaScope was set before the dialog was shown,
            // and the Count access would then throw.
            for (int i = 0; i < alAreaScope.Count; ++i)
            {
                AreaScope node = alAreaScope[i] as AreaScope;
                string[] str;
                string Address = node.xIP.ToString();
                string Subnet = node.xSubnet.ToString();
                string Timeout = node.xTimeout.ToString();
                string Port = node.xPort.ToString();
                str = new string[4] { Address, Subnet, Timeout, Port };
                this.listViewArea.Items.Add(new ListViewItem(str));
            }
        }

        /// <summary>
        /// Setting this shares the caller's list, and reading it after an OK click returns the same
        /// object holding the edited entries.
        /// </summary>
        public System.Collections.ArrayList xalAreaScope
        {
            set
            {
                alAreaScope = value;
            }
            get
            {
                return alAreaScope;
            }
        }

        /// <summary>
        /// Rebuilds the shared list by parsing each cell back from its text. The cells were either
        /// checked by buttonAdd_Click or produced from AreaScope values. Only the OK button calls
        /// this, so closing the dialog any other way leaves the list as it was.
        /// </summary>
        private void FlushAreaScope()
        {
            alAreaScope.Clear();
            for (int i = 0; i < this.listViewArea.Items.Count; ++i)
            {
                AreaScope node = new AreaScope();
                node.xIP = IPAddress.Parse(this.listViewArea.Items[i].SubItems[0].Text);
                node.xSubnet = IPAddress.Parse(this.listViewArea.Items[i].SubItems[1].Text);
                node.xTimeout = int.Parse(this.listViewArea.Items[i].SubItems[2].Text);
                node.xPort = int.Parse(this.listViewArea.Items[i].SubItems[3].Text);
                // Adjust is applied to every rebuilt entry before it is stored.
                node.Adjust();
                alAreaScope.Add(node);
            }
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            // Rows are keyed by the network address text exactly as typed, and no other field
            // takes part in matching.
            string ipString = this.maskedTextBoxIP.Text;
            string subString = this.maskedTextBoxSubnet.Text;
            string timeout = this.maskedTextBoxTimeout.Text;
            string port = this.maskedTextBoxPort.Text;
            string[] str = new string[4] { ipString, subString, timeout, port };
            bool result = false;

            // The checks run in field order and stop at the first failure, which shows one error
            // message and adds nothing.
            if (!this.ipFormatCheck(ipString))
            {
                MessageBox.Show("ネットワークアドレスのフォーマットが不正です。正しい値を設定してください。", "フォーマットエラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!this.ipFormatCheck(subString))
            {
                MessageBox.Show("サブネットマスクのフォーマットが不正です。正しい値を設定してください。", "フォーマットエラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            int num = 0;
            // The parsed number is thrown away, and only whether the text parses decides. An empty
            // timeout box, for example, fails here.
            if (!int.TryParse(timeout, out num))
            {
                MessageBox.Show("タイムアウトの値が不正です。正しい値を設定してください。", "フォーマットエラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!int.TryParse(port, out num))
            {
                MessageBox.Show("代替ポートの値が不正です。正しい値を設定してください。", "フォーマットエラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Looks for a row with the same address; on a match, i keeps that row's index for the
            // overwrite below.
            int i = 0;
            for (; i < this.listViewArea.Items.Count; ++i)
            {
                if (ipString.Equals(this.listViewArea.Items[i].SubItems[0].Text))
                {
                    result = true;
                    break;
                }
            }
            if (!result)
            {
                this.listViewArea.Items.Add(new ListViewItem(str));
            }
            else
            {
                // On Yes the old row is replaced at the same index, so it keeps its place in the
                // list; on No nothing changes.
                if (DialogResult.Yes == MessageBox.Show("上書きしてもよろしいですか？", ipString + " 上書き", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    this.listViewArea.Items.RemoveAt(i);
                    this.listViewArea.Items.Insert(i, new ListViewItem(str));
                }
            }
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // Every selected row is removed; with no selection the loop body never runs.
            if (this.listViewArea.SelectedItems.Count >= 0)
            {
                ListView.SelectedListViewItemCollection collection = this.listViewArea.SelectedItems;
                foreach (ListViewItem item in collection)
                {
                    this.listViewArea.Items.Remove(item);
                }
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
                FlushAreaScope();
        }

        /// <summary>
        /// Copies the first selected row into the input fields. Changing a field and pressing Add
        /// then overwrites that row after the confirmation, because its address already exists.
        /// </summary>
        private void listViewArea_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection collection = this.listViewArea.SelectedItems;
            foreach (ListViewItem item in collection)
            {
                this.maskedTextBoxIP.Text = item.SubItems[0].Text;
                this.maskedTextBoxSubnet.Text = item.SubItems[1].Text;
                this.maskedTextBoxTimeout.Text = item.SubItems[2].Text;
                this.maskedTextBoxPort.Text = item.SubItems[3].Text;
                break;
            }
        }

        //IPアドレス入力フィールドで、IPアドレスのフォーマットが正しいかチェック
        private bool ipFormatCheck(string ip)
        {
            string pattern = @"^((([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])[.]){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5]))$";
            Regex regex = new Regex(pattern);
            if (regex.IsMatch(ip))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lets digits 0–9 and backspace (character 8) through; any other key is marked Handled and
        /// dropped, so a '-' can never be typed into timeout or port.
        /// </summary>
        private void InputNumOnly(KeyPressEventArgs e)
        {
            if ((e.KeyChar < '0') || (e.KeyChar > '9')) //0-9
            {
                if (e.KeyChar != (char)8)  //BSキー
                {
                    e.Handled = true;
                }
            }
        }

        private void listViewArea_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // The captions listed below decide how a clicked column is compared, by matching its
            // header text.
            ListView lv = (ListView)sender;
            List<string> cList = new List<string>();
            cList.Add("タイムアウト");
            cList.Add("代替ポート");

            List<string> ipList = new List<string>();
            ipList.Add("ネットワークアドレス");
            ipList.Add("サブネットアドレス");

            // Column kinds are chosen by header text, so these strings must stay equal to the
            // captions set in AreaConfigForm_Load.
            if (cList.Contains(this.listViewArea.Columns[e.Column].Text))
            {
                //数字の昇降ソート//
                this.ColumnSorter.SortMode = ListViewItemComparer.ComparerMode.Integer;
            }
            else if (ipList.Contains(this.listViewArea.Columns[e.Column].Text))
            {
                this.ColumnSorter.setIPAddressFlag = true;
            }
            else
            {
                // Any other caption is compared as plain text. The Integer branch above leaves the
                // flag as it was, but Compare tests Integer mode before it reads the flag.
                this.ColumnSorter.setIPAddressFlag = false;
            }


            //同じ列クリックの場合は、ソート順を変える　//
            if (e.Column == ColumnSorter.SortColumn)
            {
                // Clicking the sorted column again flips the direction; a different column always
                // starts ascending.
                if (ColumnSorter.SortOrder == SortOrder.Ascending)
                {
                    ColumnSorter.SortOrder = SortOrder.Descending;
                }
                else
                {
                    ColumnSorter.SortOrder = SortOrder.Ascending;
                }
            }
            else //違う列クリック?
            {
                ColumnSorter.SortColumn = e.Column;
                ColumnSorter.SortOrder = SortOrder.Ascending; //昇順//
            }
            // Perform the sort with these new sort options. //
            lv.ListViewItemSorter = this.ColumnSorter;
            lv.Sort();

            // Removing the sorter after the sort stops the ListView from re-sorting on later
            // inserts, so rows added by Add appear at the end or at the overwritten index.
            lv.ListViewItemSorter = null;

            // Integer mode lasts only for the click that set it; resetting to String makes the
            // next click on an address column compare by text or address.
            ColumnSorter.SortMode = ListViewItemComparer.ComparerMode.String;

        }

        private void maskedTextBoxTimeout_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Timeout and port share one digit-only filter.
            InputNumOnly(e);
        }

        private void maskedTextBoxPort_KeyPress(object sender, KeyPressEventArgs e)
        {
            InputNumOnly(e);
        }
    }
    
}
