// Stand-in for UnityEngine's AndroidJavaObject/AndroidJavaClass (calls accepted and ignored), SystemInfo and TextAnchor.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public void CallStatic(string methodName, params object[] args) { }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Gives the operating system's version string, not a device model as Unity does.
		/// </summary>
		public static string deviceModel => Environment.OSVersion.VersionString;
	}

	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
	}
}
