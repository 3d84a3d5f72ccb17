/*
 * Starts the program either as the main window or, when the first argument begins with /C, as a
 * windowless run. That run writes every browsed server to a CSV file and exits.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;
using System.Net;


namespace eInventory
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // The prefix test ignores case, so both "/c" and "/CSV" select the CSV run.
            if (args.Length > 0 && args[0].StartsWith("/C", StringComparison.CurrentCultureIgnoreCase))
            {
                Thread th = new Thread(new ThreadStart(DoSearchThread));
                th.Start();
                // Join keeps Main alive until the file is written, so the exit code the thread
                // sets becomes the process's.
                th.Join();

                return; //終了
            }



            //正常起動したらここに来る//
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }

        static void DoSearchThread()
        {
            // Local time names the file in the current directory, for example 0315-142501.csv.
            string save = DateTime.Now.ToString("MMdd-HHmmss") + ".csv";
            // Rows are written in Shift-JIS, and false replaces any existing file of the same
            // name.
            using (StreamWriter streamWriter = new StreamWriter(save, false, Encoding.GetEncoding("sjis")))
            {
                try
                {
                    NetApi32 netApi32 = new NetApi32();

                    string[] ss = netApi32.GetServerName(NetApi32.ServerType.SV_TYPE_DOMAIN_ENUM);
                    foreach (string domain in ss)
                    {
                        NetApi32.ServerInfo[] siArray = netApi32.GetServerInfo(domain);

                        foreach (NetApi32.ServerInfo si in siArray)
                        {
                            string strIP = string.Empty;
                            string strMAC = string.Empty;

                            try
                            {
                                IPAddress[] ipAddrArray = Dns.GetHostAddresses(si.ServerName);
                                foreach (IPAddress ipAddr in ipAddrArray)
                                {
                                    if (ipAddr.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                                    {
                                        strIP = ipAddr.ToString();
                                        break;
                                    }
                                }

                                // A failed lookup or arp call leaves IP and MAC empty, but the row
                                // is still written.
                                strMAC = MainForm.arp(strIP);
                            }
                            catch
                            {
                            }


                            // Row layout is on, name, IP, MAC, domain, comment, so the power state
                            // leads the row and no group filter applies.
                            streamWriter.WriteLine("on,{0},{1},{2},{3},{4}", si.ServerName, strIP, strMAC, domain, si.Comment);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Rows written so far stay; the message and exit code 1 tell of the failure.
                    Console.Error.WriteLine(ex.Message);
                    Environment.ExitCode = 1;
                }
            }
        }
    }
}
