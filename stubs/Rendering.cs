// Stand-in for the game engine's rendering, camera and 3D ray-cast types. Nothing is drawn: what
// would be on screen is kept as state (materials, colours, texts, draw calls) for the host to print.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Vector2 mainTextureOffset;

		public Material(string name) { this.name = name; }

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTextureOffset = source.mainTextureOffset;
		}

		public void SetColor(string property, Color c) { if (property == "_Color") color = c; }
		public void SetTextureOffset(string property, Vector2 offset) { if (property == "_MainTex") mainTextureOffset = offset; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared, instance;

		public Material sharedMaterial
		{
			get { return instance ?? shared; }
			set { shared = value; instance = null; }
		}

		/// <summary>This renderer's own copy of the shared material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (instance == null && shared != null) instance = new Material(shared);
				return instance;
			}
		}

		internal float visibleAlpha
		{
			get
			{
				float a = sharedMaterial == null ? 1f : sharedMaterial.color.a;
				TextMesh tm = GetComponent<TextMesh>();
				return tm == null ? a : a * tm.color.a;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text;
		public Color color = Color.white;
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public Vector2[] uv;
		public int[] triangles;
	}

	public static class Graphics
	{
		/// <summary>Counted per frame.</summary>
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { Engine.drawCalls++; }
	}

	public class ParticleSystem : Component
	{
		public float emissionRate;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
	}

	/// <summary>Orthographic, looking along +z.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>
		/// Takes the first enabled camera on an active object in Engine.objects, whatever its tag;
		/// Unity's Camera.main takes only a camera tagged MainCamera.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (!go.destroyed && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
				return null;
			}
		}

		float unitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// The z given is kept as the world z; a Unity orthographic camera would treat it as a
			// distance and add its own z.
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, p.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 o = ScreenToWorldPoint(p);
			o.z = transform.position.z;
			return new Ray { origin = o, direction = new Vector3(0, 0, 1) };
		}

		internal static Vector3 WorldToScreen(Vector3 w)
		{
			Camera cam = main;
			if (cam == null) return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
			Vector3 c = cam.transform.position;
			return new Vector3(Screen.width / 2f + (w.x - c.x) / cam.unitsPerPixel, Screen.height / 2f + (w.y - c.y) / cam.unitsPerPixel, 0);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>The nearest enabled box on an active object under the ray's x, y.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float nearest = float.MaxValue;
			foreach (GameObject go in Engine.objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				BoxCollider box = go.GetComponent<BoxCollider>();
				if (box == null || !box.enabled) continue;
				Vector3 p = go.transform.position, s = go.transform.worldSize(box.size);
				// Ray direction is ignored and the hit holds only the collider; Unity casts along
				// the ray and also fills in point and distance.
				if (System.Math.Abs(ray.origin.x - p.x) <= s.x / 2 && System.Math.Abs(ray.origin.y - p.y) <= s.y / 2 && p.z < nearest)
				{
					nearest = p.z;
					hit.collider = box;
				}
			}
			return hit.collider != null;
		}
	}
}
