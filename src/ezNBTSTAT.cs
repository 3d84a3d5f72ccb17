/*
 * Sends one NBT query to UDP port 137 of a single IPv4 host and reads name entries from the reply,
 * exposing a group name as Domain and a unique name as Computer. Execute marshals a header struct
 * and a question struct into a byte array, sends it, and waits up to the given timeout for one
 * reply. It passes that reply to AnalyzePacket, which checks bounds and response flags before
 * handing the record data to GetValue. Every failure, including a timeout, is caught and printed
 * to the console, and the call returns false.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace eInventory
{

internal class ezNBTSTAT
{
	# region NBTヘッダ構造体
	/// <summary>
	/// Pack=1 keeps these six ushorts at exactly 12 bytes. Fields are stored byte-swapped with
	/// Htons so they go out in network order.
	/// </summary>
	[StructLayout(LayoutKind.Sequential,Pack=1)]
		private struct NBTHeader {
		public	ushort	identification;	    // Transaction ID
		public	ushort	flags;			    // Flags
		public	ushort	qd_count;		    // Questions
		public	ushort	an_count;		    // Answer RRs
		public	ushort	ns_count;	        // Author RRs
		public	ushort	ar_count;		    // Additional RRs
	}
	# endregion
	# region QNセクション構造体
	/// <summary>
	/// With no CharSet the string is marshaled as 33 single bytes, so the struct is 1 + 33 + 2 + 2
	/// = 38 bytes. The 32-character name is followed by a zero byte.
	/// </summary>
	[StructLayout(LayoutKind.Sequential,Pack=1)]
		private struct QNSection {
		public byte		name_len;		    // Name Length
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=33)]
			public string	name;		        // Name
		public	ushort	qtype;			    // Type
		public	ushort	qclass;	            // Class
	}
	#endregion
	#region リソースレコード構造体
	/// <summary>
	/// Same name layout as QNSection plus TTL and data length, 44 bytes in all. AnalyzePacket skips
	/// exactly this many bytes before the record data.
	/// </summary>
	[StructLayout(LayoutKind.Sequential,Pack=1)]
		private struct ResourceRecord {
		public byte		name_len;		    // Name Length
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=33)]
			public string	name;		        // Name
		public	ushort	qtype;			    // Type
		public	ushort	qclass;			    // Class
		public	uint	ttl;			    // TTL
		public	ushort	rdata_len;			// rdata length
	}
	#endregion
	//ドメイン名格納変数
	private string	m_strDomain = string.Empty;
	//コンピュータ名格納変数
	private string	m_strComputer = string.Empty;
	//取得したドメイン名
	public	string	Domain{
		get{return m_strDomain;}
	}
	//取得したコンピュータ名
	public	string	Computer{
		get{return m_strComputer;}
	}
	public ezNBTSTAT()
	{
	}
	public unsafe bool Execute(string ipAddress, int nMilliseconds)
	{
		bool bResult = false;
		// Cleared first so a failed call never leaves the previous host's names behind.
		m_strDomain = string.Empty;			//初期化
		m_strComputer = string.Empty;		//初期化
		//	ID作成
		ushort	identification;
		System.Random	random = new Random();
		// The upper bound of Next is exclusive, so the ID ranges from 0 to 65534.
		identification = (ushort)random.Next(0, ushort.MaxValue);
		//	NBTヘッダ構築
		NBTHeader header = new NBTHeader();
		header.identification	= Htons(identification);	//	ID
		header.qd_count			= Htons(1);					//	Questions = 1
		int nHeaderSize = Marshal.SizeOf(header);

		//	QNセクション構築
		QNSection qn = new QNSection();
		qn.name = "CKAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA";
		// name_len is 32, the character count, not the 33-byte field size.
		qn.name_len	= Convert.ToByte(qn.name.Length);
		qn.qtype	= Htons(0x21);
		qn.qclass	= Htons(0x01);
		int nQNSectionSize = Marshal.SizeOf(qn);
		// パケット作成
		byte[] vSendData = new Byte[nHeaderSize + nQNSectionSize];    
		// The array is pinned so StructureToPtr can write the header at offset 0 and the question
		// right after it, giving a 50-byte request.
		fixed (byte* pDestination = vSendData){		
			// ヘッダ格納
			Marshal.StructureToPtr(header,(IntPtr)pDestination,true);
			// 問い合わせ部格納
			Marshal.StructureToPtr(qn,(IntPtr)(pDestination + nHeaderSize),true);
		}
		try{
			//ポート番号
			int nPort =137;
			// Socket生成
			using (Socket s = new System.Net.Sockets.Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp)){
				// 送信先情報作成
				IPEndPoint ipPeer = new System.Net.IPEndPoint(IPAddress.Parse(ipAddress),nPort);
				// タイムアウト時間格納
				s.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.ReceiveTimeout,nMilliseconds);
				// 送信
				int	nSize = s.SendTo(vSendData, vSendData.Length, SocketFlags.None, ipPeer);
				// A reply is awaited only if the whole request was sent. The receive throws
				// SocketException once the timeout set above passes.
				if (nSize==vSendData.Length){
					//受信
					EndPoint	ep = ipPeer;
					byte[]		recv = new byte[4096];
					int	nReceive = s.ReceiveFrom( recv, ref ep);
					// 受信データ解析
					if (nReceive>0){
						bResult = AnalyzePacket(recv,nReceive);
					}
				}
			}
		}catch(Exception ex)
        {
            Console.WriteLine(ex.ToString());
        }
		return bResult;
	}
	/// <summary>
	/// Each section is length-checked against nLength before it is read, and a failed check throws
	/// a plain Exception that the catch turns into false. When GetValue finds no match, it sets
	/// Domain or Computer to null, yet the result is still true once the record data is copied.
	/// </summary>
	public unsafe bool AnalyzePacket(byte[] vData,int nLength)
	{
		bool bResult = false;
		try{
			if (nLength>0){
				//	ヘッダのサイズ取得
				NBTHeader header = new NBTHeader();
				int nNBTHeaderSize = Marshal.SizeOf(header);
				//	QNセクションのサイズ取得
				QNSection qn = new QNSection();
				int nQNSectionSize = Marshal.SizeOf(qn);
				//	リソースレコードのサイズ取得
				ResourceRecord	rr = new ResourceRecord();
				int nRRSize = Marshal.SizeOf(rr);

				byte[]	data = null;
				int		nPos = 0;
				// 受信データ取得
				fixed (byte* pDestination = vData)
				{
					//	パケットが正しいか？
					if (nPos + nNBTHeaderSize > nLength)
					{
						throw new System.Exception();
					}
					//	ヘッダ取得
					header = (NBTHeader)Marshal.PtrToStructure((IntPtr)pDestination, typeof(NBTHeader));
					nPos += nNBTHeaderSize;
					//	応答パケットか？
					int	rcode  = Htons(header.flags) & 0xf;
					int	qrbit  = Htons(header.flags) >> 15;
					if (rcode != 0) 
					{
						throw new System.Exception();
					}
					if (qrbit != 1)
					{
						throw new System.Exception();
					}
					if (Htons(header.an_count)<1)
					{
						throw new System.Exception();
					}
					// QNセクションをスキップ
					for (int	idx = 0;idx<Htons(header.qd_count);idx++)
					{
						//パケットが正しいか？
						if (nPos + nQNSectionSize > nLength)
						{
							throw new System.Exception();
						}
						//	QNセクションを取得
						qn = (QNSection)Marshal.PtrToStructure((IntPtr)(pDestination + nPos), typeof(QNSection));
						nPos += nQNSectionSize;
					}
					//	NBTセクション取得
					//パケットが正しいか？
					if (nPos + nRRSize > nLength)
					{
						throw new System.Exception();
					}
					//	リソースレコードを取得
					rr = (ResourceRecord)Marshal.PtrToStructure((IntPtr)(pDestination + nPos), typeof(ResourceRecord));
					nPos += nRRSize;
					//	RDATAサイズ取得
					int nRRDataSize = Htons(rr.rdata_len);

					//	nodename数とdata取得
					//パケットが正しいか？
					if (nPos + nRRDataSize > nLength)
					{
						throw new System.Exception();
					}
					data = new byte[nRRDataSize];
					Marshal.Copy((IntPtr)(pDestination + nPos),data,0,nRRDataSize);
					//	ドメイン取得
					GetValue(data, out m_strDomain,0);
					GetValue(data, out m_strComputer,1);
					bResult = true;
				}
			}
		}catch(Exception ex)
        {

            Console.WriteLine(ex.ToString());
        }
		return bResult;
	}
	/// <summary>
	/// vData[0] is the entry count, and 18-byte entries follow from offset 1. Each entry holds 15
	/// name bytes, a suffix byte at +15 and a flag byte at +16, whose 0x80 bit marks a group entry.
	/// So entry 2 starts at 37 and its suffix is at 52. strValue stays null when nothing matches.
	/// </summary>
	public bool GetValue(byte[] vData, out string strValue,int mode)
	{
		strValue = null;
		int nCount = Convert.ToInt32(vData[0]);
		int	nPos = 1;
		bool bResult = false;
		for (int idx = 0 ; idx < nCount ; nPos+=18, idx++)
		{
			byte	nCode = vData[nPos+15];
			byte	nFlag = vData[nPos+16];
			if (mode==0){
				// Finding of <1E> GROUP
				if ((nFlag & 0x80) == 0 || nCode != 0x1e)	
					continue;	
				bResult = true;
				break;
			}else if (mode==1){
				//Finding of <00> UNIQUE
				if ((nFlag & 0x80) == 0 && nCode == 0 )
				{	
					bResult = true;
					break;
				}
			}
		}
		if (bResult)
		{
			byte[] work = new byte[15];
			Array.Copy(vData, nPos, work, 0, 15);
			// The 15 name bytes are decoded as Shift_JIS and cut at the first space. A space at
			// index 0 leaves the string whole.
			strValue = Encoding.GetEncoding("Shift_JIS").GetString(work);
			int	nIndex = strValue.IndexOf(' ');
			if (nIndex>0)
			{
				strValue = strValue.Substring(0,nIndex);
			}
		}
		return bResult;
	}
	/// <summary>
	/// Swaps the two bytes unconditionally, so 0x0021 becomes 0x2100. Applying it twice restores
	/// the value, so it both encodes outgoing fields and decodes incoming ones.
	/// </summary>
	public static ushort Htons(ushort n)
	{
		return (ushort)((n << 8) + (n >> 8));
	}
}
}
