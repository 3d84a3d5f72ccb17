/*
 * Exercises MainForm's computer menu on a list of two rows, this machine and an unreachable
 * address: collecting now, loading a cached file, saving and reopening the view, listing
 * processes, and shutdown, reboot and rename. Listed builds the browse list and waits for both
 * rows. FromCache also places a cached XML for this machine and loads it. Each test selects a row,
 * arms message-box answers before the click, and then checks the inventory text box, the message
 * shown or the console output.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace eInventory.Tests
{
    public class WindowActionsTests
    {
        static readonly string Me = Environment.MachineName;

        /// <summary>A window that lists this machine and an unreachable address.</summary>
        static MainForm Listed(out ListView lv)
        {
            string file = Path.GetTempFileName();
            // Both servers have type 3, and list order makes row 0 this machine and row 1 the
            // unreachable address.
            File.WriteAllText(file, "\"WG1\" 80001000 \"M\" \"WG1\"\n\"" + Me + "\" 3 \"\" \"WG1\"\n\"" + InventoryTests.Unknown + "\" 3 \"\" \"WG1\"\n");
            Environment.SetEnvironmentVariable("NETAPI32_BROWSE_LIST", file);
            MainForm form = MainWindowTests.Open();
            // Assigning to list as well as lv lets the lambda below use it, since an out parameter
            // can't be captured.
            ListView list = lv = Window.Get<ListView>(form, "listViewComputer");
            Window.Click(form, "menuItemBrowse");
            Window.Until(() => list.Items.Count == 2);
            return form;
        }

        static string View(MainForm form)
        {
            return Window.Get<TextBox>(form, "textBoxInventory").Text;
        }

        [Fact]
        public void CollectNowShowsThisMachine()
        {
            ListView lv;
            using (MainForm form = Listed(out lv))
            {
                lv.Items[0].Selected = true;
                Window.Click(form, "menuItemCollect");
                string cpu = Regex.Match(File.ReadAllText("/proc/cpuinfo"), @"model name\s*:\s*(.*)").Groups[1].Value.Trim();
                // The view labels its lines in Japanese, and the processor line must show the
                // first model name from /proc/cpuinfo.
                Assert.Contains("プロセッサ: " + cpu, View(form));
                foreach (Match m in Regex.Matches(Run.Cmd("ip", "-o -4 addr"), @"inet (\S+)/"))
                {
                    // Loopback addresses are skipped. Every other IPv4 address must appear on an
                    // adapter line, followed by a space.
                    if (!m.Groups[1].Value.StartsWith("127."))
                    {
                        Assert.Contains("ネットワークアダプタ: " + m.Groups[1].Value + " ", View(form));
                    }
                }
            }
        }

        [Fact]
        public void CollectShowsTheErrorForAnUnknownComputerOrNoSelection()
        {
            ListView lv;
            using (MainForm form = Listed(out lv))
            {
                // With no row selected, the collect click shows a selection prompt instead of
                // collecting.
                Func<string> shown = Window.OnMessageBox(DialogResult.OK);
                Window.Click(form, "menuItemCollect");
                Assert.Equal("コンピュータを選択してください。", shown());
                lv.Items[1].Selected = true;
                shown = Window.OnMessageBox(DialogResult.OK);
                Window.Click(form, "menuItemCollect");
                // The unreachable row gives the RPC error as a message box, and the view stays
                // empty.
                Assert.Equal("The RPC server is unavailable.", shown());
                Assert.Equal("", View(form));
            }
        }

        static MainForm FromCache(out ListView lv)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The file is named after this machine plus .xml, in the folder the cache setting
            // points to.
            File.WriteAllText(Path.Combine(dir, Me + ".xml"), InventoryCollector.InventoryData2XmlString(InventoryTests.Sample()));
            MainForm form = Listed(out lv);
            lv.Items[0].Selected = true;
            InventoryTests.WithCacheFolder(dir, () => Window.Click(form, "menuItemCache"));
            return form;
        }

        [Fact]
        public void CacheShowsThePlacedFile()
        {
            ListView lv;
            using (MainForm form = FromCache(out lv))
            {
                // The name shown is this machine's, even though the sample's ComputerName is PC1.
                Assert.Contains("コンピュータ名: " + Me, View(form));
                // Software lines join caption, version, install date and vendor with slashes.
                Assert.Contains("ソフトウェア: App / 1 / 20260101 / V", View(form));
                Assert.Contains("パターン: 42", View(form));
            }
        }

        [Fact]
        public void SaveThenOpenGivesTheSameView()
        {
            ListView lv;
            using (MainForm form = FromCache(out lv))
            {
                string shown = View(form);
                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), Me + ".xml");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                // Each file dialog has to be armed before the menu click that opens it.
                Window.OnFileDialog(Window.Get<FileDialog>(form, "saveFileDialog1"), file);
                Window.Click(form, "menuItemSave");
                // Clearing the view first makes the comparison depend only on what Open loads.
                Window.Get<TextBox>(form, "textBoxInventory").Text = "";
                Window.OnFileDialog(Window.Get<FileDialog>(form, "openFileDialog1"), file);
                Window.Click(form, "menuItemOpen");
                Assert.Equal(shown, View(form));

                // A file that isn't XML gives a message box instead of a view.
                File.WriteAllText(file, "not xml");
                Window.OnFileDialog(Window.Get<FileDialog>(form, "openFileDialog1"), file);
                Func<string> error = Window.OnMessageBox(DialogResult.OK);
                Window.Click(form, "menuItemOpen");
                Assert.Equal("インベントリのファイルとして読み込めません。", error());
            }
        }

        [Fact]
        public void ProcessListShowsThisProcess()
        {
            ListView lv;
            using (MainForm form = Listed(out lv))
            {
                lv.Items[0].Selected = true;
                Func<string> shown = Window.OnMessageBox(DialogResult.OK);
                Window.Click(form, "menuItemProcess");
                // The message box lists one process per line, and one of those lines must be this
                // test process's name from /proc/self/comm.
                Assert.Contains(File.ReadAllText("/proc/self/comm").Trim(), shown().Split('\n'));
            }
        }

        [Fact]
        public void ShutdownRebootAndRenameReachTheComputer()
        {
            ListView lv;
            using (MainForm form = Listed(out lv))
            {
                lv.Items[0].Selected = true;
                string printed = InventoryTests.Printed(() =>
                {
                    // Yes confirms the shutdown and the first reboot and No cancels the second
                    // reboot, so only two Flags values are printed.
                    Window.OnMessageBox(DialogResult.Yes);
                    Window.Click(form, "menuItemShutdown");
                    Window.OnMessageBox(DialogResult.Yes);
                    Window.Click(form, "menuItemReboot");
                    Window.OnMessageBox(DialogResult.No);
                    Window.Click(form, "menuItemReboot");
                    Window.Click(form, "menuItemRename");
                    // Rename starts a label edit; raising AfterLabelEdit with NEWNAME finishes it
                    // as if the user had typed the name.
                    typeof(ListView).GetMethod("OnAfterLabelEdit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(lv, new object[] { new LabelEditEventArgs(0, "NEWNAME") });
                });
                // The printed calls come in click order: Flags=5 for the shutdown, then Flags=6
                // for the confirmed reboot.
                Assert.Equal(new[] { "Flags=5", "Flags=6" }, Regex.Matches(printed, @"Flags=\d").Cast<Match>().Select(m => m.Value));
                // The rename is sent to this machine, addressed by its name with a leading double
                // backslash.
                Assert.Contains(@"\\" + Me + " Win32_ComputerSystem.Rename(Name=NEWNAME)", printed);
            }
        }
    }
}
