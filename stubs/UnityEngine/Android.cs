// Stand-in for the Unity engine: the Android Java bridge. There is no Java VM here: calls do nothing and answer default values
// (an object-typed answer is another inert AndroidJavaObject, so call chains run through).
using System;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }

		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return Answer<T>(); }
		public T GetStatic<T>(string fieldName) { return Answer<T>(); }
		public void Dispose() { }

		static T Answer<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("java.lang.Object") : default; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class AndroidJNI
	{
		public static IntPtr FindClass(string name) { return IntPtr.Zero; }
		public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig) { return IntPtr.Zero; }
		public static int GetStaticIntField(IntPtr clazz, IntPtr fieldID) { return 0; }
	}
}
