// Stand-in for the Unity engine: UnityEngine.MonoBehaviour (coroutines, Invoke) and the script lifecycle.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal bool m_awoken, m_started, m_onEnabled;

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutineNamed(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo m = Messages.Find(GetType(), methodName, value == null ? 0 : 1) ?? Messages.Find(GetType(), methodName, 1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			IEnumerator routine;
			try { routine = (IEnumerator)m.Invoke(this, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
			return StartCoroutineNamed(routine, methodName);
		}
		Coroutine StartCoroutineNamed(IEnumerator routine, string methodName) {
			if (routine == null) return null;
			if (destroyed || gameObject == null || !gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (gameObject != null ? gameObject.name : "") + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(IEnumerator routine) {
			foreach (Coroutine c in Engine.coroutines.ToArray()) if (c.owner == (object)this && c.routine == routine) c.Stop();
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == (object)this) routine.Stop(); }
		public void StopCoroutine(string methodName) {
			foreach (Coroutine c in Engine.coroutines.ToArray()) if (c.owner == (object)this && c.methodName == methodName) c.Stop();
		}
		public void StopAllCoroutines() {
			foreach (Coroutine c in Engine.coroutines.ToArray()) if (c.owner == (object)this) c.Stop();
		}

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
		/// <summary>
		/// No check on repeatRate here, while Unity throws a UnityException when the rate is
		/// nonzero and not above 0.00001; both accept 0 for a single call.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Engine.invokes.Add(new InvokeEntry { owner = this, method = methodName, time = Time.time + time, repeat = repeatRate });
		}
		public void CancelInvoke() { Engine.invokes.RemoveAll(e => e.owner == (object)this); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(e => e.owner == (object)this && e.method == methodName); }
		public bool IsInvoking() { return Engine.invokes.Exists(e => e.owner == (object)this); }
		public bool IsInvoking(string methodName) { return Engine.invokes.Exists(e => e.owner == (object)this && e.method == methodName); }
	}

	// Awake/OnEnable/OnDisable as objects are added, activated, deactivated and destroyed.
	internal static class Lifecycle {
		internal static void AwakeAndEnable(MonoBehaviour b) {
			if (b.destroyed) return;
			if (!b.m_awoken) {
				b.m_awoken = true;
				Engine.behaviours.Add(b);
				Messages.Call(b, "Awake");
			}
			if (b.m_enabled && !b.destroyed && b.gameObject.activeInHierarchy) Enable(b);
		}
		internal static void Enable(MonoBehaviour b) {
			if (b.m_onEnabled) return;
			b.m_onEnabled = true;
			Messages.Call(b, "OnEnable");
		}
		internal static void Disable(MonoBehaviour b) {
			if (!b.m_onEnabled) return;
			b.m_onEnabled = false;
			Messages.Call(b, "OnDisable");
		}
		// The active-in-hierarchy state of go's tree changed to `now`.
		internal static void HierarchyChanged(GameObject go, bool now) {
			List<GameObject> tree = new List<GameObject>();
			Collect(go, tree);
			foreach (GameObject g in tree) {
				if (g.activeInHierarchy != now) continue;
				foreach (Component c in g.m_components.ToArray()) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || b.destroyed) continue;
					if (now) AwakeAndEnable(b);
					else {
						Disable(b);
						foreach (Coroutine co in Engine.coroutines.ToArray()) if (co.owner == (object)b) co.Stop();
					}
				}
			}
		}
		static void Collect(GameObject go, List<GameObject> into) {
			into.Add(go);
			foreach (Transform t in go.transform.m_children.ToArray()) if (t.gameObject.m_active) Collect(t.gameObject, into);
		}
	}
}
