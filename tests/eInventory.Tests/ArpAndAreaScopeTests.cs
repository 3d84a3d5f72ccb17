/*
 * Checks three helpers behind the computer list: arp, which returns the MAC address the kernel's
 * neighbour table holds for an address; AreaScope's arithmetic for walking a subnet; and the
 * comparer that orders the list numerically. The arp test builds a throwaway veth pair with one
 * permanent neighbour entry and removes it in finally, so it needs root and the ip tool.
 */
using System.Net;
using System.Windows.Forms;
using Xunit;

namespace eInventory.Tests
{
    public class ArpAndAreaScopeTests
    {
        [Fact]
        public void ArpGivesTheMacOfAKnownNeighbourAndEmptyOtherwise()
        {
            Run.Cmd("ip", "link add einarp0 type veth peer name einarp1");
            try
            {
                Run.Cmd("ip", "link set einarp0 up");
                // A permanent entry stays in the table without any traffic, so arp has a fixed
                // answer to read back.
                Run.Cmd("ip", "neigh add 198.51.100.7 lladdr 02:11:22:33:44:55 dev einarp0 nud permanent");
                Assert.Equal("02:11:22:33:44:55", MainForm.arp("198.51.100.7"));
                Assert.Equal("", MainForm.arp("198.51.100.8"));
                Assert.Equal("", MainForm.arp(""));
            }
            finally
            {
                Run.Cmd("ip", "link del einarp0");
            }
        }

        static AreaScope Scope(string ip, string mask)
        {
            AreaScope a = new AreaScope();
            a.xIP = IPAddress.Parse(ip);
            a.xSubnet = IPAddress.Parse(mask);
            // Adjust derives xNetwork and xBroadcast from the address and mask set above, and the
            // range asserts below read those derived values.
            a.Adjust();
            return a;
        }

        [Fact]
        public void RangeRunsFromNetworkToBroadcastAcrossOctets()
        {
            AreaScope a = Scope("10.1.7.77", "255.255.0.0");
            Assert.Equal("10.1.0.0", a.xNetwork.ToString());
            Assert.Equal("10.1.255.255", a.xBroadcast.ToString());
            Assert.Equal("10.1.0.0", a.GetStartAddress().ToString());
            Assert.Equal("10.1.0.1", a.GetNextAddress(IPAddress.Parse("10.1.0.0")).ToString());
            Assert.Equal("10.1.1.0", a.GetNextAddress(IPAddress.Parse("10.1.0.255")).ToString());
            Assert.Null(a.GetNextAddress(IPAddress.Parse("10.1.255.255")));
        }

        [Fact]
        public void NumberSortPutsARowWithoutTheColumnFirst()
        {
            ListViewItemComparer c = new ListViewItemComparer();
            c.SortMode = ListViewItemComparer.ComparerMode.Integer;
            c.SortColumn = 2;
            ListViewItem full = new ListViewItem(new[] { "10.0.0.0", "255.0.0.0", "1,024" });
            ListViewItem shorter = new ListViewItem("10.1.0.0");
            // The short row has no third column, and it ranks before the full row whichever side
            // of Compare it is on.
            Assert.Equal(1, c.Compare(full, shorter));
            Assert.Equal(-1, c.Compare(shorter, full));
        }
    }
}
