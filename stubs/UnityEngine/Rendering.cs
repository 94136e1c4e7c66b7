// Stand-in for the Unity engine: rendering (renderers, cameras, lights, projectors, materials, shaders); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Renderer : Component {
		Material m_shared, m_instance;
		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		// A renderer of missing prefab data had a material there: a blank one stands for it.
		public Material sharedMaterial {
			get { if (m_shared == null && gameObject != null && gameObject.m_placeholder) m_shared = new Material((Shader)null) { name = gameObject.name }; return m_shared; }
			set { m_shared = value; m_instance = null; }
		}
		// The first read makes this renderer's own copy of the shared material, as the engine does.
		public Material material {
			get {
				if (m_instance == null || (m_instance.owner != null && m_instance.owner != this)) {
					var shared = sharedMaterial;
					m_instance = shared != null ? new Material(shared) : new Material((Shader)null);
					m_instance.owner = this; m_shared = m_instance;
				}
				return m_instance;
			}
			set { m_shared = value; m_instance = value; }
		}
	}
	public class MeshRenderer : Renderer { }

	public class Mesh : Object {
		public Bounds bounds { get; set; }
	}
	public class Camera : Behaviour {
		static readonly List<Camera> all = new List<Camera>();
		public Camera() { all.Add(this); }
		static List<Camera> Live() {
			all.RemoveAll(c => c == null || c.gameObject == null);
			return all.FindAll(c => c.enabled && c.gameObject.activeInHierarchy);
		}
		// The scene that would hold the main camera is missing: a placeholder's camera.
		public static Camera main { get { return Live().Find(c => c.CompareTag("MainCamera")) ?? GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>(); } }

		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public RenderTexture targetTexture { get; set; }
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }
		public void Render() { }

		Vector2 HalfExtents(float z) {
			float h = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}
		public Vector3 WorldToViewportPoint(Vector3 p) {
			var v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			var e = HalfExtents(v.z);
			if (e.y == 0f) return new Vector3(0.5f, 0.5f, v.z);
			return new Vector3(0.5f + 0.5f * v.x / e.x, 0.5f + 0.5f * v.y / e.y, v.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 vp) {
			var e = HalfExtents(vp.z);
			var v = new Vector3((vp.x * 2f - 1f) * e.x, (vp.y * 2f - 1f) * e.y, vp.z);
			return transform.position + transform.rotation * v;
		}
		public Vector3 ViewportToScreenPoint(Vector3 vp) { return new Vector3(vp.x * pixelWidth, vp.y * pixelHeight, vp.z); }
		public Vector3 ScreenToViewportPoint(Vector3 sp) { return new Vector3(sp.x / pixelWidth, sp.y / pixelHeight, sp.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 sp) { return ViewportToWorldPoint(ScreenToViewportPoint(sp)); }
		public Ray ViewportPointToRay(Vector3 vp) {
			var near = ViewportToWorldPoint(new Vector3(vp.x, vp.y, nearClipPlane));
			var dir = orthographic ? transform.rotation * Vector3.forward : near - transform.position;
			return new Ray(near, dir);
		}
		public Ray ScreenPointToRay(Vector3 sp) { return ViewportPointToRay(ScreenToViewportPoint(sp)); }
	}

	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
	public class Light : Behaviour {
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
	}

	public class Projector : Behaviour {
		Material m_material;
		public Material material {
			get { if (m_material == null && gameObject != null && gameObject.m_placeholder) m_material = new Material((Shader)null) { name = gameObject.name }; return m_material; }
			set { m_material = value; }
		}
		public float nearClipPlane { get; set; } = 0.1f;
		public float farClipPlane { get; set; } = 100f;
		public float fieldOfView { get; set; } = 60f;
		public float orthographicSize { get; set; } = 10f;
	}

	public class TextMesh : Component {
		public string text { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Shader : Object {
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class ShaderVariantCollection : Object {
		public void WarmUp() { }
	}

	public class Material : Object {
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		internal Renderer owner;
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) { foreach (var kv in source.props) props[kv.Key] = kv.Value; shader = source.shader; name = source.name; }
		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		T Get<T>(string n, T dflt) { object v; return props.TryGetValue(n, out v) && v is T ? (T)v : dflt; }
		public void SetColor(string n, Color c) { props[n] = c; }
		public Color GetColor(string n) { return Get(n, n == "_Color" ? Color.white : Color.clear); }
		public void SetFloat(string n, float f) { props[n] = f; }
		public float GetFloat(string n) { return Get(n, 0f); }
		public void SetInt(string n, int i) { props[n] = (float)i; }
		public int GetInt(string n) { return (int)GetFloat(n); }
		public void SetTexture(string n, Texture t) { props[n] = t; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public void Lerp(Material start, Material end, float t) {
			var names = new HashSet<string>(start.props.Keys); names.UnionWith(end.props.Keys);
			foreach (var n in names) {
				object a, b; start.props.TryGetValue(n, out a); end.props.TryGetValue(n, out b);
				if (a is Color || b is Color) props[n] = Color.Lerp(a is Color ? (Color)a : start.GetColor(n), b is Color ? (Color)b : end.GetColor(n), t);
				else if (a is float || b is float) props[n] = Mathf.Lerp(a is float ? (float)a : 0f, b is float ? (float)b : 0f, t);
			}
		}
	}

	public static class RenderSettings {
		public static bool fog { get; set; }
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Material skybox { get; set; }
	}

	public static class Gizmos {
		public static Color color { get; set; } = Color.white;
	}
}
