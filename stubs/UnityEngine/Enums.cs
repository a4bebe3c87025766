// Part of the stand-in for the Unity engine: enumerations (the values the game uses, numbered as the engine numbers them).
namespace UnityEngine
{
	public enum KeyCode { Backspace = 8, Return = 13, Escape = 27 }
	public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum SystemLanguage { English = 10, Russian = 30, Unknown = 40 }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }
	public enum CameraClearFlags { SolidColor = 2, Depth = 3 }
	public enum EventType { Repaint = 7, Layout = 8 }
	public enum ForceMode { Force = 0, Impulse = 1 }
	public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
	}
}
