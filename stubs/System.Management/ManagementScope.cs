// Stand-in for System.Management (WMI) on hosts without it: the connection side. A scope
// \\NAME\root\... reaches this machine's own WMI stand-in (WmiHost) when NAME is this machine;
// any other computer answers as WMI does for one it can't reach.
using System.Runtime.InteropServices;

namespace System.Management
{
    public enum AuthenticationLevel { Default = 0 }

    public enum ImpersonationLevel { Impersonate = 3 }

    public class ConnectionOptions
    {
        public TimeSpan Timeout { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public AuthenticationLevel Authentication { get; set; }
        public ImpersonationLevel Impersonation { get; set; }
        public bool EnablePrivileges { get; set; }
    }

    public class ManagementPath
    {
        internal readonly string Path;

        public ManagementPath(string path)
        {
            Path = path;
        }
    }

    public class ObjectGetOptions
    {
    }

    public class InvokeMethodOptions
    {
    }

    public class ObjectQuery
    {
        internal readonly string QueryString;

        public ObjectQuery(string query)
        {
            QueryString = query;
        }
    }

    public class ManagementScope
    {
        internal readonly string Computer;

        public ManagementScope(string path, ConnectionOptions options)
        {
            // \\NAME\root\cimv2: the computer is the first part of the path.
            string[] parts = path.TrimStart('\\').Split('\\');
            Computer = parts.Length > 1 ? parts[0] : ".";
        }

        // Whether Computer is this machine, worked out on the first Connect: every query and method
        // call connects again, and the name need not be looked up each time.
        private bool? thisMachine;

        public void Connect()
        {
            if (thisMachine == null)
            {
                thisMachine = WmiHost.IsThisMachine(Computer);
            }
            if (!thisMachine.Value)
            {
                throw new COMException("The RPC server is unavailable.", unchecked((int)0x800706BA));
            }
        }
    }
}
