/*
 * Checks InventoryCollector in four ways: collecting from the local machine, its error for a host
 * it can't reach, the XML round trip of InventoryData, and reading a cached inventory from a web
 * address. The local test plants uninstall and antivirus registry keys, collects, removes the keys
 * in finally, and compares the result with /proc and the ip tool's output. Sample, Fields, Printed
 * and WithCacheFolder are shared with the window tests. Sample builds a fully filled record, and
 * Fields flattens a record to text so that two records can be compared field by field.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Win32;
using Xunit;
using Inv = eInventory.InventoryCollector.InventoryData;

namespace eInventory.Tests
{
    public class InventoryTests
    {
        const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        const string Trend = @"SOFTWARE\TrendMicro\PC-cillinNTCorp\CurrentVersion\Misc.";

        // An address of no host here: the WMI stand-in answers it as a computer it can't reach.
        public const string Unknown = "198.51.100.9";

        /// <summary>
        /// Creates an uninstall entry under HKLM from its arguments. values alternates a value name
        /// and its data, so it must come in pairs.
        /// </summary>
        static void Entry(string name, params object[] values)
        {
            // CreateSubKey opens the key if it already exists, so a rerun overwrites the values
            // instead of failing.
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(Uninstall + @"\" + name))
            {
                for (int i = 0; i < values.Length; i += 2)
                {
                    k.SetValue((string)values[i], values[i + 1]);
                }
            }
        }

        [Fact]
        public void CollectFromNowReadsThisMachineAndItsRegistry()
        {
            // Only EinTool, EinMsi and the antivirus entry are expected in the result. EinHidden
            // is marked as a system component, and EinBare has neither an uninstall string nor the
            // installer flag.
            Entry("EinTool", "DisplayName", "EinTest Tool", "UninstallString", "rm", "Publisher", "Ein Inc",
                "DisplayVersion", "1.2", "InstallDate", "20260101");
            Entry("EinMsi", "DisplayName", "EinTest Msi", "WindowsInstaller", 1);
            Entry("EinHidden", "DisplayName", "EinTest Hidden", "UninstallString", "rm", "SystemComponent", 1);
            Entry("EinBare", "DisplayName", "EinTest Bare");
            Entry("EinAv", "DisplayName", "ウイルスバスター Corp.", "UninstallString", "rm");
            // The antivirus engine and pattern versions come from this key. The pattern is stored
            // as a DWORD but comes back as the string 123456.
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(Trend))
            {
                k.SetValue("EngineZipVer", "9.750");
                k.SetValue("InternalPatternVer", 123456);
            }
            Inv d;
            string err;
            try
            {
                // Empty user and password strings are passed. The error text lands in err, which
                // this test doesn't check.
                d = InventoryCollector.CollectFromNow(Environment.MachineName, "", "", out err);
            }
            finally
            {
                // Cleanup runs even if collection throws, so a failed run leaves no entries behind
                // for the next run to see.
                foreach (string name in new[] { "EinTool", "EinMsi", "EinHidden", "EinBare", "EinAv" })
                {
                    Registry.LocalMachine.DeleteSubKeyTree(Uninstall + @"\" + name);
                }
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\TrendMicro");
            }
            Assert.NotNull(d);
            string cpuinfo = File.ReadAllText("/proc/cpuinfo");
            // Processor is the first model name from /proc/cpuinfo, trimmed, and Memory is
            // MemTotal's kilobyte count as text.
            Assert.Equal(Regex.Match(cpuinfo, @"model name\s*:\s*(.*)").Groups[1].Value.Trim(), d.Processor);
            Assert.Equal(Regex.Match(File.ReadAllText("/proc/meminfo"), @"MemTotal:\s*(\d+)").Groups[1].Value, d.Memory);
            // Each adapter's first IPv4 address and MAC, as ip addr shows them.
            string ipaddr = Run.Cmd("ip", "-o link") + Run.Cmd("ip", "-o -4 addr");
            Assert.NotEmpty(d.NetworkAdapters);
            foreach (Inv.NetworkAdapter na in d.NetworkAdapters)
            {
                // Finds the device that carries the adapter's IPv4 address in the one-line addr
                // output. The device's link line must then show the adapter's MAC in lower case;
                // the optional @ part allows names such as veth peers.
                string dev = Regex.Match(ipaddr, @"\d+: (\S+)\s+inet " + Regex.Escape(na.IPAddress) + "/").Groups[1].Value;
                Assert.Matches(Regex.Escape(dev) + "(@\\S+)?:.*link/ether " + na.MACAddress.ToLowerInvariant(), ipaddr);
            }
            // At least one disk must report a positive size, and Size is parsed as a decimal
            // string.
            Assert.Contains(d.DiskDrives, dk => ulong.Parse(dk.Size) > 0);

            // Filtering to the planted captions keeps other installed software out of the check.
            // Ordinal sorting fixes the order, with the Japanese caption after the Latin ones.
            Assert.Equal(new[] { "EinTest Msi", "EinTest Tool", "ウイルスバスター Corp." },
                d.InstallSoftwares.Select(s => s.Caption).Where(c => c.StartsWith("EinTest") || c.StartsWith("ウイルスバスター"))
                    .OrderBy(s => s, StringComparer.Ordinal));
            Inv.InstallSoftware tool = d.InstallSoftwares.Single(s => s.Caption == "EinTest Tool");
            // Vender, Version and InstallDate are taken from Publisher, DisplayVersion and
            // InstallDate.
            Assert.Equal("Ein Inc/1.2/20260101", tool.Vender + "/" + tool.Version + "/" + tool.InstallDate);
            Assert.Equal("ウイルスバスター Corp.", d.AntiVirusSoftware);
            Assert.Equal("9.750", d.AntiVirusEng);
            Assert.Equal("123456", d.AntiVirusPattern);
        }

        [Fact]
        public void AnUnreachableComputerGivesTheRpcError()
        {
            string err;
            // An unreachable host gives an empty process list and the RPC message in err, not an
            // exception.
            Assert.Empty(InventoryCollector.ProcessList(Unknown, "", "", out err));
            Assert.Equal("The RPC server is unavailable.", err);
        }

        /// <summary>
        /// Captures what a writes to the console. The old writer is restored in finally, so an
        /// action that throws doesn't leave the output redirected.
        /// </summary>
        public static string Printed(Action a)
        {
            TextWriter old = Console.Out;
            StringWriter sw = new StringWriter();
            Console.SetOut(sw);
            try
            {
                a();
            }
            finally
            {
                Console.SetOut(old);
            }
            return sw.ToString();
        }

        /// <summary>
        /// Every field gets a distinct non-empty value and each list gets one element, so a field
        /// lost in a round trip shows up as a difference in Fields.
        /// </summary>
        public static Inv Sample()
        {
            Inv d = new Inv();
            d.ComputerName = "PC1";
            d.Processor = "CPU X"; d.Frequency = "2700"; d.Memory = "1024"; d.Platform = "OS";
            d.PlatformExtra = "SP1"; d.PlatformVersion = "6.1"; d.PlatformSerial = "PS"; d.ComputerExp = "desk";
            d.Domain = "WG1"; d.DefaultPrinter = "lp0"; d.SerialNumber = "SN"; d.ModelNumber = "M1"; d.LogonUser = "u";
            d.NetworkAdapters.Add(new Inv.NetworkAdapter { IPAddress = "10.0.0.1", MACAddress = "02:00:00:00:00:01" });
            d.DiskDrives.Add(new Inv.DiskDrive { Name = "vda", Size = "1000" });
            d.InstallSoftwares.Add(new Inv.InstallSoftware { Caption = "App", Version = "1", InstallDate = "20260101", Vender = "V" });
            d.AntiVirusSoftware = "AV"; d.AntiVirusEng = "9"; d.AntiVirusPattern = "42";
            d.LastUpdate = new DateTime(2026, 3, 14, 9, 30, 5);
            return d;
        }

        /// <summary>
        /// Joins every public field except ComputerName with |. A list field becomes its elements
        /// joined by semicolons, each element being its own fields joined by commas. Strings are
        /// kept out of the list branch because string is itself IEnumerable.
        /// </summary>
        public static string Fields(Inv d)
        {
            return string.Join("|", typeof(Inv).GetFields().Where(f => f.Name != "ComputerName").Select(f =>
                f.GetValue(d) is System.Collections.IEnumerable && !(f.GetValue(d) is string)
                    ? string.Join(";", ((System.Collections.IEnumerable)f.GetValue(d)).Cast<object>().Select(o =>
                        string.Join(",", o.GetType().GetFields().Select(g => g.GetValue(o)))))
                    : Convert.ToString(f.GetValue(d))));
        }

        [Fact]
        public void XmlRoundTripKeepsEveryField()
        {
            Inv d = Sample();
            // Serialising and parsing back must keep every field. Text that isn't a complete XML
            // document parses to null instead of throwing.
            Assert.Equal(Fields(d), Fields(InventoryCollector.Xml2InventoryData(InventoryCollector.InventoryData2XmlString(d), false)));
            Assert.Null(InventoryCollector.Xml2InventoryData("<InventoryInformation>", false));
        }

        /// <summary>Points the cache value at a folder or web address while body runs.</summary>
        internal static void WithCacheFolder(string folder, Action body)
        {
            // The path gets a trailing slash so that a file name can be appended. The whole key
            // created under SOFTWARE is deleted in finally, even if body throws.
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\TELDAREL\e-Survey+"))
            {
                k.SetValue("InvFilePath", folder + "/");
            }
            try
            {
                body();
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\TELDAREL");
            }
        }

        [Fact]
        public void CollectFromCacheDownloadsFromAWebAddress()
        {
            // Binding to port 0 lets the system choose a free port. The listener is stopped at
            // once so that HttpListener can take that port number.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            using (HttpListener http = new HttpListener())
            {
                http.Prefixes.Add(url);
                http.Start();
                byte[] body = Encoding.UTF8.GetBytes(InventoryCollector.InventoryData2XmlString(Sample()));
                // A background thread answers every request: /PC1.xml gets the sample's XML and
                // any other path gets a 404 with an empty body. Once the listener is disposed,
                // GetContext throws and the empty catch ends the thread.
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            HttpListenerContext c = http.GetContext();
                            bool found = c.Request.RawUrl == "/PC1.xml";
                            c.Response.StatusCode = found ? 200 : 404;
                            c.Response.Close(found ? body : new byte[0], true);
                        }
                    }
                    catch { }
                }) { IsBackground = true }.Start();
                WithCacheFolder(url, () =>
                {
                    Inv d = InventoryCollector.CollectFromCache("PC1");
                    Assert.NotNull(d);
                    Assert.Equal(Fields(Sample()), Fields(d));
                    // The download leaves no copy in %TEMP%.
                    Assert.False(File.Exists(Environment.ExpandEnvironmentVariables("%TEMP%/PC1.xml")));
                    // A 404 for PC2 gives null, not an exception.
                    Assert.Null(InventoryCollector.CollectFromCache("PC2"));
                });
            }
        }
    }
}
