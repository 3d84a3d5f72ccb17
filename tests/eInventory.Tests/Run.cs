/*
 * Runs an external command such as ip, waits for it, and returns its standard output followed by
 * its standard error.
 */
using System.Diagnostics;

namespace eInventory.Tests
{
    /// <summary>Runs a system command as root (ip, arp, ...) and returns its output.</summary>
    static class Run
    {
        public static string Cmd(string file, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo(file, args);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            using (Process p = Process.Start(psi))
            {
                // Both streams are read to the end before WaitForExit, so the returned text is
                // complete once the process has exited.
                string o = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                return o;
            }
        }
    }
}
