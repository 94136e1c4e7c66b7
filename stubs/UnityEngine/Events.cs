// Stand-in for the Unity engine: UnityEngine.Events (src imports the namespace; a plain event list).
using System.Collections.Generic;
namespace UnityEngine.Events {
	public delegate void UnityAction();
	public class UnityEvent {
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.Remove(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
	}
}
