// Part of the stand-in for the Unity engine: the Java bridge of Android, on a machine with no Android device (no call reaches anything: an object comes back blank, a string or an array empty, any other value as its type's default).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public T Call<T>(string methodName, params object[] args) => Blank<T>();

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public T CallStatic<T>(string methodName, params object[] args) => Blank<T>();
		public T Get<T>(string fieldName) => Blank<T>();
		public T GetStatic<T>(string fieldName) => Blank<T>();

		internal static T Blank<T>()
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(string.Empty);
			if (typeof(T) == typeof(string))
				return (T)(object)string.Empty;
			if (typeof(T).IsArray)
				return (T)(object)Array.CreateInstance(typeof(T).GetElementType(), 0);
			return default;
		}
		public IntPtr GetRawObject() => IntPtr.Zero;

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	public static class AndroidJNIHelper
	{
		public static T ConvertFromJNIArray<T>(IntPtr array) => AndroidJavaObject.Blank<T>();
	}
}
