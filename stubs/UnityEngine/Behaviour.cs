// Stand-in for the Unity engine: UnityEngine.Behaviour (enabled flag, OnEnable/OnDisable).
namespace UnityEngine {
	public class Behaviour : Component {
		internal bool m_enabled = true;
		public bool enabled {
			get { return m_enabled; }
			set {
				if (m_enabled == value) return;
				m_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb == null || destroyed || gameObject == null || !mb.m_awoken || !gameObject.activeInHierarchy) return;
				if (value) Lifecycle.Enable(mb); else Lifecycle.Disable(mb);
			}
		}
		public bool isActiveAndEnabled { get { return m_enabled && gameObject != null && gameObject.activeInHierarchy; } }
	}
}
