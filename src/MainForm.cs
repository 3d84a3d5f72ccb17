/*
 * Main window that lists computers found on the network and acts on the selected one. Two searches
 * fill the list from a background thread. Browsing enumerates domains and servers through
 * NetApi32, and scanning walks the address ranges in alAreaScope. Both add rows through
 * AddComputer, which marshals onto the UI thread, with MAC addresses taken from arp. Range and
 * group settings are edited in dialogs that share or copy back this form's fields. Menu commands
 * take the computer name from the first selected row and call InventoryCollector with the user and
 * password fields.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Management;

namespace eInventory
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// This form's own comparer, separate from the dialog's, keeping the last column and
        /// direction between clicks. Its mode is never changed here, so it stays in String mode.
        /// </summary>
        private ListViewItemComparer ColumnSorter = new ListViewItemComparer();
        // 検索範囲設定で編集するIPアドレス範囲(AreaScope)の一覧
        private ArrayList alAreaScope = new ArrayList();
        // 設定画面の「以下のグループのみを検索する」とそのグループ名
        private bool currentOnly = false;
        /// <summary>
        /// Read by the browse thread and written on the UI thread after the settings dialog closes.
        /// </summary>
        private string currentDomain = string.Empty;
        // 表示中のインベントリ(保存の対象)
        private InventoryCollector.InventoryData shownData = null;

        public MainForm()
        {
            InitializeComponent();

            // 一覧の右クリックメニューは「操作」メニューと同じ項目
            foreach (ToolStripItem item in this.menuItemAction.DropDownItems)
            {
                // New items are built because adding an existing ToolStripItem to another strip
                // moves it away from its current owner, which would empty the menu.
                if (item is ToolStripSeparator)
                {
                    this.contextMenuStripComputer.Items.Add(new ToolStripSeparator());
                }
                else
                {
                    // Each entry clicks the menu item it was copied from, so both menus run the
                    // same handlers.
                    this.contextMenuStripComputer.Items.Add(item.Text, null, (sender, e) => item.PerformClick());
                }
            }
        }

        /// <summary>
        /// ipのMACアドレスをシステムのarp -aの出力から取り出す。見つからなければ空文字列。
        /// </summary>
        public static string arp(string ip)
        {
            if (string.IsNullOrEmpty(ip))
            {
                return string.Empty;
            }
            // Asking arp for the one address keeps the output to that entry.
            ProcessStartInfo psi = new ProcessStartInfo("arp", "-a " + ip);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.CreateNoWindow = true;
            string output;
            using (Process p = Process.Start(psi))
            {
                // Reading all the output before WaitForExit keeps the child from blocking on a
                // full output pipe.
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
            }
            // Windowsは aa-bb-cc-dd-ee-ff、Linuxは aa:bb:cc:dd:ee:ff と表示する
            Match m = Regex.Match(output, @"([0-9A-Fa-f]{2}[:-]){5}[0-9A-Fa-f]{2}");
            // Only the first MAC-shaped text counts; when arp prints no entry for the address, the
            // result is empty.
            return m.Success ? m.Value : string.Empty;
        }

        /// <summary>
        /// 一覧に1台追加する。項目は/CのCSVの1行と同じだが、名前を編集できるようにコンピュータ名を先頭の列にする。
        /// 検索スレッドからはInvokeで呼ばれる。
        /// </summary>
        private void AddComputer(string name, string ip, string mac, string domain, string comment)
        {
            // Search threads call this, and Invoke blocks them until the row is added. The call
            // then re-enters on the UI thread with InvokeRequired false.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<string, string, string, string, string>(AddComputer), name, ip, mac, domain, comment);
                return;
            }
            // "on" fills the power-state column, because only computers that answered are listed.
            this.listViewComputer.Items.Add(new ListViewItem(new string[] { name, "on", ip, mac, domain, comment }));
        }

        private void StartSearch(ThreadStart search)
        {
            // Clears the list on the UI thread before the thread starts, so each search begins
            // with an empty list.
            this.listViewComputer.Items.Clear();
            Thread th = new Thread(search);
            // A background thread does not keep the process alive after the window closes.
            th.IsBackground = true;
            th.Start();
        }

        private void menuItemBrowse_Click(object sender, EventArgs e)
        {
            StartSearch(new ThreadStart(DoBrowseThread));
        }

        private void DoBrowseThread()
        {
            try
            {
                NetApi32 netApi32 = new NetApi32();
                foreach (string domain in netApi32.GetServerName(NetApi32.ServerType.SV_TYPE_DOMAIN_ENUM))
                {
                    // With the group filter on, domains other than the chosen one are skipped,
                    // ignoring case.
                    if (currentOnly && !domain.Equals(currentDomain, StringComparison.CurrentCultureIgnoreCase))
                    {
                        continue;
                    }
                    foreach (NetApi32.ServerInfo si in netApi32.GetServerInfo(domain))
                    {
                        string strIP = string.Empty;
                        string strMAC = string.Empty;
                        try
                        {
                            // Only the first IPv4 address is used. A failed lookup or arp call
                            // leaves IP and MAC empty, but the server is still listed.
                            IPAddress ip = Dns.GetHostAddresses(si.ServerName).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                            strIP = ip == null ? string.Empty : ip.ToString();
                            strMAC = arp(strIP);
                        }
                        catch
                        {
                        }
                        AddComputer(si.ServerName, strIP, strMAC, domain, si.Comment);
                    }
                }
            }
            catch (Exception ex)
            {
                // 参照リストが取得できないときは空の一覧のままにせずエラーを表示する
                this.Invoke(new Action<string>(ShowError), ex.Message);
            }
        }

        private void menuItemScan_Click(object sender, EventArgs e)
        {
            StartSearch(new ThreadStart(DoScanThread));
        }

        private void DoScanThread()
        {
            ezNBTSTAT nbtstat = new ezNBTSTAT();
            // ToArray takes a snapshot, so editing the ranges while a scan runs does not disturb
            // this loop.
            foreach (AreaScope scope in alAreaScope.ToArray())
            {
                // The walk ends when GetNextAddress returns null.
                for (IPAddress ip = scope.GetStartAddress(); ip != null; ip = scope.GetNextAddress(ip))
                {
                    string strIP = ip.ToString();
                    // The range's timeout in milliseconds serves both the NetBIOS query and the
                    // port probe.
                    if (nbtstat.Execute(strIP, scope.xTimeout))
                    {
                        AddComputer(nbtstat.Computer, strIP, arp(strIP), nbtstat.Domain, string.Empty);
                    }
                    else if (scope.xPort != 0 && PortAnswers(ip, scope.xPort, scope.xTimeout))
                    {
                        // NetBIOSの応答がなくても代替ポートに接続できれば電源オンとみなす
                        string name = strIP;
                        try
                        {
                            // A failed reverse lookup leaves the address itself as the name.
                            name = Dns.GetHostEntry(ip).HostName;
                        }
                        catch
                        {
                        }
                        AddComputer(name, strIP, arp(strIP), string.Empty, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only if a TCP connection completes within timeout milliseconds; with 100, a
        /// host that takes longer counts as absent. A refused connection makes EndConnect throw,
        /// which also returns false.
        /// </summary>
        private static bool PortAnswers(IPAddress ip, int port, int timeout)
        {
            using (TcpClient client = new TcpClient())
            {
                try
                {
                    IAsyncResult ar = client.BeginConnect(ip, port, null, null);
                    if (!ar.AsyncWaitHandle.WaitOne(timeout))
                    {
                        return false;
                    }
                    client.EndConnect(ar);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        private void menuItemArea_Click(object sender, EventArgs e)
        {
            // The dialog gets this same list object, and its OK handler edits it in place, so
            // nothing is read back here.
            using (AreaConfigForm form = new AreaConfigForm())
            {
                form.xalAreaScope = alAreaScope;
                form.ShowDialog(this);
            }
        }

        private void menuItemSetting_Click(object sender, EventArgs e)
        {
            using (SettingForm form = new SettingForm())
            {
                form.SettingFont = this.listViewComputer.Font;
                form.CurrentOnly = currentOnly;
                form.CurrentDomain = currentDomain;
                // Font and filter are copied back only on OK; any other result keeps the current
                // values.
                if (DialogResult.OK == form.ShowDialog(this))
                {
                    this.listViewComputer.Font = form.SettingFont;
                    currentOnly = form.CurrentOnly;
                    currentDomain = form.CurrentDomain;
                }
            }
        }

        private void listViewComputer_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // IPアドレス列はアドレス順、他は文字列順。同じ列をもう一度クリックすると逆順
            this.ColumnSorter.setIPAddressFlag = this.listViewComputer.Columns[e.Column] == this.columnIP;
            // A second click on the same column switches to descending, and a third click or any
            // other column returns to ascending.
            if (e.Column == ColumnSorter.SortColumn && ColumnSorter.SortOrder == SortOrder.Ascending)
            {
                ColumnSorter.SortOrder = SortOrder.Descending;
            }
            else
            {
                ColumnSorter.SortOrder = SortOrder.Ascending;
            }
            ColumnSorter.SortColumn = e.Column;
            this.listViewComputer.ListViewItemSorter = this.ColumnSorter;
            this.listViewComputer.Sort();
            // Removing the sorter keeps rows added later by a running search at the end, instead
            // of re-sorting on each insert.
            this.listViewComputer.ListViewItemSorter = null;
        }

        /// <summary>
        /// 一覧で選択されたコンピュータ名。未選択ならメッセージを出してnull。
        /// </summary>
        private string SelectedComputer()
        {
            if (this.listViewComputer.SelectedItems.Count == 0)
            {
                MessageBox.Show("コンピュータを選択してください。", Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }
            // An item's Text is its first column, the computer name; only the first selected row
            // is used.
            return this.listViewComputer.SelectedItems[0].Text;
        }

        private void ShowError(string message)
        {
            MessageBox.Show(message, Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }

        /// <summary>
        /// インベントリの全項目を下の欄に表示する。dataがnullならerrmesを表示する。
        /// </summary>
        private void ShowInventory(InventoryCollector.InventoryData data, string errmes)
        {
            if (data == null)
            {
                ShowError(errmes);
                return;
            }
            // Set only on success, so after a failed fetch both the text and the data for saving
            // stay those of the previous inventory.
            shownData = data;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("コンピュータ名: " + data.ComputerName);
            sb.AppendLine("OS: " + data.Platform);
            sb.AppendLine("OSバージョン: " + data.PlatformVersion);
            sb.AppendLine("サービスパック: " + data.PlatformExtra);
            sb.AppendLine("OSシリアル番号: " + data.PlatformSerial);
            sb.AppendLine("説明: " + data.ComputerExp);
            sb.AppendLine("ドメイン: " + data.Domain);
            sb.AppendLine("ログオンユーザー: " + data.LogonUser);
            sb.AppendLine("機種: " + data.ModelNumber);
            sb.AppendLine("シリアル番号: " + data.SerialNumber);
            sb.AppendLine("プロセッサ: " + data.Processor);
            sb.AppendLine("クロック(MHz): " + data.Frequency);
            sb.AppendLine("メモリ(KB): " + data.Memory);
            sb.AppendLine("既定のプリンタ: " + data.DefaultPrinter);
            foreach (InventoryCollector.InventoryData.NetworkAdapter na in data.NetworkAdapters)
            {
                sb.AppendLine("ネットワークアダプタ: " + na.IPAddress + " " + na.MACAddress);
            }
            foreach (InventoryCollector.InventoryData.DiskDrive dk in data.DiskDrives)
            {
                sb.AppendLine("ディスク: " + dk.Name + " " + dk.Size);
            }
            foreach (InventoryCollector.InventoryData.InstallSoftware iso in data.InstallSoftwares)
            {
                sb.AppendLine("ソフトウェア: " + iso.Caption + " / " + iso.Version + " / " + iso.InstallDate + " / " + iso.Vender);
            }
            sb.AppendLine("ウイルス対策ソフト: " + data.AntiVirusSoftware);
            sb.AppendLine("エンジン: " + data.AntiVirusEng);
            sb.AppendLine("パターン: " + data.AntiVirusPattern);
            sb.AppendLine("最終更新: " + data.LastUpdate);
            this.textBoxInventory.Text = sb.ToString();
        }

        private void menuItemCollect_Click(object sender, EventArgs e)
        {
            string computer = SelectedComputer();
            if (computer != null)
            {
                string errmes;
                // errmes is shown only when the collector returns null.
                ShowInventory(InventoryCollector.CollectFromNow(computer, this.textBoxUser.Text, this.textBoxPassword.Text, out errmes), errmes);
            }
        }

        private void menuItemCache_Click(object sender, EventArgs e)
        {
            string computer = SelectedComputer();
            if (computer != null)
            {
                ShowInventory(InventoryCollector.CollectFromCache(computer), computer + " のインベントリはキャッシュにありません。");
            }
        }

        private void menuItemSave_Click(object sender, EventArgs e)
        {
            if (shownData == null)
            {
                ShowError("保存するインベントリがありません。");
                return;
            }
            // The default file name is the computer name plus ".xml".
            this.saveFileDialog1.FileName = shownData.ComputerName + ".xml";
            if (DialogResult.OK == this.saveFileDialog1.ShowDialog(this))
            {
                File.WriteAllText(this.saveFileDialog1.FileName, InventoryCollector.InventoryData2XmlString(shownData));
            }
        }

        private void menuItemOpen_Click(object sender, EventArgs e)
        {
            if (DialogResult.OK == this.openFileDialog1.ShowDialog(this))
            {
                ShowInventory(InventoryCollector.Xml2InventoryData(this.openFileDialog1.FileName, true), "インベントリのファイルとして読み込めません。");
            }
        }

        private void menuItemProcess_Click(object sender, EventArgs e)
        {
            string computer = SelectedComputer();
            if (computer != null)
            {
                string errlast;
                string[] names = InventoryCollector.ProcessList(computer, this.textBoxUser.Text, this.textBoxPassword.Text, out errlast);
                // Any error text stops before the list is shown; errlast must not be null for this
                // test.
                if (errlast.Length > 0)
                {
                    ShowError(errlast);
                    return;
                }
                MessageBox.Show(string.Join(Environment.NewLine, names), computer + " のプロセス", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void Shutdown(string question, bool reboot)
        {
            string computer = SelectedComputer();
            // Nothing runs unless a computer is selected and the user answers Yes.
            if (computer != null && DialogResult.Yes == MessageBox.Show(computer + question, Properties.Resources.Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                InventoryCollector.Shutdown(computer, this.textBoxUser.Text, this.textBoxPassword.Text, reboot);
            }
        }

        private void menuItemShutdown_Click(object sender, EventArgs e)
        {
            Shutdown(" をシャットダウンしますか？", false);
        }

        private void menuItemReboot_Click(object sender, EventArgs e)
        {
            Shutdown(" を再起動しますか？", true);
        }

        private void menuItemRename_Click(object sender, EventArgs e)
        {
            // 新しい名前は一覧のコンピュータ名を直接編集して入力する
            if (SelectedComputer() != null)
            {
                // Label editing is switched on only for this edit; AfterLabelEdit switches it off
                // again.
                this.listViewComputer.LabelEdit = true;
                this.listViewComputer.SelectedItems[0].BeginEdit();
            }
        }

        private void listViewComputer_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            this.listViewComputer.LabelEdit = false;
            // 新しい名前は再起動後に有効になるので、一覧には今の名前を残す
            e.CancelEdit = true;
            string computer = this.listViewComputer.Items[e.Item].Text;
            // Label is null when the edit was cancelled, and an unchanged name is not sent, so
            // only a new name calls the rename.
            if (!string.IsNullOrEmpty(e.Label) && e.Label != computer)
            {
                InventoryCollector.RenameComputer(computer, e.Label, this.textBoxUser.Text, this.textBoxPassword.Text);
            }
        }
    }
}
