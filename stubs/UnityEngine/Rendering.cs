// Stand-in for the engine's cameras, colliders and rendering objects (UnityEngine). Nothing is
// drawn: the objects keep the state the game reads and writes.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
	}

	public static class Input
	{
		public static Vector3 mousePosition { get; internal set; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public bool orthographic;
		public float orthographicSize = 5;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>The enabled, active camera tagged MainCamera.</summary>
		public static Camera main {
			get {
				foreach(GameObject go in Engine.objects) {
					var c = go.GetComponent<Camera>();
					if(c != null && c.enabled && go.tag == "MainCamera" && go.activeInHierarchy) return c;
				}
				return null;
			}
		}

		// Half the view's height at the given depth.
		float HalfHeight(float depth) { return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Math.PI / 360); }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z);
			return new Vector3(0.5f + l.x / (h * aspect) * 0.5f, 0.5f + l.y / h * 0.5f, l.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			var l = new Vector3((v.x - 0.5f) * 2 * h * aspect, (v.y - 0.5f) * 2 * h, v.z);
			return transform.position + transform.rotation * l;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Ray ScreenPointToRay(Vector3 screenPos)
		{
			float vx = screenPos.x / Screen.width, vy = screenPos.y / Screen.height;
			if(orthographic) return new Ray(ViewportToWorldPoint(new Vector3(vx, vy, 0)), transform.rotation * Vector3.forward);
			return new Ray(transform.position, ViewportToWorldPoint(new Vector3(vx, vy, 1)) - transform.position);
		}
	}

	/// <summary>A box collider: the unit box of its transform.</summary>
	public class Collider : Component
	{
		public bool enabled = true;

		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			// Only hit.point is set here. Unity's Collider.Raycast also fills in the distance,
			// normal and collider of the hit.
			hit = new RaycastHit();
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			float near = 0, far = maxDistance;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z };
			for(int i = 0; i < 3; i++) {
				if(Math.Abs(ds[i]) < 1e-9) {
					if(Math.Abs(os[i]) > 0.5f) return false;
					continue;
				}
				float t1 = (-0.5f - os[i]) / ds[i], t2 = (0.5f - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if(near > far) return false;
			}
			hit.point = ray.GetPoint(near);
			return true;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		bool own;

		public Material sharedMaterial { get { return shared; } set { shared = value; own = false; } }
		/// <summary>The renderer's own copy, made on first use.</summary>
		public Material material {
			get {
				if(!own) {
					shared = shared == null ? new Material() : new Material(shared);
					own = true;
				}
				return shared;
			}
			set { shared = value; own = true; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public int sortingOrder;
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>Reads a PNG's size from its header; anything else fails.</summary>
		public bool LoadImage(byte[] data)
		{
			// Only the PNG signature and the header's width and height are read, and no pixels.
			// Unity's LoadImage also decodes JPG files and the image data.
			byte[] sig = { 137, 80, 78, 71, 13, 10, 26, 10 };
			if(data == null || data.Length < 24) return false;
			for(int i = 0; i < sig.Length; i++) {
				if(data[i] != sig[i]) return false;
			}
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Texture2D texture { get; private set; }
		/// <summary>At 100 pixels a unit.</summary>
		public Bounds bounds { get { return new Bounds { extents = new Vector3(rect.width / 200f, rect.height / 200f, 0) }; } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			// The pivot is ignored, so the bounds always stay centred. In Unity, the pivot moves
			// the centre of the bounds.
			return new Sprite { texture = texture, rect = rect, name = texture.name };
		}
	}

	public static class Gizmos
	{
		public static Color color;
		/// <summary>
		/// These draw nothing, whereas Unity draws gizmos in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawIcon(Vector3 center, string name) { }
	}

	public static class LayerMask
	{
		/// <summary>The engine's built-in layers.</summary>
		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" }, layerName) is int i && i >= 0 && layerName != "" ? i : -1;
		}
	}

	public enum TextAlignment { Left, Center, Right }
}
