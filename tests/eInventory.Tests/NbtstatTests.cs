/*
 * Builds NetBIOS node status replies and checks two things about ezNBTSTAT: its packet check
 * refuses bad replies, and a query that times out releases its socket. The window scan test also
 * uses Reply, with Names as the answer list.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace eInventory.Tests
{
    public class NbtstatTests
    {
        // name, suffix, flags: a unique computer name, the group, and other names around them.
        public static readonly object[][] Names = {
            new object[] { "WORKGRP", 0x00, 0x8400 },
            new object[] { "PC-ONE", 0x20, 0x0400 },
            new object[] { "PC-ONE", 0x00, 0x0400 },
            new object[] { "WORKGRP", 0x1E, 0x8400 },
        };

        /// <summary>A NetBIOS node status reply (RFC 1002 4.2.18) with the given flags and names.</summary>
        public static byte[] Reply(int flags, int answers, object[][] names)
        {
            // The twelve header bytes start with a fixed id. The flags go big-endian into bytes 2
            // and 3, and answers into byte 7 alone, so only counts up to 255 fit.
            List<byte> b = new List<byte> { 0x12, 0x34, (byte)(flags >> 8), (byte)flags, 0, 0, 0, (byte)answers, 0, 0, 0, 0 };
            // 32 is the length of the encoded name that follows.
            b.Add(32);
            b.AddRange(Encoding.ASCII.GetBytes("CKAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA"));
            b.AddRange(new byte[] { 0, 0, 0x21, 0, 1, 0, 0, 0, 0 });
            // The data length covers the count byte, 18 bytes per name and 6 trailing bytes; four
            // names give 1 + 72 + 6 = 79.
            int len = 1 + names.Length * 18 + 6;
            b.Add((byte)(len >> 8));
            b.Add((byte)len);
            b.Add((byte)names.Length);
            foreach (object[] n in names)
            {
                // Each name is padded with spaces to 15 bytes and followed by its suffix byte and
                // two flag bytes, 18 bytes in all.
                b.AddRange(Encoding.ASCII.GetBytes(((string)n[0]).PadRight(15)));
                b.Add((byte)(int)n[1]);
                b.Add((byte)((int)n[2] >> 8));
                b.Add((byte)(int)n[2]);
            }
            b.AddRange(new byte[6]);
            return b.ToArray();
        }

        [Fact]
        public void ReplyWithAnErrorCodeOrNoAnswerIsRefused()
        {
            ezNBTSTAT nbt = new ezNBTSTAT();
            byte[] error = Reply(0x8403, 1, Names);
            // Each of these packets is well formed apart from its flags or answer count, and each
            // is refused.
            Assert.False(nbt.AnalyzePacket(error, error.Length));
            byte[] none = Reply(0x8400, 0, Names);
            Assert.False(nbt.AnalyzePacket(none, none.Length));
            byte[] query = Reply(0x0000, 1, Names);
            Assert.False(nbt.AnalyzePacket(query, query.Length));

            // A query that times out closes its socket all the same.
            using (UdpClient silent = new UdpClient(new IPEndPoint(IPAddress.Loopback, 137)))
            {
                // Counting entries in /proc/self/fd before and after three timed-out queries shows
                // whether each query closed its socket.
                int open = Directory.GetFiles("/proc/self/fd").Length;
                for (int i = 0; i < 3; i++)
                {
                    Assert.False(nbt.Execute("127.0.0.1", 100));
                }
                Assert.Equal(open, Directory.GetFiles("/proc/self/fd").Length);
            }
        }
    }
}
