/*
 * Checks the network browse list and the command-line export built on it. WriteBrowseList writes a
 * text file of quoted names and hex type flags, then points NETAPI32_BROWSE_LIST at it, and
 * NetApi32 reads that file instead of browsing a live network. The export test runs the program's
 * assembly with /C under mono inside a fresh network namespace, then reads the single CSV it
 * leaves in the working folder. The API test queries the same file directly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace eInventory.Tests
{
    public class BrowseListTests
    {
        // Two workgroups with their servers, in the layout the netapi32 stand-in reads.
        public static string WriteBrowseList(string folder)
        {
            string file = Path.Combine(folder, "browse.dat");
            // Each line holds a name, hex type flags, a third field and a group. The 80001000
            // lines are the workgroups themselves; on server lines the third field becomes the
            // Comment, as the API test checks for SRV2A.
            File.WriteAllText(file,
                "\"WG1\" 80001000 \"LOCALHOST\" \"WG1\"\n" +
                "\"localhost\" 00051003 \"this machine\" \"WG1\"\n" +
                "\"NOSUCHHOST1\" 00001003 \"ghost\" \"WG1\"\n" +
                "\"WG2\" 80001000 \"SRV2A\" \"WG2\"\n" +
                "\"SRV2A\" 00001003 \"first\" \"WG2\"\n" +
                "\"SRV2B\" 00000001 \"second\" \"WG2\"\n");
            // Setting the variable on this process is what NetApi32 instances in the test process
            // see; the export child gets it through its own start info as well.
            Environment.SetEnvironmentVariable("NETAPI32_BROWSE_LIST", file);
            return file;
        }

        static string TempFolder()
        {
            string d = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d;
        }

        [Fact]
        public void CsvExportWritesOneRowPerServer()
        {
            string dir = TempFolder();
            string list = WriteBrowseList(dir);
            // The process id keeps the namespace name distinct between test processes running at
            // the same time.
            string ns = "einexp" + Process.GetCurrentProcess().Id;
            // A namespace with only its own loopback: the export's name lookups leave nothing else.
            Run.Cmd("ip", "netns add " + ns);
            try
            {
                Run.Cmd("ip", "netns exec " + ns + " ip link set lo up");
                ProcessStartInfo psi = new ProcessStartInfo("ip",
                    "netns exec " + ns + " mono \"" + typeof(MainForm).Assembly.Location + "\" /C");
                psi.UseShellExecute = false;
                psi.WorkingDirectory = dir;
                psi.EnvironmentVariables["NETAPI32_BROWSE_LIST"] = list;
                using (Process p = Process.Start(psi))
                {
                    // The export gets a minute; if it hangs, WaitForExit returns false and the
                    // test fails instead of blocking.
                    Assert.True(p.WaitForExit(60000));
                }
            }
            finally
            {
                Run.Cmd("ip", "netns del " + ns);
            }
            // Single fails the test unless exactly one CSV was written.
            string csv = Directory.GetFiles(dir, "*.csv").Single();
            // The file name is four digits, a dash, six digits and .csv, with nothing else.
            Assert.Matches(@"^\d{4}-\d{6}\.csv$", Path.GetFileName(csv));
            // The rows are decoded as Shift_JIS.
            string[] rows = File.ReadAllLines(csv, Encoding.GetEncoding("shift_jis"));
            // Each row is a status, name, IP, a blank column, group and comment. The workgroup
            // lines produce no row, and names that don't resolve leave the IP empty.
            Assert.Equal(new[] {
                "on,localhost,127.0.0.1,,WG1,this machine",
                "on,NOSUCHHOST1,,,WG1,ghost",
                "on,SRV2A,,,WG2,first",
                "on,SRV2B,,,WG2,second" }, rows);
        }

        [Fact]
        public void NetApi32FiltersWorkgroupsAndDomainsAndReportsUnknownServers()
        {
            WriteBrowseList(TempFolder());
            NetApi32 api = new NetApi32();
            // Only the two workgroup lines pass the domain-enumeration filter.
            Assert.Equal(new[] { "WG1", "WG2" }, api.GetServerName(NetApi32.ServerType.SV_TYPE_DOMAIN_ENUM));

            NetApi32.ServerInfo[] wg2 = api.GetServerInfo("WG2");
            Assert.Equal(new[] { "SRV2A", "SRV2B" }, wg2.Select(s => s.ServerName));
            Assert.Equal("first", wg2[0].Comment);
            // Type keeps the raw flags from the line, here 00001003.
            Assert.Equal(0x1003u, wg2[0].Type);
            Assert.Equal(NetApi32.PlatformID.PLATFORM_ID_NT, wg2[1].Platform);
            // SV_TYPE_SERVER leaves out SRV2B, a workstation only.
            Assert.Equal(new[] { "SRV2A" }, api.GetServerName("WG2"));

            Assert.Equal("this machine", NetApi32.NetServerGetInfo("localhost").Comment);
            // A name that isn't in the list gives a ServerInfo with no name, and its Comment holds
            // the error code as text.
            NetApi32.ServerInfo unknown = NetApi32.NetServerGetInfo("NOBODY");
            Assert.Null(unknown.ServerName);
            Assert.Equal("2351", unknown.Comment);
        }
    }
}
