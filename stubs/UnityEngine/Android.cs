// Stand-in for the Unity engine: the Android bridge (AndroidJavaObject/Class/Proxy, raw JNI), answered by Engine.JavaClasses.
using System;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine {
	public interface IJavaClass {
		object New(object[] args);
		object CallStatic(string method, object[] args);
		object GetStatic(string field);
		object Call(object instance, string method, object[] args);
	}

	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable {
		readonly string m_className;
		readonly IJavaClass m_class;
		readonly object m_instance;
		static readonly HashSet<string> s_missing = new HashSet<string>();

		public AndroidJavaObject(string className, params object[] args) {
			m_className = className;
			// An unregistered class gets no instance and raises no error, and each missing member
			// is only logged once. Unity throws when the Java class cannot be found.
			m_class = Lookup(className);
			if (m_class != null) m_instance = m_class.New(Unwrap(args));
		}
		// Stub-only: how a handler hands back a Java object (its class and its state).
		public AndroidJavaObject(IJavaClass cls, object instance) { m_class = cls; m_instance = instance; m_className = cls != null ? cls.GetType().Name : "java.lang.Object"; }
		internal AndroidJavaObject(string className, bool isClass) { m_className = className; m_class = Lookup(className); }

		// Stub-only: the handler's state for this object.
		public object Instance { get { return m_instance; } }

		static IJavaClass Lookup(string className) {
			IJavaClass c;
			if (Engine.JavaClasses != null && Engine.JavaClasses.TryGetValue(className, out c)) return c;
			return null;
		}
		void Missing(string member) {
			lock (s_missing) if (!s_missing.Add(m_className + "." + member)) return;
			Debug.Log("AndroidJavaObject: no stand-in for " + m_className + "." + member);
		}

		public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return Convert<T>(Invoke(methodName, args)); }
		public void CallStatic(string methodName, params object[] args) { InvokeStatic(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Convert<T>(InvokeStatic(methodName, args)); }
		public T GetStatic<T>(string fieldName) {
			if (m_class == null) { Missing(fieldName); return default(T); }
			return Convert<T>(m_class.GetStatic(fieldName));
		}
		// An instance field: a field or property of the handler's state, else a call named like the field.
		public T Get<T>(string fieldName) {
			if (m_instance != null) {
				Type t = m_instance.GetType();
				FieldInfo f = t.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) return Convert<T>(f.GetValue(m_instance));
				PropertyInfo p = t.GetProperty(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (p != null) return Convert<T>(p.GetValue(m_instance, null));
			}
			return Call<T>(fieldName);
		}
		public void Set<T>(string fieldName, T val) {
			if (m_instance != null) {
				FieldInfo f = m_instance.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) { f.SetValue(m_instance, val); return; }
			}
			Missing(fieldName);
		}
		/// <summary>
		/// Each call stores the object under a new handle number, and raw object and class handles
		/// are the same. Unity returns separate JNI references.
		/// </summary>
		public IntPtr GetRawObject() { return JniHandles.Add(this); }
		public IntPtr GetRawClass() { return JniHandles.Add(this); }
		/// <summary>
		/// This does nothing. Unity's Dispose releases the Java reference the object holds.
		/// </summary>
		public void Dispose() { }

		internal object Invoke(string methodName, object[] args) {
			if (m_class == null) {
				if (methodName == "toString" && m_instance != null) return m_instance.ToString();
				Missing(methodName);
				return null;
			}
			return m_class.Call(m_instance, methodName, Unwrap(args));
		}
		object InvokeStatic(string methodName, object[] args) {
			if (m_class == null) { Missing(methodName); return null; }
			return m_class.CallStatic(methodName, Unwrap(args));
		}
		// An AndroidJavaObject argument reaches the handler as its state; a proxy as itself.
		static object[] Unwrap(object[] args) {
			if (args == null) return new object[0];
			object[] r = new object[args.Length];
			for (int i = 0; i < args.Length; i++) r[i] = args[i] is AndroidJavaObject ? ((AndroidJavaObject)args[i]).m_instance : args[i];
			return r;
		}
		internal static T Convert<T>(object v) {
			if (v == null) return default(T);
			if (v is T) return (T)v;
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject((IJavaClass)null, v);
			if (v is AndroidJavaObject) v = ((AndroidJavaObject)v).m_instance;
			if (v == null) return default(T);
			if (typeof(T) == typeof(string)) return (T)(object)v.ToString();
			return (T)System.Convert.ChangeType(v, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className, true) { }
	}

	public class AndroidJavaProxy {
		public readonly AndroidJavaClass javaInterface;
		public AndroidJavaProxy(string javaInterface) { this.javaInterface = new AndroidJavaClass(javaInterface); }
		public AndroidJavaProxy(AndroidJavaClass javaInterface) { this.javaInterface = javaInterface; }

		// The Java side calls back here; the C# method of that name runs on the main loop.
		public virtual AndroidJavaObject Invoke(string methodName, object[] args) {
			// Unity runs proxy methods on the calling Java thread and returns their result. Here a
			// call from another thread is queued for the main loop, and null is returned at once.
			if (!Engine.IsMainThread) { Engine.Post(() => Invoke(methodName, args)); return null; }
			args = args ?? new object[0];
			foreach (MethodInfo m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				ParameterInfo[] ps = m.GetParameters();
				if (m.Name != methodName || ps.Length != args.Length) continue;
				object[] a = new object[args.Length];
				for (int i = 0; i < a.Length; i++) {
					Type pt = ps[i].ParameterType;
					a[i] = args[i] == null || pt.IsInstanceOfType(args[i]) ? args[i] : pt.IsEnum ? Enum.ToObject(pt, args[i]) : System.Convert.ChangeType(args[i], pt, System.Globalization.CultureInfo.InvariantCulture);
				}
				object r;
				try { r = m.Invoke(this, a); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
				return r == null ? null : r as AndroidJavaObject ?? new AndroidJavaObject((IJavaClass)null, r);
			}
			Debug.LogError("AndroidJavaProxy: " + GetType().Name + " has no method " + methodName + " with " + args.Length + " arguments");
			return null;
		}
		public virtual AndroidJavaObject Invoke(string methodName, AndroidJavaObject[] javaArgs) {
			object[] a = new object[javaArgs == null ? 0 : javaArgs.Length];
			for (int i = 0; i < a.Length; i++) a[i] = javaArgs[i] != null ? javaArgs[i].Instance : null;
			return Invoke(methodName, a);
		}
	}

	public struct jvalue {
		public bool z; public sbyte b; public char c; public short s; public int i; public long j; public float f; public double d; public IntPtr l;
	}

	// Raw JNI handles stand for objects and method names kept here.
	internal static class JniHandles {
		static readonly Dictionary<long, object> s_objects = new Dictionary<long, object>();
		static long s_next;
		internal static IntPtr Add(object o) {
			if (o == null) return IntPtr.Zero;
			lock (s_objects) { s_objects[++s_next] = o; return new IntPtr(s_next); }
		}
		internal static object Get(IntPtr p) {
			object o;
			lock (s_objects) return s_objects.TryGetValue(p.ToInt64(), out o) ? o : null;
		}
	}

	public static class AndroidJNIHelper {
		/// <summary>
		/// The class and signature are ignored because the handle carries only the name, so
		/// overloads cannot be told apart as they are in Unity's lookup.
		/// </summary>
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) { return JniHandles.Add(methodName); }
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName) { return JniHandles.Add(methodName); }
		public static jvalue[] CreateJNIArgArray(object[] args) {
			jvalue[] r = new jvalue[args.Length];
			// Every argument, primitives included, goes into the object slot l. Unity fills the
			// slot that matches each argument's type.
			for (int i = 0; i < args.Length; i++) r[i].l = JniHandles.Add(args[i]);
			return r;
		}
	}

	public static class AndroidJNI {
		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) {
			AndroidJavaObject target = JniHandles.Get(obj) as AndroidJavaObject;
			string method = JniHandles.Get(methodID) as string;
			if (target == null || method == null) return IntPtr.Zero;
			object[] a = new object[args.Length];
			for (int i = 0; i < a.Length; i++) a[i] = JniHandles.Get(args[i].l);
			return JniHandles.Add(target.Invoke(method, a));
		}
	}
}
