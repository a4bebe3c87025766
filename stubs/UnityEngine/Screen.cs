// Part of the stand-in for the Unity engine: the screen and the machine the game runs on.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// Fixed defaults that code may set; Unity's width and height are read-only and report the
		/// real screen or window size.
		/// </summary>
		public static int width { get; set; } = 800;
		public static int height { get; set; } = 480;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.NeverSleep;
	}

	// This machine's values; it has no graphics device.
	public static class SystemInfo
	{
		static string machineId => File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;

		public static string deviceUniqueIdentifier => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(machineId))).ToLowerInvariant();
		public static string deviceModel => Environment.MachineName;
		public static string operatingSystem => RuntimeInformation.OSDescription;
		public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
		public static int processorCount => Environment.ProcessorCount;
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
		public static int graphicsDeviceID => 0;
		public static int graphicsDeviceVendorID => 0;
		public static string graphicsDeviceName => "Null Device";
		public static string graphicsDeviceVendor => "";
		public static string graphicsDeviceVersion => "";
		public static int graphicsMemorySize => 0;
		public static int graphicsPixelFillrate => 0;
		public static int graphicsShaderLevel => 0;
		public static bool supportsImageEffects => false;
		public static bool supportsRenderTextures => false;
		public static bool supportsShadows => false;
		public static bool supportsVertexPrograms => false;
	}

	public static class StackTraceUtility
	{
		public static string ExtractStackTrace() => new System.Diagnostics.StackTrace(1, true).ToString();
	}
}
