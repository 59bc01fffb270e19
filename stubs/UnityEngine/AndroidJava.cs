// Stand-in for the Unity engine: the Java bridge (AndroidJavaClass/Object, AndroidJNI) by reflection on C# types named as the Java classes.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	// A missing class or method, or an exception in the call, leaves a pending JNI exception and the call returns the default.
	public static class AndroidJNI
	{
		internal static string pendingException;
		private static bool scanned;

		/// <summary>
		/// Always returns 0 without attaching anything; in Unity this attaches the current thread
		/// to the Java VM.
		/// </summary>
		public static int AttachCurrentThread() { return 0; }
		public static IntPtr ExceptionOccurred() { return pendingException != null ? new IntPtr(1) : IntPtr.Zero; }
		public static void ExceptionClear() { pendingException = null; }

		internal static void Raise(string what)
		{
			pendingException = what;
			Debug.LogError("JNI exception: " + what);
		}

		internal static Type FindClass(string name)
		{
			Type t = Search(name);
			if (t == null && !scanned)
			{
				// the stand-in assemblies beside the program may not be loaded yet
				scanned = true;
				foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
					try { Assembly.Load(new AssemblyName(Path.GetFileNameWithoutExtension(file))); } catch (Exception) { }
				t = Search(name);
			}
			if (t == null) Raise("java.lang.ClassNotFoundException: " + name);
			return t;
		}

		private static Type Search(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t != null) return t;
			}
			return null;
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		internal Type type;
		internal object instance;

		protected AndroidJavaObject() { }
		internal AndroidJavaObject(object instance) { this.instance = instance; type = instance.GetType(); }

		public AndroidJavaObject(string className, params object[] args)
		{
			type = AndroidJNI.FindClass(className);
			if (type == null) return;
			object[] a = Unwrap(args);
			ConstructorInfo c = (ConstructorInfo)Pick(type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance), null, a);
			if (c != null) instance = Invoke(() => c.Invoke(Convert(c.GetParameters(), a)));
			else AndroidJNI.Raise("java.lang.NoSuchMethodError: <init> in " + className);
		}

		public void CallStatic(string methodName, params object[] args) { CallStatic<object>(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(CallMethod(methodName, args)); }

		public T GetStatic<T>(string fieldName)
		{
			if (type == null) { AndroidJNI.Raise("java.lang.NullPointerException"); return default(T); }
			const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
			FieldInfo f = type.GetField(fieldName, flags);
			if (f != null) return Wrap<T>(f.GetValue(null));
			PropertyInfo p = type.GetProperty(fieldName, flags);
			if (p != null) return Wrap<T>(Invoke(() => p.GetValue(null)));
			AndroidJNI.Raise("java.lang.NoSuchFieldError: " + fieldName + " in " + type.FullName);
			return default(T);
		}

		/// <summary>
		/// Does nothing here; in Unity, Dispose releases the global reference to the Java object.
		/// </summary>
		public void Dispose() { }

		private object CallMethod(string name, object[] args)
		{
			if (type == null) { AndroidJNI.Raise("java.lang.NullPointerException"); return null; }
			object[] a = Unwrap(args);
			MethodInfo m = (MethodInfo)Pick(type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static), name, a);
			if (m != null) return Invoke(() => m.Invoke(null, Convert(m.GetParameters(), a)));
			AndroidJNI.Raise("java.lang.NoSuchMethodError: " + name + " in " + type.FullName);
			return null;
		}

		private static object Invoke(Func<object> call)
		{
			// An exception thrown inside the called method is logged and left pending, and the
			// call returns null or the default. Unity instead throws an AndroidJavaException into
			// the calling C# code.
			try { return call(); }
			catch (TargetInvocationException e) { AndroidJNI.Raise(e.InnerException.ToString()); return null; }
		}

		private static object[] Unwrap(object[] args)
		{
			object[] a = (object[])(args ?? new object[0]).Clone();
			for (int i = 0; i < a.Length; i++)
				if (a[i] is AndroidJavaObject) a[i] = ((AndroidJavaObject)a[i]).instance;
			return a;
		}

		// The method of that name whose parameters take the arguments as they are, else with numbers converted.
		private static MethodBase Pick(MethodBase[] candidates, string name, object[] a)
		{
			for (int pass = 0; pass < 2; pass++)
				foreach (MethodBase m in candidates)
					if ((name == null || m.Name == name) && Fits(m.GetParameters(), a, pass == 1)) return m;
			return null;
		}

		private static bool Fits(ParameterInfo[] ps, object[] a, bool convert)
		{
			if (ps.Length != a.Length) return false;
			for (int i = 0; i < a.Length; i++)
			{
				Type p = ps[i].ParameterType;
				if (a[i] == null ? p.IsValueType : !p.IsInstanceOfType(a[i]) && !(convert && p.IsPrimitive && a[i].GetType().IsPrimitive))
					return false;
			}
			return true;
		}

		private static object[] Convert(ParameterInfo[] ps, object[] a)
		{
			for (int i = 0; i < a.Length; i++)
				if (a[i] != null && !ps[i].ParameterType.IsInstanceOfType(a[i])) a[i] = System.Convert.ChangeType(a[i], ps[i].ParameterType);
			return a;
		}

		private static T Wrap<T>(object result)
		{
			if (result == null) return default(T);
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(result);
			if (result is T) return (T)result;
			return (T)System.Convert.ChangeType(result, typeof(T));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { type = AndroidJNI.FindClass(className); }
	}
}
