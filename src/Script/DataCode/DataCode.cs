using System;
using System.Net.NetworkInformation;

class DataCode
{

	// holder for singleton pattern
	static private DataCode datacode = null;

	public DataCode ()
	{
	}

	static public DataCode GetInstance() {
		if (datacode == null) {
			datacode = new DataCode();
		}
		return datacode;
	}

	public string CreataData(){
		string uiMac = string.Empty;
		return uiMac;
	}

	public string GetMarcAddress(){
		//获取网卡硬件地址  
		string mac = string.Empty;
		#if UNITY_ANDROID
		mac = Device.GetMacAddress();
		#else  
			//实例化网卡  
			NetworkInterface[] nis = NetworkInterface.GetAllNetworkInterfaces();  
			foreach (NetworkInterface ni in nis)  
			{  
				mac = ni.GetPhysicalAddress().ToString();  
				break;  
			}  
		#endif  
		return mac;  
	}

	public static string Bytes2HexString(byte[] b)  
	{  
		string ret = "";  
		return ret;  
	}  
	
	private static byte[] GetBytes(string str)
	{
		byte[] bytes = new byte[str.Length * 2];
		System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
		return bytes;
	}
}
