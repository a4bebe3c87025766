/*
 * Converts dotted four-part versions to and from a uint, with one byte per part and the most
 * significant part first.
 */
using System;
using UnityEngine;

public class VersionProcess
{
	public VersionProcess()
	{
	}

	internal static void LogVersion(int _ver)
	{
		byte[] bytes = BitConverter.GetBytes(_ver);
		string str = string.Format("{0}.{1}.{2}.{3}", new object[]
		{
			bytes[3],
			bytes[2],
			bytes[1],
			bytes[0]
		});
		Debug.LogError(str);
		Debug.LogError(string.Format("{0,4:X}  {1}", _ver, _ver));
	}

	internal static uint ParseVersion(string txt_ver)
	{
		string[] array = txt_ver.Split(new char[]
		{
			'.'
		});
		// Each part is cut to a byte, so 300 becomes 44, and fewer than four parts throw.
		byte b = (byte)int.Parse(array[0]);
		byte b2 = (byte)int.Parse(array[1]);
		byte b3 = (byte)int.Parse(array[2]);
		byte b4 = (byte)int.Parse(array[3]);
		return (uint)b << 24 | (uint)b2 << 16 | (uint)b3 << 8 | (uint)b4;
	}

	internal static string OffsetVersion(string txt_ver, uint count)
	{
		uint num = VersionProcess.ParseVersion(txt_ver);
		num += count;
		byte[] bytes = BitConverter.GetBytes(num);
		string result = string.Format("{0}.{1}.{2}.{3}", new object[]
		{
			bytes[3],
			bytes[2],
			bytes[1],
			bytes[0]
		});
		return result;
	}
}
