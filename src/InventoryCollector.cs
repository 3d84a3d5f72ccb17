/*
 * Gathers a hardware, installed-software and antivirus inventory of a Windows computer over WMI,
 * converts it to and from XML, and sends remote shutdown and rename commands. CollectFromNow
 * builds a private collector whose constructor prepares two WMI scopes for the target. It then
 * runs the hardware, software and antivirus steps in that order, and all three write into one
 * shared InventoryData; the antivirus step only searches the software list the step before it
 * filled. InventoryData2XmlString and Xml2InventoryData use the same element names, so a record
 * written by one can be read by the other. CollectFromCache reads such a file from a local folder
 * or web location set in the registry. ProcessList, Shutdown and RenameComputer each open their
 * own WMI connection, and the last two run on a worker thread that is awaited for at most thirty
 * seconds.
 */
using System;
using System.Windows.Forms;
using System.Management;
using System.Collections.Generic;
using System.Xml;
using System.Net;
using System.IO;
using Microsoft.Win32;
using System.Threading;

namespace eInventory
{
    public class InventoryCollector
    {
        // HKEY
        private const UInt32 HKLM = 0x80000002;
        /// <summary>
        /// HKCU root handle. Together with HKLM above, it is passed as hDefKey to the StdRegProv
        /// calls made through EnumKey, GetStringValue and GetDWORDValue.
        /// </summary>
        private const UInt32 HKCU = 0x80000001;

        #region 程序資料

        /// <summary>
        /// Plain container for one computer's inventory. It is filled either by the WMI collection
        /// steps or by Xml2InventoryData, and written out by InventoryData2XmlString. Scalar fields
        /// start as empty strings and lists start empty, so a value that is never found serializes
        /// as an empty element.
        /// </summary>
        public class InventoryData
        {
            // 硬體資料
            public string Processor = string.Empty;
            /// <summary>
            /// Holds the processor's MaxClockSpeed as raw text.
            /// </summary>
            public string Frequency = string.Empty;
            /// <summary>
            /// Holds TotalVisibleMemorySize exactly as WMI reports it, with no unit conversion.
            /// </summary>
            public string Memory = string.Empty;
            public string Platform = string.Empty;
            /// <summary>
            /// Holds the operating system's CSDVersion property.
            /// </summary>
            public string PlatformExtra = string.Empty;
            public string PlatformVersion = string.Empty;
            public string PlatformSerial = string.Empty;
            /// <summary>
            /// Holds the operating system's Description property.
            /// </summary>
            public string ComputerExp = string.Empty;
            public string Domain = string.Empty;
            public string DefaultPrinter = string.Empty;
            /// <summary>
            /// Not written to XML. It comes from the target name given to the constructor or, when
            /// parsing, from the file name.
            /// </summary>
            public string ComputerName = string.Empty;
            public string SerialNumber = string.Empty;
            /// <summary>
            /// Serialized under the element name Model.
            /// </summary>
            public string ModelNumber = string.Empty;
            /// <summary>
            /// Serialized under the element name UserName.
            /// </summary>
            public string LogonUser = string.Empty;
            public List<NetworkAdapter> NetworkAdapters = new List<NetworkAdapter>();
            public List<DiskDrive> DiskDrives = new List<DiskDrive>();
            
            // 軟體資料
            public List<InstallSoftware> InstallSoftwares = new List<InstallSoftware>();

            // 病毒碼
            public string AntiVirusSoftware = string.Empty;
            /// <summary>
            /// Serialized under the element name AntiVirusEngine.
            /// </summary>
            public string AntiVirusEng = string.Empty;
            public string AntiVirusPattern = string.Empty;

            // 更新時間
            public DateTime LastUpdate = DateTime.Now;

            /// <summary>
            /// 磁碟資料
            /// </summary>
            public struct DiskDrive
            {
                public string Name;
                /// <summary>
                /// Kept as text exactly as collected, with no unit conversion.
                /// </summary>
                public string Size;
            }

            /// <summary>
            /// 軟體清單
            /// </summary>
            public struct InstallSoftware
            {
                public string Caption;
                public string Version;
                /// <summary>
                /// Keeps whatever text the registry holds, so its format depends on the installer.
                /// The fixed database entries leave it null.
                /// </summary>
                public string InstallDate;
                /// <summary>
                /// Filled from the Publisher registry value and serialized under the element name
                /// Vender.
                /// </summary>
                public string Vender;
            }

            /// <summary>
            /// 網卡資料
            /// </summary>
            public struct NetworkAdapter
            {
                public string MACAddress;
                /// <summary>
                /// Holds only the first address the adapter reported.
                /// </summary>
                public string IPAddress;
            }
        }
        #endregion

        /// <summary>
        /// Decode XML String or XML File to Inventory data
        /// </summary>
        /// <param name="file">xml file fullname or xml data</param>
        /// <param name="isfile">true to file , false to data.</param>
        /// <returns>null or data</returns>
        /// 
        public static InventoryData Xml2InventoryData(string file, bool isfile)
        {
            // Parses with a forward-only XmlTextReader and dispatches on each element's name,
            // whatever its nesting depth. A Software, DiskDrive or NetworkAdapter start tag resets
            // a scratch struct, each leaf element fills either that struct or a top-level field,
            // and the matching end tag appends the struct to its list. ComputerName comes only
            // from the file name, so for string input it stays empty. Any exception thrown while
            // reading or while parsing the date closes the reader and returns null, never partial
            // data.
            InventoryData data = new InventoryData();
            if (isfile && File.Exists(file))
            {
                FileInfo fi = new FileInfo(file);
                // Takes the file name without its extension: for C:\data\PC01.xml the text ".xml"
                // is replaced with nothing, giving PC01.
                data.ComputerName = fi.Name.Replace(fi.Extension, string.Empty);
            }


            // Starts as DateTime.MinValue in text form, so a document without a LastUpdate element
            // parses back to MinValue instead of failing. The text is only parsed after the whole
            // document has been read.
            string lastupdate = DateTime.MinValue.ToString();
            // Scratch structs for the record currently open. Because they are value types, each
            // Add stores a copy, so resetting a struct at the next start tag does not change
            // entries already in a list.
            InventoryData.InstallSoftware istmp = new InventoryData.InstallSoftware();
            InventoryData.DiskDrive dktmp = new InventoryData.DiskDrive();
            InventoryData.NetworkAdapter natmp = new InventoryData.NetworkAdapter();
            //把要解析的XML讀進來
            XmlTextReader xr = null;
            if (isfile)
            {
                xr = new XmlTextReader(file);
            }
            else
            {
                xr = new XmlTextReader(new StringReader(file));
            }
            // Clearing the resolver stops the reader from fetching any external resource, such as
            // a DTD, that the document refers to.
            xr.XmlResolver = null;
            try
            {
                while (xr.Read())
                {
                    if (xr.NodeType == XmlNodeType.Element)
                    {
                        // Container elements are matched by Name and leaf elements by LocalName.
                        // In unprefixed XML, which is what InventoryData2XmlString writes, the two
                        // are the same.
                        if (xr.Name.Equals("Software"))
                        {
                            istmp = new InventoryData.InstallSoftware();
                        }
                        else if (xr.Name.Equals("DiskDrive"))
                        {
                            dktmp = new InventoryData.DiskDrive();
                        }
                        else if (xr.Name.Equals("NetworkAdapter"))
                        {
                            natmp = new InventoryData.NetworkAdapter();
                        }
                        else if (xr.LocalName.Equals("LastUpdate"))
                        {
                            // ReadString returns the element's text content. If a top-level
                            // element appears twice, the later value overwrites the earlier one.
                            lastupdate = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("SerialNumber"))
                        {
                            data.SerialNumber = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("Model"))
                        {
                            data.ModelNumber = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("UserName"))
                        {
                            data.LogonUser = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("Platform"))
                        {
                            data.Platform = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("PlatformSerial"))
                        {
                            data.PlatformSerial = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("PlatformVersion"))
                        {
                            data.PlatformVersion = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("PlatformExtra"))
                        {
                            data.PlatformExtra = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("ComputerExp"))
                        {
                            data.ComputerExp = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("Memory"))
                        {
                            data.Memory = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("Domain"))
                        {
                            data.Domain = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("DefaultPrinter"))
                        {
                            data.DefaultPrinter = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("Processor"))
                        {
                            data.Processor = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("Frequency"))
                        {
                            data.Frequency = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("DiskName"))
                        {
                            // Disk and adapter leaf values go into whichever scratch struct was
                            // last reset, so they belong to a record only when they appear inside
                            // its container element.
                            dktmp.Name = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("DiskSize"))
                        {
                            dktmp.Size = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("IPAddress"))
                        {
                            natmp.IPAddress = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("MACAddress"))
                        {
                            natmp.MACAddress = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("AntiVirusSoftware"))
                        {
                            data.AntiVirusSoftware = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("AntiVirusEngine"))
                        {
                            data.AntiVirusEng = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("AntiVirusPattern"))
                        {
                            data.AntiVirusPattern = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("Caption"))
                        {
                            istmp.Caption = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("Version"))
                        {
                            istmp.Version = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("InstallDate"))
                        {
                            istmp.InstallDate = xr.ReadString();
                        }
                        else if (xr.LocalName.Equals("Vender"))
                        {
                            istmp.Vender = xr.ReadString();
                        }
                    }
                    else if (xr.NodeType == XmlNodeType.EndElement)
                    {
                        if (xr.Name.Equals("Software"))
                        {
                            // Software entries are added even when child fields are missing,
                            // unlike disks and adapters below.
                            data.InstallSoftwares.Add(istmp);
                        }
                        else if (xr.Name.Equals("DiskDrive"))
                        {
                            // A disk is kept only when both DiskName and DiskSize were read; a
                            // DiskDrive element missing either one is dropped without error.
                            if (dktmp.Name != null && dktmp.Size != null)
                            {
                                data.DiskDrives.Add(dktmp);
                            }
                        }
                        else if (xr.Name.Equals("NetworkAdapter"))
                        {
                            // An adapter is kept only when both IPAddress and MACAddress were
                            // read.
                            if (natmp.IPAddress != null && natmp.MACAddress != null)
                            {
                                data.NetworkAdapters.Add(natmp);
                            }
                        }
                    }
                }
                // The text must be in a form that DateTime.Parse accepts under the current
                // culture. A parse failure is caught below and makes the method return null.
                data.LastUpdate = DateTime.Parse(lastupdate);

                xr.Close();
            }
            catch
            {
                // Closing here as well as at the end of the try releases the reader on both the
                // success and the failure path.
                xr.Close();
                return null;
            }
            return data;
        }

        /// <summary>
        /// Encode Inventory helper to Xml string data.
        /// </summary>
        /// <param name="inv">data</param>
        /// <returns>xml string data</returns>
        /// 
        public static string InventoryData2XmlString(InventoryData inv)
        {
            // Builds the document in memory. Each scalar field becomes a child element holding a
            // text node, each list entry becomes a DiskDrive, NetworkAdapter or Software element,
            // and the sections are attached to the InventoryInformation root at the end. Element
            // names match exactly the ones Xml2InventoryData looks for. ComputerName is not
            // written because the reader takes it from the file name.
            XmlDocument doc = new XmlDocument();

            // The declaration is appended first and the root last, because the document keeps its
            // children in the order they are appended.
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", null, null));

            //一定要有一個基底XmlElement來掛節點，在此為"InventoryInformation"這一個基底節點。
            XmlElement XmlEle;
            XmlElement XmlSubEle;

            // last update
            XmlElement lu = doc.CreateElement("LastUpdate");
            // Written with the current culture's default DateTime format; Xml2InventoryData reads
            // it back with DateTime.Parse.
            lu.AppendChild(doc.CreateTextNode(inv.LastUpdate.ToString()));

            // HardwareInformations
            XmlElement hi = doc.CreateElement("HardwareInformation");

            XmlSubEle = doc.CreateElement("Platform");
            XmlSubEle.AppendChild(doc.CreateTextNode(inv.Platform));
            hi.AppendChild(XmlSubEle);

            XmlSubEle = doc.CreateElement("PlatformSerial");
            XmlSubEle.AppendChild(doc.CreateTextNode(inv.PlatformSerial));
            hi.AppendChild(XmlSubEle);

            XmlSubEle = doc.CreateElement("PlatformVersion");
            XmlSubEle.AppendChild(doc.CreateTextNode(inv.PlatformVersion));
            hi.AppendChild(XmlSubEle);

            XmlSubEle = doc.CreateElement("PlatformExtra");
            XmlSubEle.AppendChild(doc.CreateTextNode(inv.PlatformExtra));
            hi.AppendChild(XmlSubEle);

            XmlSubEle = doc.CreateElement("ComputerExp");
            XmlSubEle.AppendChild(doc.CreateTextNode(inv.ComputerExp));
            hi.AppendChild(XmlSubEle);

            XmlSubEle = doc.CreateElement("Memory");
            XmlSubEle.AppendChild(doc.CreateTextNode(inv.Memory));
            hi.AppendChild(XmlSubEle);

            XmlSubEle = doc.CreateElement("DefaultPrinter");
            XmlSubEle.AppendChild(doc.CreateTextNode(inv.DefaultPrinter));
            hi.AppendChild(XmlSubEle);

            XmlSubEle = doc.CreateElement("Domain");
            XmlSubEle.AppendChild(doc.CreateTextNode(inv.Domain));
            hi.AppendChild(XmlSubEle);

            XmlSubEle = doc.CreateElement("Processor");
            XmlSubEle.AppendChild(doc.CreateTextNode(inv.Processor));
            hi.AppendChild(XmlSubEle);

            XmlSubEle = doc.CreateElement("Frequency");
            XmlSubEle.AppendChild(doc.CreateTextNode(inv.Frequency));
            hi.AppendChild(XmlSubEle);

            XmlSubEle = doc.CreateElement("UserName");
            XmlSubEle.AppendChild(doc.CreateTextNode(inv.LogonUser));
            hi.AppendChild(XmlSubEle);

            XmlSubEle = doc.CreateElement("Model");
            XmlSubEle.AppendChild(doc.CreateTextNode(inv.ModelNumber));
            hi.AppendChild(XmlSubEle);

            XmlSubEle = doc.CreateElement("SerialNumber");
            XmlSubEle.AppendChild(doc.CreateTextNode(inv.SerialNumber));
            hi.AppendChild(XmlSubEle);

            // Adapters and disks are written directly under HardwareInformation, after the scalar
            // fields. The reader ignores position and matches only element names.
            foreach (InventoryData.NetworkAdapter na in inv.NetworkAdapters)
            {
                XmlElement na_node = doc.CreateElement("NetworkAdapter");
                XmlElement na_subnode;
                na_subnode = doc.CreateElement("IPAddress");
                na_subnode.AppendChild(doc.CreateTextNode(na.IPAddress));
                na_node.AppendChild(na_subnode);
                na_subnode = doc.CreateElement("MACAddress");
                na_subnode.AppendChild(doc.CreateTextNode(na.MACAddress));
                na_node.AppendChild(na_subnode);
                hi.AppendChild(na_node);
            }

            foreach (InventoryData.DiskDrive dk in inv.DiskDrives)
            {
                XmlElement dk_node = doc.CreateElement("DiskDrive");
                XmlElement dk_subnode;
                dk_subnode = doc.CreateElement("DiskName");
                dk_subnode.AppendChild(doc.CreateTextNode(dk.Name));
                dk_node.AppendChild(dk_subnode);
                dk_subnode = doc.CreateElement("DiskSize");
                dk_subnode.AppendChild(doc.CreateTextNode(dk.Size));
                dk_node.AppendChild(dk_subnode);
                hi.AppendChild(dk_node);
            }

            // SoftwareInformations
            XmlElement si = doc.CreateElement("SoftwareInformations");
            // An empty software list still produces an empty SoftwareInformations element.
            foreach (InventoryData.InstallSoftware iso in inv.InstallSoftwares)
            {
                XmlEle = doc.CreateElement("Software");

                XmlSubEle = doc.CreateElement("Caption");
                XmlSubEle.AppendChild(doc.CreateTextNode(iso.Caption));
                XmlEle.AppendChild(XmlSubEle);

                XmlSubEle = doc.CreateElement("Version");
                XmlSubEle.AppendChild(doc.CreateTextNode(iso.Version));
                XmlEle.AppendChild(XmlSubEle);

                XmlSubEle = doc.CreateElement("InstallDate");
                XmlSubEle.AppendChild(doc.CreateTextNode(iso.InstallDate));
                XmlEle.AppendChild(XmlSubEle);

                XmlSubEle = doc.CreateElement("Vender");
                XmlSubEle.AppendChild(doc.CreateTextNode(iso.Vender));
                XmlEle.AppendChild(XmlSubEle);

                si.AppendChild(XmlEle);
            }

            // AntiVirusInformation
            XmlElement av = doc.CreateElement("AntiVirusInformation");
            XmlSubEle = doc.CreateElement("AntiVirusSoftware");
            XmlSubEle.AppendChild(doc.CreateTextNode(inv.AntiVirusSoftware));
            av.AppendChild(XmlSubEle);

            XmlSubEle = doc.CreateElement("AntiVirusEngine");
            XmlSubEle.AppendChild(doc.CreateTextNode(inv.AntiVirusEng));
            av.AppendChild(XmlSubEle);

            XmlSubEle = doc.CreateElement("AntiVirusPattern");
            XmlSubEle.AppendChild(doc.CreateTextNode(inv.AntiVirusPattern));
            av.AppendChild(XmlSubEle);

            // Sections are attached in the order hardware, software, antivirus, last update. The
            // order does not affect parsing, because Xml2InventoryData dispatches on element names
            // alone.
            XmlEle = doc.CreateElement("InventoryInformation");
            XmlEle.AppendChild(hi);
            XmlEle.AppendChild(si);
            XmlEle.AppendChild(av);
            XmlEle.AppendChild(lu);
            doc.AppendChild(XmlEle);
            return doc.OuterXml;
        }

        /// <summary>
        /// 從Web快取檔案中讀取盤點資料
        /// </summary>
        /// <param name="computer">電腦名稱</param>
        /// <returns>盤點資料</returns>
        /// 
        public static InventoryData CollectFromCache(string computer)
        {
            // Looks for a cached inventory file named after the computer. The folder comes from a
            // registry value under HKLM, falling back to a fixed install path, and may be a local
            // path or a web location. A web file is downloaded to the temp folder, parsed, and the
            // temp copy deleted. Returns null when no file is found or when parsing fails.
            InventoryData invdata = null;
            string path = string.Empty;
            string filename = string.Empty;
            
            // 讀取目錄位置
            try
            {
                // Any failure opening or reading the key falls through to the default path below.
                RegistryKey rkroot = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\TELDAREL\e-Survey+");
                if (rkroot != null)
                {
                    object o = rkroot.GetValue("InvFilePath");
                    if (o != null)
                    {
                        path = o.ToString();
                        // Trailing separators are removed so the formats below add exactly one:
                        // C:\inv\ becomes C:\inv, which then yields C:\inv\PC01.xml.
                        path = path.TrimEnd('\\');
                        path = path.TrimEnd('/');
                    }
                    rkroot.Close();
                }
            }
            catch { }
            
            if (path == null || path.Length == 0)
            {
                path = @"C:\Program Files\TELDAREL\e-Survey+Web\Web\data";
            }
            
            // 下載XML至待命
            bool isremotefile = false;
            // A drive path such as C:\inv gives a Uri with the file scheme and is read in place.
            // Any other scheme, such as http, takes the download branch.
            Uri su = new Uri(path);
            if (su.Scheme != Uri.UriSchemeFile)
            {
                try
                {
                    // The download address always puts a forward slash before the computer name
                    // and appends .xml.
                    su = new Uri(string.Format("{0}/{1}{2}", path, computer, ".xml"));

                    // The downloaded text goes to %TEMP%\<computer>.xml, replacing any earlier
                    // copy because the writer is opened with append set to false.
                    string stemppath = Environment.ExpandEnvironmentVariables(@"%TEMP%");
                    string stempfile = String.Format(@"{0}\{1}{2}", stemppath, computer, ".xml");

                    WebRequest req = WebRequest.Create(su);
                    WebResponse resp = req.GetResponse();
                    using (Stream stm = resp.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stm))
                        {
                            using (StreamWriter sw = new StreamWriter(stempfile, false))
                            {
                                // The whole response body is read as text and written in one call,
                                // so the file is complete before parsing starts.
                                sw.Write(reader.ReadToEnd());
                            }
                        }
                    }
                    resp.Close();
                    // filename is set only once the download has succeeded, so a failed download
                    // never reads an older file left at that temporary path.
                    filename = stempfile;
                    isremotefile = true;
                }
                catch { }
            }
            else
            {
                // Local folder: the file is read where it lies and is never deleted.
                filename = String.Format(@"{0}\{1}{2}", path, computer, ".xml");
            }

            // 有檔時將檔案讀入 Data
            if (File.Exists(filename))
            {
                // Parsing happens before deletion so the temporary copy is still on disk while
                // Xml2InventoryData reads it. A failed delete is ignored, and the next download
                // overwrites the leftover file.
                invdata = Xml2InventoryData(filename, true);
                if (isremotefile)
                {
                    try { File.Delete(filename); }
                    catch { }
                }
            }

            return invdata;
        }

        /// <summary>
        /// Collect data from Computer
        /// </summary>
        /// <param name="user">Administrator User</param>
        /// <param name="pass">Admin User Password</param>
        /// <param name="errmes">fail error message</param>
        /// <returns>Return null or the accessed data.</returns>
        /// 
        public static InventoryData CollectFromNow(string computer, string user, string pass, out string errmes)
        {
            // Collects live data by running the three collection steps in order on one collector.
            // invdata is assigned only after all three finish, so any exception leaves the result
            // null instead of partly filled. On failure it retries once with the user name
            // qualified by the computer name, for accounts local to the target: computer PC01 and
            // user admin become PC01\admin. errmes keeps the latest exception message, so after a
            // failed first try and a successful retry it still holds the first message while data
            // is returned.
            InventoryData invdata = null;
            errmes = string.Empty;
            try
            {
                InventoryCollector ics = new InventoryCollector(computer, user, pass);
                ics.HardwareInfo();
                ics.SoftwareInfo();
                ics.AntiVirusInfo();
                invdata = ics._data;
            }
            catch (Exception e)
            {
                errmes = e.Message;

                // for local computer
                try
                {
                    InventoryCollector ics = new InventoryCollector(computer, computer + @"\" + user, pass);
                    ics.HardwareInfo();
                    ics.SoftwareInfo();
                    ics.AntiVirusInfo();
                    invdata = ics._data;
                }
                catch (Exception e2)
                {
                    errmes = e2.Message;
                }
            }
            return invdata;
        }

        // 實際程序資料
        InventoryData _data = new InventoryData();

        /// <summary>
        /// 盤點程式
        /// </summary>
        /// <param name="computer"></param>
        /// <param name="user"></param>
        /// <param name="pass"></param>
        private InventoryCollector(string computer, string user, string pass)
        {
            // Records the target name and prepares the WMI scopes without connecting. Connection
            // and authentication errors therefore surface from the first query in HardwareInfo and
            // propagate to CollectFromNow.
            _data.ComputerName = computer;
            // When the target is this machine, comparing names without regard to case, the
            // credentials are dropped, because WMI refuses explicit user credentials on local
            // connections.
            if (Environment.MachineName.ToUpper() == computer.ToUpper())
            {
                user = null;
            }
            // One ConnectionOptions instance serves both scopes, so they share the same
            // credentials and impersonation settings.
            ConnectionOptions connOptions = new ConnectionOptions();
            connOptions.Timeout = new TimeSpan(1000U);

            if (user != null )
            {
                connOptions.Username = user;
                connOptions.Password = pass;
                connOptions.Authentication = AuthenticationLevel.Default;
                connOptions.Impersonation = ImpersonationLevel.Impersonate;
            }
            else
            {
                connOptions.Username = null;
                connOptions.Password = null;
            }
            // root\cimv2 holds the hardware and operating-system classes queried in HardwareInfo.
            // root\default hosts the StdRegProv registry class used by SoftwareInfo and the
            // antivirus readers.
            string path = string.Format(@"\\{0}\root\cimv2", computer);
            _hscope = new ManagementScope(path, connOptions);

            path = string.Format(@"\\{0}\root\default", computer);
            _sscope = new ManagementScope(path, connOptions);
        }

        /// <summary>
        /// Scope for the Win32_* queries in HardwareInfo.
        /// </summary>
        private ManagementScope _hscope;
        /// <summary>
        /// Scope for the StdRegProv registry calls.
        /// </summary>
        private ManagementScope _sscope;

        #region 得到硬體資訊

        /// <summary>
        /// Fills the hardware fields of _data through a series of WQL queries on _hscope. For the
        /// operating system, computer system, BIOS and processor, only the first returned object is
        /// used, so with several processors only the first one's name and speed are kept. Adapters
        /// and disks take every qualifying object. Only the printer query is wrapped in try, so a
        /// failure in any other query leaves the method with an exception and _data partly filled.
        /// </summary>
        private void HardwareInfo()
        {
            ObjectQuery oq;
            ManagementObjectSearcher moser;
            ManagementObjectCollection moreturn;
            
            // 撈取OS資訊
            oq = new ObjectQuery("SELECT * FROM Win32_OperatingSystem");
            moser = new ManagementObjectSearcher(_hscope,oq);
            moreturn = moser.Get();
            foreach (ManagementObject mo in moreturn)
            {
                // Each property is copied only when WMI returns a value, so an absent property
                // leaves its field at the empty-string default.
                if (mo["Caption"] != null)
                {
                    _data.Platform = mo["Caption"].ToString().Trim();
                }
                if (mo["SerialNumber"] != null)
                {
                    _data.PlatformSerial = mo["SerialNumber"].ToString().Trim();
                }
                if (mo["Version"] != null)
                {
                    _data.PlatformVersion = mo["Version"].ToString().Trim();
                }
                if (mo["CSDVersion"] != null)
                {
                    _data.PlatformExtra = mo["CSDVersion"].ToString().Trim();
                }
                if (mo["Description"] != null)
                {
                    _data.ComputerExp = mo["Description"].ToString().Trim();
                }
                if (mo["TotalVisibleMemorySize"] != null)
                {
                    _data.Memory = mo["TotalVisibleMemorySize"].ToString().Trim();
                }

                break;
            }


            // 撈取印表機資訊
            try
            {
                oq = new ObjectQuery("SELECT * FROM Win32_Printer");
                moser = new ManagementObjectSearcher(_hscope, oq);
                moreturn = moser.Get();
                foreach (ManagementObject mo in moreturn)
                {

                    // Each printer's name overwrites DefaultPrinter until one with bit 0x4 set in
                    // Attributes is reached, which stops the loop. If no printer has that bit, the
                    // last one listed remains. A printer without Name or Attributes throws, and
                    // the catch keeps whatever name had been set by then.
                    _data.DefaultPrinter = mo["Name"].ToString().Trim();
                    if ((((uint)mo["Attributes"] & 0x4)) > 0)
                    {
                        break;
                    }
                }
            }
            catch { }


            //撈取電腦系統資訊
            oq = new ObjectQuery("SELECT * FROM Win32_ComputerSystem");
            moser = new ManagementObjectSearcher(_hscope,oq);
            moreturn = moser.Get();
            foreach (ManagementObject mo in moreturn)
            {
                if (mo["Domain"] != null)
                {
                    _data.Domain = mo["Domain"].ToString().Trim();
                }
                if (mo["UserName"] != null)
                {
                    _data.LogonUser = mo["UserName"].ToString().Trim();
                }
                if (mo["Model"] != null)
                {
                    _data.ModelNumber = mo["Model"].ToString().Trim();
                }
                break;
            }

            // 撈取BIOS資訊
            oq = new ObjectQuery("SELECT * FROM Win32_BIOS");
            moser = new ManagementObjectSearcher(_hscope,oq);
            moreturn = moser.Get();
            foreach (ManagementObject mo in moreturn)
            {
                if (mo["SerialNumber"] != null)
                {
                    _data.SerialNumber = mo["SerialNumber"].ToString().Trim();
                }
                break;
            }

            // 撈取CPU資訊
            oq = new ObjectQuery("SELECT * FROM Win32_Processor");
            moser = new ManagementObjectSearcher(_hscope,oq);
            moreturn = moser.Get();
            foreach (ManagementObject mo in moreturn)
            {
                if (mo["Name"] != null)
                {
                    _data.Processor = mo["Name"].ToString().Trim();
                }
                if (mo["MaxClockSpeed"] != null)
                {
                    // MaxClockSpeed is stored as the raw number text WMI returns.
                    _data.Frequency = mo["MaxClockSpeed"].ToString().Trim();
                }
                break;
            }

            // 撈取網路卡資訊
            oq = new ObjectQuery("SELECT * FROM Win32_NetworkAdapterConfiguration");
            moser = new ManagementObjectSearcher(_hscope,oq);
            moreturn = moser.Get();
            foreach (ManagementObject mo in moreturn)
            {
                // Only configurations that report both an IP address list and a MAC address are
                // recorded.
                if (mo["IPAddress"] != null && mo["MACAddress"] != null)
                {
                    InventoryData.NetworkAdapter na = new InventoryData.NetworkAdapter();
                    // IPAddress is an array, and only its first element is kept, so an adapter
                    // with several addresses is recorded under the first one reported.
                    string[] ips = (string[])mo["IPAddress"];
                    na.IPAddress = ips[0].Trim();
                    na.MACAddress = mo["MACAddress"].ToString().Trim();

                    // listed becomes true when an adapter with the same first IP is already listed,
                    // and in that case the new one is skipped.
                    bool listed = false;
                    foreach (InventoryData.NetworkAdapter item in _data.NetworkAdapters)
                    {
                        if (item.IPAddress == na.IPAddress)
                        {
                            listed = true;
                            break;
                        }
                    }
                    if (listed == false)
                    {
                        _data.NetworkAdapters.Add(na);
                    }
                }
            }
            // 撈取硬碟資訊
            oq = new ObjectQuery("SELECT * FROM Win32_DiskDrive");
            moser = new ManagementObjectSearcher(_hscope,oq);
            moreturn = moser.Get();
            foreach (ManagementObject mo in moreturn)
            {
                // Drives lacking Caption or Size are skipped, and Size stays the raw text WMI
                // gives.
                if (mo["Caption"] != null && mo["Size"] != null)
                {
                    InventoryData.DiskDrive dd = new InventoryData.DiskDrive();
                    dd.Name = mo["Caption"].ToString().Trim();
                    dd.Size = mo["Size"].ToString().Trim();

                    _data.DiskDrives.Add(dd);
                }
            }
        }

        #endregion

        #region 撈取系統登錄檔用的函式

        /// <summary>
        /// Lists the subkey names of key under root mkey through StdRegProv.EnumKey. The argument
        /// array follows the method's parameter order: root, subkey, names. InvokeMethod writes
        /// out-parameters back into the array, so parms[2] holds the names after the call. When the
        /// key is missing, parms[2] stays null and an empty array is returned, which callers treat
        /// as no entries.
        /// </summary>
        private string[] EnumKey(ref ManagementClass mng, uint mkey, string key)
        {
            string[] results = new string[0];
            object[] parms = new object[3];
            parms[0] = mkey;
            parms[1] = key;
            UInt32 ret = (UInt32)mng.InvokeMethod("EnumKey", parms);
            if (parms[2] != null)
            {
                results = parms[2] as string[];
            }
            return results;
        }

        /// <summary>
        /// Reads a string value through StdRegProv. A non-zero ReturnValue, such as for a missing
        /// key or value, yields an empty string, so callers test Length.
        /// </summary>
        private string GetStringValue(ref ManagementClass mng, uint mkey, string key, string name)
        {
            string result = string.Empty;
            ManagementBaseObject mini = mng.GetMethodParameters("GetStringValue");
            mini["hDefKey"] = mkey;
            mini["sSubKeyName"] = key;
            mini["sValueName"] = name;
            ManagementBaseObject mrt = mng.InvokeMethod("GetStringValue", mini, null);
            if ((UInt32)mrt["ReturnValue"] == 0)
            {
                result = mrt["sValue"].ToString();
            }
            return result;
        }

        /// <summary>
        /// Reads a DWORD value and returns 0 when the call fails, so a missing value and a stored
        /// zero look the same to callers. The filters in SoftwareInfo and the antivirus readers
        /// rely on this and treat both as unset.
        /// </summary>
        private UInt32 GetDWORDValue(ref ManagementClass mng, uint mkey, string key, string name)
        {
            UInt32 result = 0;
            ManagementBaseObject mini = mng.GetMethodParameters("GetDWORDValue");
            mini["hDefKey"] = mkey;
            mini["sSubKeyName"] = key;
            mini["sValueName"] = name;
            ManagementBaseObject mrt = mng.InvokeMethod("GetDWORDValue", mini, null);
            if ((UInt32)mrt["ReturnValue"] == 0)
            {
                result = (UInt32)mrt["uValue"];
            }
            return result;
        }

        #endregion

        #region 得到安裝軟體資訊

        /// <summary>
        /// Builds the installed-software list from the target's registry through StdRegProv. Two
        /// fixed database entries are added first when their keys have subkeys, then the
        /// machine-wide Uninstall key is walked, then the same key under HKCU. Results are appended
        /// in that order and are not de-duplicated, so a program registered in both hives appears
        /// twice.
        /// </summary>
        private void SoftwareInfo()
        {
            ObjectGetOptions option = new ObjectGetOptions();
            ManagementPath path = new ManagementPath("StdRegProv");
            ManagementClass mng = new ManagementClass(_sscope, path, option);

            // Oracle 部份軟體
            // 直接看有沒有這個軟體項目
            string[] results = EnumKey(ref mng, HKLM, @"Software\ORACLE\HOME0");
            // Presence test only: any subkey under this key adds an entry with a fixed caption and
            // vendor, leaving Version and InstallDate null.
            if (results.Length > 0)
            {
                InventoryData.InstallSoftware iis = new InventoryData.InstallSoftware();
                iis.Caption = "Oracle Database 9i";
                iis.Vender = "Oracle Corporation";
                _data.InstallSoftwares.Add(iis);
            }

            results = EnumKey(ref mng, HKLM, @"Software\ORACLE\KEY_OraDb10g_home1");
            if (results.Length > 0)
            {
                InventoryData.InstallSoftware iis = new InventoryData.InstallSoftware();
                iis.Caption = "Oracle Database 10g";
                iis.Vender = "Oracle Corporation";
                _data.InstallSoftwares.Add(iis);
            }
            
            string regroot = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            string regpath = regroot;

            // Each subkey of Uninstall is one candidate program. Its name is joined to regroot to
            // build the path whose values are read.
            results = EnumKey(ref mng, HKLM, regpath);
            foreach (string item in results)
            {
                regpath = string.Format(@"{0}\{1}", regroot, item);
                string s1 = GetStringValue(ref mng, HKLM, regpath, "DisplayName");
                // 只有名稱及反安裝程式皆存在才是軟體應用

                if (s1 != null && s1.Length > 0)
                {
                    string s2 = GetStringValue(ref mng, HKLM, regpath, "UninstallString");
                    UInt32 ud = GetDWORDValue(ref mng, HKLM, regpath, "WindowsInstaller");
                    // An entry also counts when it has no UninstallString but a non-zero
                    // WindowsInstaller DWORD.
                    if (s2.Length > 0 || ud > 0)
                    {
                        // 沒有旗標表示系統元件不被顯示
                        UInt32 sy = GetDWORDValue(ref mng, HKLM, regpath, "SystemComponent");
                        // A missing SystemComponent reads as 0 through GetDWORDValue, so only
                        // entries that set it to a non-zero value are left out.
                        if (sy == 0)
                        {
                            InventoryData.InstallSoftware iis = new InventoryData.InstallSoftware();
                            iis.Caption = s1;
                            // Publisher, DisplayVersion and InstallDate are stored as read, with
                            // empty strings where a value is absent.
                            iis.Vender = GetStringValue(ref mng, HKLM, regpath, "Publisher");
                            iis.Version = GetStringValue(ref mng,HKLM,regpath, "DisplayVersion");
                            iis.InstallDate = GetStringValue(ref mng,HKLM,regpath, "InstallDate");

                            _data.InstallSoftwares.Add(iis);
                        }
                    }
                }
            }

            // 讀取使用中的用戶登錄檔
            try
            {
                // This per-user pass is inside try, so a failure here keeps the machine-wide
                // results. The HKLM pass above has no such guard and lets its errors propagate.
                regpath = regroot;
                results = EnumKey(ref mng, HKCU, regpath);
                foreach (string item in results)
                {
                    regpath = string.Format(@"{0}\{1}", regroot, item);
                    string s1 = GetStringValue(ref mng, HKCU, regpath, "DisplayName");
                    // 只有名稱及反安裝程式皆存在才是軟體應用

                    if (s1 != null && s1.Length > 0)
                    {
                        string s2 = GetStringValue(ref mng, HKCU, regpath, "UninstallString");
                        UInt32 ud = GetDWORDValue(ref mng, HKCU, regpath, "WindowsInstaller");
                        if (s2.Length > 0 || ud > 0)
                        {
                            // 沒有旗標表示系統元件不被顯示
                            UInt32 sy = GetDWORDValue(ref mng, HKCU, regpath, "SystemComponent");
                            if (sy == 0)
                            {
                                InventoryData.InstallSoftware iis = new InventoryData.InstallSoftware();
                                iis.Caption = s1;
                                iis.Vender = GetStringValue(ref mng, HKCU, regpath, "Publisher");
                                iis.Version = GetStringValue(ref mng, HKCU, regpath, "DisplayVersion");
                                iis.InstallDate = GetStringValue(ref mng, HKCU, regpath, "InstallDate");

                                _data.InstallSoftwares.Add(iis);
                            }
                        }
                    }
                }
            }
            catch { }
        }

        #endregion

        #region 得到防毒資訊

        /// <summary>
        /// Identifies antivirus software from the list SoftwareInfo built, so it must run after
        /// that step. Entries are checked in list order, and the first caption starting with one of
        /// the listed prefixes sets AntiVirusSoftware and calls the matching version reader. If no
        /// caption matches, the antivirus fields stay empty.
        /// </summary>
        private void AntiVirusInfo()
        {
            // 檢查 McAfee
            if (_data.InstallSoftwares != null)
            {
                foreach (InventoryData.InstallSoftware item in _data.InstallSoftwares)
                {
                    // The first prefix group selects the reader with three registry fallbacks; the
                    // second group selects the single-key reader further below.
                    if (item.Caption.StartsWith("McAfee VirusScan") ||
                        item.Caption.StartsWith("McAfee Total Protection Agent Service") ||
                        item.Caption.StartsWith("McAfee Virus and Spyware Protection Service") ||
                        item.Caption.StartsWith("McAfee SecurityCenter"))
                    {
                        _data.AntiVirusSoftware = item.Caption;
                        McAfeeInfo();
                        break;
                    }
                    else if (item.Caption.StartsWith("ｳｲﾙｽﾊﾞｽﾀｰ") ||
                            item.Caption.StartsWith("ウィルスバスター") ||
                            item.Caption.StartsWith("ウイルスバスター"))
                    {
                        _data.AntiVirusSoftware = item.Caption;
                        TrendMicroInfo();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// McAfee 版本資訊
        /// </summary>
        private void McAfeeInfo()
        {
            // Fills the engine and pattern versions by trying three registry locations in turn,
            // all read through StdRegProv on _sscope. The first key's strings are kept when its
            // pattern value is non-empty. Otherwise the second key's DWORDs are used when the
            // engine major is non-zero, so 5 and 9000 become "5" and "9000". When the major is
            // zero, the third key's strings are read, with a second value name tried if the
            // pattern is still empty.
            ObjectGetOptions option = new ObjectGetOptions();
            ManagementPath path = new ManagementPath("StdRegProv");
            ManagementClass mng = new ManagementClass(_sscope, path, option);

            // McAfee VirusScan Enterprise
            string mkgdat = @"SOFTWARE\McAfee\ManagedServices\VirusScan";

            // McAfee VirusScan Enterprise (ABYSS) or McAfee Total Protection Service (MTPS)
            string deldat = @"SOFTWARE\McAfee\AVEngine";

            // McAfee VirusScan Enterprise (ABYSS)
            string abydat = @"SOFTWARE\Network Associates\TVD\Shared Components\VirusScan Engine\4.0.xx";

            // 取得病毒碼
            _data.AntiVirusPattern = this.GetStringValue(ref mng,HKLM,mkgdat,"AvDatVer");
            _data.AntiVirusEng = this.GetStringValue(ref mng,HKLM,mkgdat,"EngineVer");
            // The fallbacks run only when the first key gave no pattern, and either fallback
            // overwrites any engine string read from the first key.
            if (_data.AntiVirusPattern.Length == 0)
            {
                UInt32 mj = this.GetDWORDValue(ref mng, HKLM, deldat, "EngineVersionMajor");
                UInt32 dd = this.GetDWORDValue(ref mng, HKLM, deldat, "AVDatVersion");
                if (mj == 0)
                {
                    _data.AntiVirusEng = this.GetStringValue(ref mng, HKLM, abydat, "szEngineVer");
                    _data.AntiVirusPattern = this.GetStringValue(ref mng, HKLM, abydat, "szVirDefVer");
                    if (_data.AntiVirusPattern.Length == 0)
                    {
                        _data.AntiVirusPattern = this.GetStringValue(ref mng, HKLM, abydat, "szDatVersion");
                    }
                }
                else
                {
                    _data.AntiVirusEng = mj.ToString();
                    _data.AntiVirusPattern = dd.ToString();
                }
            }
        }

        /// <summary>
        /// TrendMicro OfficeScan 版本資訊
        /// </summary>
        private void TrendMicroInfo()
        {
            // Reads the engine as a string and the pattern as a DWORD from one key, trying
            // InternalPatternVer first and PatternVer when that reads as 0. The pattern is stored
            // as decimal text, so when neither value exists it becomes "0" while the engine stays
            // empty.
            ObjectGetOptions option = new ObjectGetOptions();
            ManagementPath path = new ManagementPath("StdRegProv");
            ManagementClass mng = new ManagementClass(_sscope, path, option);

            string mdat = @"SOFTWARE\TrendMicro\PC-cillinNTCorp\CurrentVersion\Misc.";
            _data.AntiVirusEng = this.GetStringValue(ref mng, HKLM, mdat, "EngineZipVer");
            UInt32 ud = this.GetDWORDValue(ref mng, HKLM, mdat, "InternalPatternVer");
            if (ud == 0)
            {
                ud = this.GetDWORDValue(ref mng, HKLM, mdat, "PatternVer");
            }
            _data.AntiVirusPattern = ud.ToString();
        }

        #endregion

        #region 取得電腦上的行程列表

        /// <summary>
        /// 取得電腦上的行程列表
        /// </summary>
        /// <param name="ComputerName">電腦名稱</param>
        /// <param name="User">使用者</param>
        /// <param name="Pass">密碼</param>
        /// <param name="errlast">最後錯誤訊息</param>
        /// <returns>行程名稱列表</returns>
        /// 
        public static string[] ProcessList(string ComputerName, string User, string Pass, out string errlast)
        {
            // Lists the names of all processes on a computer through Win32_Process in root\cimv2.
            // Credentials are set only when User is non-empty. On any exception the names
            // collected so far, possibly none, are still returned and errlast holds the message;
            // on success errlast is empty.
            List<string> list = new List<string>();
            try
            {
                ConnectionOptions connOptions = new ConnectionOptions();
                connOptions.Timeout = new TimeSpan(1000U);

                if (User != null && User.Length > 0)
                {
                    connOptions.Username = User;
                    connOptions.Password = Pass;
                    connOptions.Authentication = AuthenticationLevel.Default;
                    connOptions.Impersonation = ImpersonationLevel.Impersonate;
                }
                else
                {
                    connOptions.Username = null;
                    connOptions.Password = null;
                }
                string path = string.Format(@"\\{0}\root\cimv2", ComputerName);
                ManagementScope rscope = new ManagementScope(path, connOptions);
                ObjectQuery oq = new ObjectQuery("SELECT * FROM Win32_Process");
                ManagementObjectSearcher moser = new ManagementObjectSearcher(rscope, oq);
                ManagementObjectCollection moreturn = moser.Get();
                foreach (ManagementObject mo in moreturn)
                {
                    if (mo["Name"] != null)
                    {
                        list.Add(mo["Name"].ToString().Trim());
                    }
                }
                errlast = string.Empty;
            }
            catch (Exception e)
            {
                errlast = e.Message;
            }
            return list.ToArray();
        }

        #endregion

        #region 關機/重新開機

        /// <summary>
        /// Carries a shutdown request to the worker thread and its outcome back. succeeded stays
        /// false unless the WMI call returns 0.
        /// </summary>
        private class ShutdownInfo
        {
            public string computer;
            public string user;
            public string pass;
            public bool reboot;
            public bool succeeded;

            public ShutdownInfo(string c, string u, string p, bool r)
            {
                this.computer = c;
                this.user = u;
                this.pass = p;
                this.reboot = r;
            }
        }

        /// <summary>
        /// 關機或是重新開機
        /// </summary>
        /// <param name="computer">電腦名稱</param>
        /// <param name="user">管理者帳號</param>
        /// <param name="pass">管理者密碼</param>
        /// <param name="reboot">重新開機</param>
        /// <returns>執行失敗回傳false</returns>
        public static bool Shutdown(string computer, string user, string pass, bool reboot)
        {
            // Runs the WMI call on a separate thread and waits at most 30000 ms. The result is
            // true only when the thread ended in time and the call reported success. A thread
            // still running after the wait is left to finish on its own, and its outcome is
            // ignored. Join also makes the worker's write to succeeded visible to this thread.
            Thread trd = new Thread(ShutdownThread);
            ShutdownInfo si = new ShutdownInfo(computer, user, pass, reboot);
            trd.Start(si);
            return trd.Join(30000) && si.succeeded;
        }

        /// <summary>
        /// Connects explicitly so connection and authentication errors are raised before the query.
        /// Any exception is shown in a stop-icon message box from this worker thread and leaves
        /// succeeded false, which Shutdown reports as failure.
        /// </summary>
        private static void ShutdownThread(object o)
        {
            try
            {
                ShutdownInfo si = o as ShutdownInfo;
                ConnectionOptions connOptions = new ConnectionOptions();
                connOptions.Impersonation = ImpersonationLevel.Impersonate;
                connOptions.EnablePrivileges = true;	//！這行最重要，不設此項就無法關閉遠端主機
                connOptions.Username = si.user;
                connOptions.Password = si.pass;
                string path = string.Format(@"\\{0}\root\cimv2", si.computer);
                ManagementScope rscope = new ManagementScope(path, connOptions);
                rscope.Connect();
                ObjectQuery oq = new ObjectQuery("select * from Win32_OperatingSystem");
                ManagementObjectSearcher moser = new ManagementObjectSearcher(rscope, oq);
                ManagementObjectCollection collection = moser.Get();

                // Only the first operating-system object is acted on, because the loop breaks
                // after one call.
                foreach (ManagementObject mo in collection)
                {
                    // Obtain in-parameters for the method
                    ManagementBaseObject inParams = mo.GetMethodParameters("Win32Shutdown");
                    // Add the input parameters.
                    inParams["Flags"] = 5; // "0"登出，"1"關機，"2"重新啟動，"4"強制登出，"5"強制關機，"6"強制重新啟動
                    if (si.reboot)
                    {
                        inParams["Flags"] = 6;
                    }
                    // Reserved is the method's second input and is set to 0 alongside Flags.
                    inParams["Reserved"] = 0;

                    // Execute the method.
                    ManagementBaseObject outParams = mo.InvokeMethod("Win32Shutdown", inParams, null);
                    // Convert.ToUInt32 turns the boxed return code into a number, and 0 is the
                    // only value counted as success.
                    si.succeeded = Convert.ToUInt32(outParams["ReturnValue"]) == 0;

                    break;
                }

                moser.Dispose();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }
        #endregion

        #region 改變網路名稱

        /// <summary>
        /// Carries the rename inputs to the worker thread and its result back. succeeded defaults
        /// to false.
        /// </summary>
        private class RenameComputerInfo
        {
            public string computer;
            public string newcomputer;
            public string user;
            public string pass;
            public bool succeeded;

            public RenameComputerInfo(string c, string n, string u, string p)
            {
                this.computer = c;
                this.newcomputer = n;
                this.user = u;
                this.pass = p;
            }
        }

        /// <summary>
        /// 改變電腦網路名稱
        /// </summary>
        /// <param name="computer">電腦名稱</param>
        /// <param name="newname">新名稱</param>
        /// <param name="user">管理者帳號</param>
        /// <param name="pass">管理者密碼</param>
        /// <returns>執行失敗回傳false</returns>
        public static bool RenameComputer(string computer, string newname, string user, string pass)
        {
            // Works like Shutdown: a worker thread, a 30-second wait, and true only when the
            // thread finished in time and the Rename call succeeded.
            Thread trd = new Thread(RenameComputerThread);
            RenameComputerInfo ri = new RenameComputerInfo(computer, newname, user, pass);
            trd.Start(ri);
            return trd.Join(30000) && ri.succeeded;
        }

        /// <summary>
        /// Calls Rename on the first Win32_ComputerSystem object of the target, passing only the
        /// new name. Errors are shown in a message box and leave succeeded false.
        /// </summary>
        private static void RenameComputerThread(object o)
        {
            try
            {
                RenameComputerInfo ri = o as RenameComputerInfo;
                ConnectionOptions connOptions = new ConnectionOptions();
                connOptions.Impersonation = ImpersonationLevel.Impersonate;
                connOptions.EnablePrivileges = true;
                connOptions.Username = ri.user;
                connOptions.Password = ri.pass;
                string path = string.Format(@"\\{0}\root\cimv2", ri.computer);
                ManagementScope rscope = new ManagementScope(path, connOptions);
                rscope.Connect();
                ObjectQuery oq = new ObjectQuery("select * from Win32_ComputerSystem");
                ManagementObjectSearcher moser = new ManagementObjectSearcher(rscope, oq);
                ManagementObjectCollection collection = moser.Get();

                foreach (ManagementObject mo in collection)
                {
                    // Obtain in-parameters for the method
                    ManagementBaseObject inParams = mo.GetMethodParameters("Rename");
                    inParams["Name"] = ri.newcomputer;

                    // Execute the method.
                    ManagementBaseObject outParams = mo.InvokeMethod("Rename", inParams, null);
                    ri.succeeded = Convert.ToUInt32(outParams["ReturnValue"]) == 0;

                    break;
                }

                moser.Dispose();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Properties.Resources.Title, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }
        #endregion
    }
}
