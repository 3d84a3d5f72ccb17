// Stand-in for the WMI service of this machine, for hosts that have none (Mono on Linux).
// It answers SELECT * FROM <class> for the classes the inventory reads, from /proc, /sys,
// the network interfaces and CUPS; StdRegProv over Mono's own registry. Win32Shutdown and
// Rename do not act: they print the call on standard output and return 0.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace System.Management
{
    internal static class WmiHost
    {
        internal static bool IsThisMachine(string name)
        {
            if (name == "." || string.Equals(name, "localhost", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(name, Environment.MachineName, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(name, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            try
            {
                IPAddress[] own = NetworkInterface.GetAllNetworkInterfaces()
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses).Select(u => u.Address).ToArray();
                return Dns.GetHostAddresses(name).Any(a => IPAddress.IsLoopback(a) || own.Contains(a));
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal static List<ManagementObject> Instances(string className)
        {
            List<ManagementObject> list = new List<ManagementObject>();
            switch (className.ToLowerInvariant())
            {
                case "win32_operatingsystem":
                    ManagementObject os = New(list);
                    os["Caption"] = OsRelease("PRETTY_NAME");
                    os["Version"] = Read("/proc/sys/kernel/osrelease");
                    os["TotalVisibleMemorySize"] = ulong.Parse(Regex.Match(File.ReadAllText("/proc/meminfo"), @"MemTotal:\s*(\d+)").Groups[1].Value);
                    break;
                case "win32_computersystem":
                    ManagementObject cs = New(list);
                    string fqdn = Dns.GetHostEntry(Dns.GetHostName()).HostName;
                    // With no dot in the host name, Domain stays null, where WMI gives the
                    // workgroup name.
                    cs["Domain"] = fqdn.Contains(".") ? fqdn.Substring(fqdn.IndexOf('.') + 1) : null;
                    cs["UserName"] = Environment.UserName;
                    cs["Model"] = Read("/sys/class/dmi/id/product_name");
                    break;
                case "win32_bios":
                    New(list)["SerialNumber"] = Read("/sys/class/dmi/id/product_serial");
                    break;
                case "win32_processor":
                    string cpuinfo = File.ReadAllText("/proc/cpuinfo");
                    ManagementObject cpu = New(list);
                    cpu["Name"] = Field(cpuinfo, "model name");
                    string khz = Read("/sys/devices/system/cpu/cpu0/cpufreq/cpuinfo_max_freq");
                    string mhz = Field(cpuinfo, "cpu MHz");
                    if (khz != null)
                    {
                        cpu["MaxClockSpeed"] = (uint)(ulong.Parse(khz) / 1000);
                    }
                    else if (mhz != null)
                    {
                        cpu["MaxClockSpeed"] = (uint)double.Parse(mhz, Globalization.CultureInfo.InvariantCulture);
                    }
                    break;
                case "win32_networkadapterconfiguration":
                    foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        string[] ips = ni.GetIPProperties().UnicastAddresses.Select(u => u.Address)
                            .Where(a => a.AddressFamily == Net.Sockets.AddressFamily.InterNetwork).Select(a => a.ToString()).ToArray();
                        if (ni.NetworkInterfaceType == NetworkInterfaceType.Loopback || ips.Length == 0)
                        {
                            continue;
                        }
                        ManagementObject na = New(list);
                        // Only non-loopback interfaces that have an IPv4 address are listed, and
                        // only those addresses, where WMI lists every adapter along with its IPv6
                        // addresses.
                        na["IPAddress"] = ips;
                        // WMI writes the MAC as 00:1A:2B:3C:4D:5E.
                        na["MACAddress"] = string.Join(":", ni.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
                    }
                    break;
                case "win32_diskdrive":
                    foreach (string dev in Directory.GetDirectories("/sys/block"))
                    {
                        ulong sectors = ulong.Parse(Read(dev + "/size") ?? "0");
                        if (sectors == 0)
                        {
                            continue;
                        }
                        ManagementObject dd = New(list);
                        dd["Caption"] = Read(dev + "/device/model") ?? Path.GetFileName(dev);
                        // /sys/block counts 512-byte sectors whatever the disk's own sector size.
                        dd["Size"] = sectors * 512;
                    }
                    break;
                case "win32_printer":
                    string lpstat = Lpstat("-p");
                    string def = Regex.Match(Lpstat("-d"), @":\s*(\S+)\s*$").Groups[1].Value;
                    foreach (Match m in Regex.Matches(lpstat, @"^printer (\S+)", RegexOptions.Multiline))
                    {
                        ManagementObject pr = New(list);
                        pr["Name"] = m.Groups[1].Value;
                        // Only the default-printer bit 4 is ever set here, where WMI's Attributes
                        // carries further flags.
                        pr["Attributes"] = m.Groups[1].Value == def ? 4u : 0u;
                    }
                    break;
                case "win32_process":
                    foreach (string dir in Directory.GetDirectories("/proc").Where(d => Regex.IsMatch(Path.GetFileName(d), @"^\d+$")))
                    {
                        string comm = Read(dir + "/comm");
                        if (comm != null)
                        {
                            // This is the kernel's comm name, which Linux cuts to 15 characters,
                            // where WMI gives the full executable file name.
                            New(list)["Name"] = comm;
                        }
                    }
                    break;
                default:
                    // WMI reports an unknown class as a ManagementException, not an
                    // ArgumentException.
                    throw new ArgumentException("Invalid class " + className);
            }
            return list;
        }

        /// <summary>Win32Shutdown, Rename and StdRegProv's GetStringValue and GetDWORDValue.</summary>
        internal static ManagementBaseObject Invoke(string computer, string className, string method, ManagementBaseObject inParams)
        {
            ManagementBaseObject result = new ManagementBaseObject();
            if (method == "Win32Shutdown" || method == "Rename")
            {
                Console.WriteLine("WMI stand-in: \\\\{0} {1}.{2}({3})", computer, className, method,
                    string.Join(", ", inParams.Properties.Select(p => p.Key + "=" + p.Value)));
                result["ReturnValue"] = 0u;
                return result;
            }
            RegistryKey key = OpenKey(inParams["hDefKey"], (string)inParams["sSubKeyName"]);
            object value = key == null ? null : key.GetValue((string)inParams["sValueName"]);
            RegistryValueKind kind = value == null ? RegistryValueKind.Unknown : key.GetValueKind((string)inParams["sValueName"]);
            if (method == "GetStringValue" && kind == RegistryValueKind.String)
            {
                result["sValue"] = value;
            }
            else if (method == "GetDWORDValue" && kind == RegistryValueKind.DWord)
            {
                result["uValue"] = unchecked((uint)(int)value);
            }
            else
            {
                // 2: the key or value is missing or of another type.
                result["ReturnValue"] = 2u;
                return result;
            }
            result["ReturnValue"] = 0u;
            return result;
        }

        /// <summary>StdRegProv's EnumKey(hDefKey, sSubKeyName, out sNames).</summary>
        internal static object Invoke(string computer, string className, string method, object[] args)
        {
            if (method != "EnumKey")
            {
                // Any method but EnumKey throws here, where the real StdRegProv answers many more.
                throw new ArgumentException("Invalid method " + method);
            }
            RegistryKey key = OpenKey(args[0], (string)args[1]);
            if (key == null)
            {
                return 2u;
            }
            args[2] = key.GetSubKeyNames();
            return 0u;
        }

        private static RegistryKey OpenKey(object hDefKey, string subKey)
        {
            uint hive = Convert.ToUInt32(hDefKey);
            // Only HKEY_LOCAL_MACHINE and HKEY_CURRENT_USER are served, and any other hive gives
            // null and so return code 2, though StdRegProv also reads other hives.
            RegistryKey root = hive == 0x80000002 ? Registry.LocalMachine : hive == 0x80000001 ? Registry.CurrentUser : null;
            return root == null ? null : root.OpenSubKey(subKey);
        }

        private static ManagementObject New(List<ManagementObject> list)
        {
            ManagementObject mo = new ManagementObject();
            list.Add(mo);
            return mo;
        }

        private static string Read(string file)
        {
            try
            {
                string text = File.ReadAllText(file).Trim();
                return text.Length > 0 ? text : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string Field(string text, string name)
        {
            Match m = Regex.Match(text, "^" + name + @"\s*:\s*(.*)$", RegexOptions.Multiline);
            return m.Success ? m.Groups[1].Value.Trim() : null;
        }

        private static string OsRelease(string name)
        {
            string text = Read("/etc/os-release") ?? string.Empty;
            Match m = Regex.Match(text, "^" + name + "=\"?([^\"\\n]*)", RegexOptions.Multiline);
            return m.Success ? m.Groups[1].Value : null;
        }

        /// <summary>CUPS' lpstat; empty where it is not installed.</summary>
        private static string Lpstat(string args)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo("lpstat", args);
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                psi.RedirectStandardError = true;
                using (Process p = Process.Start(psi))
                {
                    string output = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    return output;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
