// Stand-in for UnityEngine.AndroidJavaObject / AndroidJavaClass (device service; there is no Java VM here): every Java call answers the default value of its type, an empty string for strings and an empty Java object for objects.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return NoJava<T>();
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return NoJava<T>();
		}

		public T GetStatic<T>(string fieldName)
		{
			return NoJava<T>();
		}

		public void Dispose()
		{
		}

		static T NoJava<T>()
		{
			if (typeof(T) == typeof(string))
				return (T)(object)string.Empty;
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject("java.lang.Object");
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
