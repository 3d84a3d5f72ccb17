using System.Windows.Forms;
using System.Net.Sockets;
using System.Management;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace eInventory
{
    public partial class MainForm : System.Windows.Forms.Form
    {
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
    }
}
