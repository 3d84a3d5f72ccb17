/*
 * Derives the network and broadcast addresses of an IPv4 range from an address and a subnet mask,
 * then walks the addresses between them in ascending order. Callers set xIP and xSubnet, call
 * Adjust to fill xNetwork and xBroadcast, then start from GetStartAddress. After that they pass
 * each result back into GetNextAddress until it returns null at the broadcast address. xTimeout
 * and xPort are only stored here for callers.
 */
using System;
using System.Net;
using System.Windows.Forms;

namespace eInventory
{
public class AreaScope
{
	// IPアドレス
	private IPAddress vIP;
	public IPAddress xIP{
		set{vIP = value;}
		get{return vIP;}
	}
	// SubnetMask
	private IPAddress vSubnet;
	public IPAddress xSubnet{
		set{vSubnet = value;}
		get{return vSubnet;}
	}
	// タイムアウト(ミリ秒)
	private int nTimeout;
	public int xTimeout{
		set{nTimeout = value;}
		get{return nTimeout;}
	}
	// 通信用ポート番号
	private int nPort;
	public int xPort{
		set{nPort = value;}
		get{return nPort;}
	}

	// ネットアドレス
	private IPAddress vNetwork;
	public IPAddress xNetwork{
		set{vNetwork = value;}
		get{return vNetwork;}
	}

	// ブロードキャストアドレス
	private IPAddress  vBroadcast;
	public IPAddress xBroadcast{
		set{vBroadcast = value;}
		get{return vBroadcast;}
	}

	/// <summary>
	/// Needs xIP and xSubnet set first. Both builders read them, and GetStartAddress and
	/// GetNextAddress read what they produce, so this must run before either of those.
	/// </summary>
	public void Adjust(){
		// ネットワークアドレス補正
		BuildNetwork();
		// ブロードキャストアドレス補正
		BuildBroadcast();
	}

	private void BuildNetwork(){
		byte[] vByteIP;
		byte[] vNet;
		uint   target1,target2;

		// 引数バイト配列を作る
		vByteIP = vIP.GetAddressBytes();
		vNet    = vSubnet.GetAddressBytes();

		target1 = BitConverter.ToUInt32(vByteIP,0);
		target2 = BitConverter.ToUInt32(vNet,0);

		//	論理積
		target1 = target1 & target2;	
		vNetwork = new IPAddress(target1);
	}
	private void BuildBroadcast(){
		byte[] vByteIP;
		byte[] vNet;
		uint   target1,target2;

		// 引数バイト配列を作る
		vByteIP = vIP.GetAddressBytes();
		// Subnetマスクを取得
		vNet    = vSubnet.GetAddressBytes();
		// ネットワークアドレスを作る
		target1 = BitConverter.ToUInt32(vByteIP,0);
		target2 = BitConverter.ToUInt32(vNet,0);
		target1 = target1 & target2;
		// 反転
		target2 = ~target2;
		// ネットと和
		target1 = target1 | target2;
		vBroadcast = new IPAddress(target1);
	}

	/// <summary>
	/// スタート位置
	/// </summary>
	public IPAddress GetStartAddress(){
		return new IPAddress(vNetwork.GetAddressBytes());
	}

	public IPAddress GetNextAddress(IPAddress vCurrent){
		IPAddress vNext = null;
		// Reaching the broadcast address ends the walk with null.
		if (!vBroadcast.Equals(vCurrent)){
			byte[] vBytesNetwork;
			byte[] vBytesCurrent;
			byte[] vBytesBroadcast;
			vBytesNetwork   = vNetwork.GetAddressBytes();
			vBytesCurrent   = vCurrent.GetAddressBytes();
			vBytesBroadcast = vBroadcast.GetAddressBytes();

			if (vBytesBroadcast[3].Equals(vBytesCurrent[3])){
				if (vBytesBroadcast[2].Equals(vBytesCurrent[2])){
					if (vBytesBroadcast[1].Equals(vBytesCurrent[1])){
						vBytesCurrent[0]      =(byte)(vBytesCurrent[0]+1);
						vBytesCurrent[1]      =vBytesNetwork[1];
						vBytesCurrent[2]      =vBytesNetwork[2];
						vBytesCurrent[3]      =vBytesNetwork[3];
					}else{
						vBytesCurrent[1]      =(byte)(vBytesCurrent[1]+1);
						vBytesCurrent[2]      =vBytesNetwork[2];
						vBytesCurrent[3]      =vBytesNetwork[3];
					}
				}else{
					vBytesCurrent[2]      =(byte)(vBytesCurrent[2]+1);
					vBytesCurrent[3]      =vBytesNetwork[3];
				}
			}else{
				vBytesCurrent[3]      =(byte)(vBytesCurrent[3]+1);
			}
			vNext = new IPAddress(vBytesCurrent);
		}
		return vNext;
	}
	public AreaScope()
	{
	}
}
}
