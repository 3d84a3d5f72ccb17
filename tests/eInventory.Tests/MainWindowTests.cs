/*
 * Drives MainForm through its menus: a browse search over a browse-list file, sorting by column
 * click, and scans of an address range. Browsed writes the list, clicks the browse item and pumps
 * messages until the expected row count appears. Range fills in the area dialog, which
 * Window.OnDialog answers once the menu click opens it. The scan tests listen on loopback: one
 * answers NetBIOS status queries on UDP port 137 with a canned reply, and the other opens a TCP
 * listener on a free port that the range is told to probe.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace eInventory.Tests
{
    public class MainWindowTests
    {
        // Server names that are addresses, so that finding their IP asks no name server.
        static void BrowseList()
        {
            // GetTempFileName gives a new file on each call, so each window test reads its own
            // list.
            string file = Path.GetTempFileName();
            File.WriteAllText(file,
                "\"WG1\" 80001000 \"M\" \"WG1\"\n\"localhost\" 00000003 \"here\" \"WG1\"\n\"127.0.0.10\" 00000003 \"ten\" \"WG1\"\n" +
                "\"WG2\" 80001000 \"M\" \"WG2\"\n\"127.0.0.9\" 00000003 \"nine\" \"WG2\"\n");
            Environment.SetEnvironmentVariable("NETAPI32_BROWSE_LIST", file);
        }

        public static MainForm Open()
        {
            MainForm form = new MainForm();
            form.Show();
            return form;
        }

        /// <summary>The window's computer list after a browse search of the test's browse list.</summary>
        public static ListView Browsed(MainForm form, int rows)
        {
            BrowseList();
            ListView lv = Window.Get<ListView>(form, "listViewComputer");
            // The browse reads the list from the environment variable set by BrowseList, so that
            // call must come first.
            Window.Click(form, "menuItemBrowse");
            Window.Until(() => lv.Items.Count == rows);
            return lv;
        }

        [Fact]
        public void BrowseSearchListsTheServersAndHonoursTheGroupSetting()
        {
            using (MainForm form = Open())
            {
                ListView lv = Browsed(form, 3);
                // The columns are name, status, IP, a blank column, group and comment; localhost
                // resolves to 127.0.0.1.
                Assert.Equal(new[] { "localhost", "on", "127.0.0.1", "", "WG1", "here" },
                    lv.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
                Assert.Equal(new[] { "WG1", "WG1", "WG2" }, Window.Column(lv, 4));
                // Unsorted rows keep the browse list's order.
                Assert.Equal(new[] { "127.0.0.1", "127.0.0.10", "127.0.0.9" }, Window.Column(lv, 2));

                System.Drawing.Font font = new System.Drawing.Font(lv.Font.FontFamily, 20f);
                // The handler is armed before the menu click that shows the dialog modally. It
                // then sets the group filter and font and presses OK from within the dialog's own
                // message loop.
                Window.OnDialog<SettingForm>(f =>
                {
                    f.CurrentOnly = true;
                    // The group is given in lower case and still matches WG2, so the filter
                    // ignores case.
                    f.CurrentDomain = "wg2";
                    f.SettingFont = font;
                    Window.Get<Button>(f, "buttonOK").PerformClick();
                });
                Window.Click(form, "menuItemSetting");
                // The font chosen in the settings is applied to the list as soon as the dialog
                // closes.
                Assert.Equal(20f, lv.Font.Size);
                Window.Click(form, "menuItemBrowse");
                // With only the current group, the browse keeps just the single WG2 server.
                Window.Until(() => lv.Items.Count == 1 && lv.Items[0].Text == "127.0.0.9");

                // A browse list that can't be had shows its error instead of an empty list alone.
                Environment.SetEnvironmentVariable("NETAPI32_BROWSE_LIST", "/nonexistent");
                // The answer is armed before the click and closes the error box; error() stays
                // null until the box has been seen.
                Func<string> error = Window.OnMessageBox(DialogResult.OK);
                Window.Click(form, "menuItemBrowse");
                Window.Until(() => error() != null);
                Assert.Empty(lv.Items);
            }
        }

        [Fact]
        public void HeaderClickSortsByAddressAndReverses()
        {
            using (MainForm form = Open())
            {
                ListView lv = Browsed(form, 3);
                Window.ColumnClick(lv, 2);
                Assert.Equal(new[] { "127.0.0.1", "127.0.0.9", "127.0.0.10" }, Window.Column(lv, 2));
                Window.ColumnClick(lv, 2);
                Assert.Equal(new[] { "127.0.0.10", "127.0.0.9", "127.0.0.1" }, Window.Column(lv, 2));
            }
        }

        /// <summary>Sets the window's one search range through its dialog.</summary>
        static void Range(MainForm form, string ip, string mask, int port)
        {
            // Timeout 500 and the given port go into the dialog, and Add puts the range in its
            // list before OK closes it. The NetBIOS scan test passes port 0.
            Window.OnDialog<AreaConfigForm>(f =>
            {
                Window.Get<MaskedTextBox>(f, "maskedTextBoxIP").Text = ip;
                Window.Get<MaskedTextBox>(f, "maskedTextBoxSubnet").Text = mask;
                Window.Get<MaskedTextBox>(f, "maskedTextBoxTimeout").Text = "500";
                Window.Get<MaskedTextBox>(f, "maskedTextBoxPort").Text = port.ToString();
                Window.Get<Button>(f, "buttonAdd").PerformClick();
                Window.Get<Button>(f, "buttonOK").PerformClick();
            });
            Window.Click(form, "menuItemArea");
        }

        [Fact]
        public void ScanListsTheNameAndGroupANetbiosReplyGives()
        {
            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 137)))
            using (MainForm form = Open())
            {
                Thread responder = new Thread(() =>
                {
                    IPEndPoint from = null;
                    byte[] query = udp.Receive(ref from);
                    // The reply's first two bytes are replaced with the query's, so the reply
                    // carries the same transaction id as the query it answers.
                    byte[] reply = NbtstatTests.Reply(0x8400, 1, NbtstatTests.Names);
                    reply[0] = query[0];
                    reply[1] = query[1];
                    udp.Send(reply, reply.Length, from);
                });
                responder.IsBackground = true;
                responder.Start();
                Range(form, "127.0.0.1", "255.255.255.255", 0);
                ListView lv = Window.Get<ListView>(form, "listViewComputer");
                Window.Click(form, "menuItemScan");
                Window.Until(() => lv.Items.Count == 1);
                // The name PC-ONE and the group WORKGRP come from the names in the reply, and the
                // comment column stays empty.
                Assert.Equal(new[] { "PC-ONE", "on", "127.0.0.1", "", "WORKGRP", "" },
                    lv.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
            }
        }

        [Fact]
        public void ScanListsAnAddressThatOnlyAnswersOnTheAlternatePort()
        {
            // Port 0 gives a free port, and the range below is told to probe that port on
            // 127.0.0.1.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                using (MainForm form = Open())
                {
                    Range(form, "127.0.0.1", "255.255.255.255", ((IPEndPoint)listener.LocalEndpoint).Port);
                    ListView lv = Window.Get<ListView>(form, "listViewComputer");
                    Window.Click(form, "menuItemScan");
                    Window.Until(() => lv.Items.Count == 1);
                    Assert.Equal("127.0.0.1", lv.Items[0].SubItems[2].Text);
                    // The row's name is localhost, the name found for 127.0.0.1.
                    Assert.Equal("localhost", lv.Items[0].Text);
                }
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
