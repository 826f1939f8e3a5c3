// Part of the engine's stand-in (UnityEngine AndroidJNI): AndroidJavaClass/AndroidJavaObject as a device with no other apps installed.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public sealed class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		internal readonly string m_className;

		internal AndroidJavaObject(string className) { m_className = className; }

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			object value = null;
			if (m_className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") value = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
			else if (m_className == "android.content.Intent" && fieldName == "ACTION_VIEW") value = "android.intent.action.VIEW";
			else throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field \"" + fieldName + "\" in class " + m_className);
			return (FieldType)value;
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			object value = null;
			switch (m_className + "." + methodName)
			{
				case "com.unity3d.player.UnityPlayerActivity.getPackageManager": value = new AndroidJavaObject("android.content.pm.PackageManager"); break;
				case "com.unity3d.player.UnityPlayerActivity.getContentResolver": value = new AndroidJavaObject("android.content.ContentResolver"); break;
				// No other app is installed: there is no launch intent for any package.
				case "android.content.pm.PackageManager.getLaunchIntentForPackage": value = null; break;
				default: throw new AndroidJavaException("java.lang.NoSuchMethodError: no method \"" + methodName + "\" in class " + m_className);
			}
			return (ReturnType)value;
		}

		public void Call(string methodName, params object[] args)
		{
			if (m_className == "com.unity3d.player.UnityPlayerActivity" && methodName == "startActivity")
			{
				// The intent names an app that is not installed.
				throw new AndroidJavaException("android.content.ActivityNotFoundException: No Activity found to handle Intent");
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no method \"" + methodName + "\" in class " + m_className);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			object value = null;
			switch (m_className + "." + methodName)
			{
				// The Uri keeps nothing of the parsed string, unlike Android's, which holds it.
				case "android.net.Uri.parse": value = new AndroidJavaObject("android.net.Uri"); break;
				case "android.provider.Settings$Secure.getString":
					value = args.Length > 1 && (args[1] as string) == "android_id" ? AndroidId() : null;
					break;
				default: throw new AndroidJavaException("java.lang.NoSuchMethodError: no static method \"" + methodName + "\" in class " + m_className);
			}
			return (ReturnType)value;
		}

		// The device's id: 16 hex digits, stable for this machine and user.
		static string AndroidId()
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
			return Convert.ToHexString(hash, 0, 8).ToLowerInvariant();
		}

		/// <summary>
		/// Releases nothing: there is no Java side here, unlike Unity, where Dispose frees the Java
		/// reference.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
