/*
 * Wraps the Windows netapi32 calls NetServerEnum, NetServerGetInfo and NetApiBufferFree to list
 * computers on the network and read their details. Each wrapper calls the native function and
 * walks the returned unmanaged array of SERVER_INFO_100 or SERVER_INFO_101 records. It copies
 * names and comments into managed strings, then frees the buffer after every record is read. The
 * shorter GetServerName and GetServerInfo overloads fill in a null domain and a default ServerType
 * filter, then call the two-argument form.
 */
using System;
using System.Runtime.InteropServices;

namespace eInventory
{

public class NetApi32
{
    /// <summary>
    /// The native function allocates bufptr itself, and whatever it returns must be released with
    /// NetApiBufferFree.
    /// </summary>
    [DllImport("netapi32", CharSet=CharSet.Unicode)]
    public static extern int NetServerEnum(
        [In, MarshalAs(UnmanagedType.LPWStr)] string servername,                // must be null
        [In] uint level,                                                        // 100 or 101
        out IntPtr bufptr,                                                      // Buffer
        [In] uint prefmaxlen,                                                   // MAX_PREFERRED_LENGTH 
        out uint entriesread,                                               // entries read
        out uint totalentries,                                              // total available entries
        [In] uint servertype,                                                   // SV_TYPE_WORKSTATION or SV_TYPE_WORKSTATION
        [In, MarshalAs(UnmanagedType.LPWStr)] string domain,                    // null for login domain
        [In, Out] ref uint resume_handle                                        // address of first entry
        );
    /// <summary>
    /// Passed as prefmaxlen so the API allocates as much as the whole list needs rather than
    /// capping the buffer.
    /// </summary>
    public const uint MAX_PREFERRED_LENGTH = 0xFFFFFFFF;	
    /// <summary>
    /// Matches the platform id field of both info structs, which is cast straight into this enum.
    /// </summary>
    public enum PlatformID : uint
    {
        PLATFORM_ID_DOS = 300,  
        PLATFORM_ID_OS2 = 400,  
        PLATFORM_ID_NT = 500,  
        PLATFORM_ID_OSF = 600,  
        PLATFORM_ID_VMS = 700 
    }
        
    /// <summary>
    /// Bit flags used as the servertype filter and reported back in sv101_type. Values can be OR-ed
    /// together, and SV_TYPE_ALL sets every bit.
    /// </summary>
    public enum ServerType : uint
    {
        SV_TYPE_ALL = 0xFFFFFFFF,  
        SV_TYPE_WORKSTATION = 0x00000001,  
        SV_TYPE_SERVER = 0x00000002,  
        SV_TYPE_SQLSERVER = 0x00000004,  
        SV_TYPE_DOMAIN_CTRL = 0x00000008,  
        SV_TYPE_DOMAIN_BAKCTRL = 0x00000010,  
        SV_TYPE_TIME_SOURCE = 0x00000020,  
        SV_TYPE_AFP = 0x00000040,  
        SV_TYPE_NOVELL = 0x00000080,  
        SV_TYPE_DOMAIN_MEMBER = 0x00000100,  
        SV_TYPE_PRINTQ_SERVER = 0x00000200,  
        SV_TYPE_DIALIN_SERVER = 0x00000400,  
        SV_TYPE_XENIX_SERVER = 0x00000800,  
        SV_TYPE_SERVER_UNIX = SV_TYPE_XENIX_SERVER,  
        SV_TYPE_NT = 0x00001000,  
        SV_TYPE_WFW = 0x00002000,  
        SV_TYPE_SERVER_MFPN = 0x00004000,  
        SV_TYPE_SERVER_NT = 0x00008000,  
        SV_TYPE_POTENTIAL_BROWSER = 0x00010000,  
        SV_TYPE_BACKUP_BROWSER = 0x00020000,  
        SV_TYPE_MASTER_BROWSER = 0x00040000,  
        SV_TYPE_DOMAIN_MASTER = 0x00080000,  
        SV_TYPE_SERVER_OSF = 0x00100000,  
        SV_TYPE_SERVER_VMS = 0x00200000,  
        SV_TYPE_WINDOWS = 0x00400000,  
        SV_TYPE_DFS = 0x00800000,  
        SV_TYPE_CLUSTER_NT = 0x01000000,  
        SV_TYPE_TERMINALSERVER = 0x02000000,  
        SV_TYPE_CLUSTER_VS_NT = 0x04000000,  
        SV_TYPE_DCE = 0x10000000,  
        SV_TYPE_ALTERNATE_XPORT = 0x20000000,  
        SV_TYPE_LOCAL_LIST_ONLY = 0x40000000,  
        SV_TYPE_DOMAIN_ENUM = 0x80000000
    }
    /// <summary>
    /// The layout must match the native level-100 record, because records are found by stepping
    /// Marshal.SizeOf of this type through the buffer. The name is a pointer into that buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SERVER_INFO_100
    {
        public uint	sv100_platform_id; 
        public IntPtr	sv100_name; 
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct SERVER_INFO_101
    {
        public uint	sv101_platform_id; 
        public IntPtr	sv101_name; 
        public uint	sv101_version_major; 
        public uint	sv101_version_minor; 
        public uint	sv101_type; 
        public IntPtr	sv101_comment;
    }
    /// <summary>
    /// Managed copy of a level-101 record. Its strings are already copied out, so it stays usable
    /// after the native buffer is freed.
    /// </summary>
    public struct ServerInfo{
        public	PlatformID Platform;
        public	string	ServerName;
        public	uint	MajorVersion;
        public	uint	MinorVersion;
        public	uint	Type;
        public	string	Comment;
    }
    /// <summary>
    /// With no arguments, the login domain (null) is searched and only SV_TYPE_SERVER entries are
    /// requested.
    /// </summary>
    public string[] GetServerName()
    {
        return GetServerName(null);
    }
    public string[] GetServerName(string domain)
    {
        return GetServerName(domain,ServerType.SV_TYPE_SERVER);
    }

    public string[] GetServerName(ServerType servtype)
    {
        return GetServerName(null,servtype);
    }
    public string[] GetServerName(string domain, ServerType stype)
    {
        string	servername = null;
        uint	level = 100;
        IntPtr	bufptr;
        uint	prefmaxlen = MAX_PREFERRED_LENGTH;
        uint	entriesread;
        uint	totalentries;
        uint	servertype = (uint)stype;
        // Starting at zero asks for the first entry. Only one call is made, so on ERROR_MORE_DATA
        // just the first batch comes back and entriesread can be less than totalentries.
        uint	resumed_handle = 0;

        int status = NetServerEnum(servername,level,out bufptr, prefmaxlen,out entriesread,out totalentries,servertype,domain, ref resumed_handle);
        // 234 (ERROR_MORE_DATA) still hands back the entries read; any other error is thrown.
        if (status != 0 && status != 234)
        {
            throw new System.ComponentModel.Win32Exception(status);
        }

        // Records are packed back to back, so record i starts at bufptr + i * size. In a 64-bit
        // process SERVER_INFO_100 is 16 bytes (a uint, padding and a pointer), so record 2 begins
        // 32 bytes in.
        Type	t = typeof(SERVER_INFO_100);
        int		size = Marshal.SizeOf(t);
        // When no entries are read, an empty array is returned.
        string[]	servs = new string[(int)entriesread];
        for (int	i = 0;i < entriesread ;i++)
        {
            // ToInt64 keeps the address arithmetic from truncating in 64-bit processes.
            IntPtr	ItemData = new IntPtr(bufptr.ToInt64() + (i * size));
            SERVER_INFO_100	servInfo= (SERVER_INFO_100)Marshal.PtrToStructure(ItemData,t);
            servs[i] = Marshal.PtrToStringUni(servInfo.sv100_name);
        }
        // Freed only after the loop, because each name pointer read above points into this buffer.
        NetApiBufferFree(bufptr);
        return servs;
    }
    /// <summary>
    /// Unlike GetServerName, the no-argument and domain-only forms ask for every type with
    /// SV_TYPE_ALL.
    /// </summary>
    public ServerInfo[] GetServerInfo()
    {
        return GetServerInfo(null,ServerType.SV_TYPE_ALL);
    }
    public ServerInfo[] GetServerInfo(string domain)
    {
        return GetServerInfo(domain,ServerType.SV_TYPE_ALL);
    }
    public ServerInfo[] GetServerInfo(ServerType servtype)
    {
        return GetServerInfo(null,servtype);
    }
    /// <summary>
    /// Same flow as GetServerName, but it reads the larger SERVER_INFO_101 records and copies every
    /// field of each.
    /// </summary>
    public ServerInfo[] GetServerInfo(string domain, ServerType stype)
    {
        string	servername = null;
        uint	level = 101;
        IntPtr	bufptr;
        uint	prefmaxlen = MAX_PREFERRED_LENGTH;
        uint	entriesread;
        uint	totalentries;
        uint	servertype = (uint)stype;
        uint	resumed_handle = 0;
        int status = NetServerEnum(servername,level,out bufptr, prefmaxlen,out entriesread,out totalentries,servertype,domain, ref resumed_handle);
        // 234 (ERROR_MORE_DATA) still hands back the entries read; any other error is thrown.
        if (status != 0 && status != 234)
        {
            throw new System.ComponentModel.Win32Exception(status);
        }
        Type	t = typeof(SERVER_INFO_101);
        int		size = Marshal.SizeOf(t);
        ServerInfo[]	serv = new ServerInfo[(int)entriesread];
        for (int	i = 0;i < entriesread ;i++)
        {
            IntPtr	ItemData = new IntPtr(bufptr.ToInt64() + (i * size));
            SERVER_INFO_101	servInfo= (SERVER_INFO_101)Marshal.PtrToStructure(ItemData,t);
            serv[i].ServerName = Marshal.PtrToStringUni(servInfo.sv101_name);
            // The raw id is cast without a range check, so a value outside PlatformID still comes
            // through as a number.
            serv[i].Platform = (PlatformID)servInfo.sv101_platform_id;
            serv[i].MajorVersion = servInfo.sv101_version_major;
            serv[i].MinorVersion = servInfo.sv101_version_minor;
            serv[i].Type = servInfo.sv101_type;
            serv[i].Comment = Marshal.PtrToStringUni(servInfo.sv101_comment);
        }
        NetApiBufferFree(bufptr);
        return serv;
    }
    [DllImport("netapi32", CharSet=CharSet.Unicode)]
    public static extern int NetServerGetInfo(
        [In, MarshalAs(UnmanagedType.LPWStr)] string servername,
        [In] uint level,                                                        // 100 or 101
        out IntPtr  bufptr                                                      // Buffer
        );

    [DllImport("netapi32")]
    public static extern int NetApiBufferFree(
        [In] IntPtr lpBuffer
        );

    /// <summary>
    /// Queries one named server at level 101. On success the fields are copied and the buffer is
    /// freed. On a nonzero return nothing is read from bufptr, the other fields keep their defaults
    /// (null name, zero platform and versions), and Comment holds the error code in decimal.
    /// Callers must therefore check ServerName rather than wait for an exception.
    /// </summary>
    public static ServerInfo NetServerGetInfo(string server)
    {
        uint				level = 101;
        IntPtr				bufptr;
        Int32				nReturn;
        Type				t = typeof(SERVER_INFO_101);
        ServerInfo			ServInfo = new ServerInfo();
        nReturn = NetServerGetInfo(server,level,out bufptr);
        if (nReturn== 0)
        {
            SERVER_INFO_101	servInfo= (SERVER_INFO_101)Marshal.PtrToStructure(bufptr,t);
            ServInfo.ServerName = Marshal.PtrToStringUni(servInfo.sv101_name);
            ServInfo.Platform = (PlatformID)servInfo.sv101_platform_id;
            ServInfo.MajorVersion = servInfo.sv101_version_major;
            ServInfo.MinorVersion = servInfo.sv101_version_minor;
            ServInfo.Type = servInfo.sv101_type;
            ServInfo.Comment = Marshal.PtrToStringUni(servInfo.sv101_comment);
            NetApiBufferFree(bufptr);
            }else{
            ServInfo.Comment = nReturn.ToString();
        }
        return ServInfo;
    }
}

}
