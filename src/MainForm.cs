using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Management;

namespace eInventory
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        private ListViewItemComparer ColumnSorter = new ListViewItemComparer();
        // 検索範囲設定で編集するIPアドレス範囲(AreaScope)の一覧
        private ArrayList alAreaScope = new ArrayList();
        // 設定画面の「以下のグループのみを検索する」とそのグループ名
        private bool currentOnly = false;
        private string currentDomain = string.Empty;

        public MainForm()
        {
            InitializeComponent();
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
            ProcessStartInfo psi = new ProcessStartInfo("arp", "-a " + ip);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.CreateNoWindow = true;
            string output;
            using (Process p = Process.Start(psi))
            {
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
            }
            // Windowsは aa-bb-cc-dd-ee-ff、Linuxは aa:bb:cc:dd:ee:ff と表示する
            Match m = Regex.Match(output, @"([0-9A-Fa-f]{2}[:-]){5}[0-9A-Fa-f]{2}");
            return m.Success ? m.Value : string.Empty;
        }

        /// <summary>
        /// 一覧に1台追加する。列は/CのCSVの1行と同じ。検索スレッドからはInvokeで呼ばれる。
        /// </summary>
        private void AddComputer(string name, string ip, string mac, string domain, string comment)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<string, string, string, string, string>(AddComputer), name, ip, mac, domain, comment);
                return;
            }
            this.listViewComputer.Items.Add(new ListViewItem(new string[] { "on", name, ip, mac, domain, comment }));
        }

        private void StartSearch(ThreadStart search)
        {
            this.listViewComputer.Items.Clear();
            Thread th = new Thread(search);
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
            catch
            { }
        }

        private void menuItemScan_Click(object sender, EventArgs e)
        {
            StartSearch(new ThreadStart(DoScanThread));
        }

        private void DoScanThread()
        {
            ezNBTSTAT nbtstat = new ezNBTSTAT();
            foreach (AreaScope scope in alAreaScope.ToArray())
            {
                for (IPAddress ip = scope.GetStartAddress(); ip != null; ip = scope.GetNextAddress(ip))
                {
                    string strIP = ip.ToString();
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
            this.listViewComputer.ListViewItemSorter = null;
        }
    }
}
