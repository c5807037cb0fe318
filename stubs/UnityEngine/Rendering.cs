// Stand-in for the Unity engine: the orthographic camera, renderers, materials, textures, lights and
// editor gizmos. Nothing is drawn; these hold the values the scripts set.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		/// <summary>The first enabled camera on an active object.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
				{
					if (!go || !go.active) continue;
					Camera c = go.GetComponent<Camera>();
					if (c && c.enabled) return c;
				}
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>Pixels from the bottom left; z is the distance along the view.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 d = p - transform.position;
			Quaternion r = transform.rotation;
			float x = Vector3.Dot(d, r * Vector3.right), y = Vector3.Dot(d, r * Vector3.up), z = Vector3.Dot(d, r * Vector3.forward);
			return new Vector3((x / (orthographicSize * aspect) + 1) * 0.5f * Screen.width, (y / orthographicSize + 1) * 0.5f * Screen.height, z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float x = (p.x / Screen.width * 2 - 1) * orthographicSize * aspect, y = (p.y / Screen.height * 2 - 1) * orthographicSize;
			Quaternion r = transform.rotation;
			return transform.position + r * Vector3.right * x + r * Vector3.up * y + r * Vector3.forward * p.z;
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	/// <summary>Missing art is a blank placeholder: a name and a size.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = Vector2.one;

		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		internal Material ownMaterial;

		/// <summary>The renderer's own copy of its material.</summary>
		public Material material
		{
			get { return ownMaterial ?? (ownMaterial = new Material { name = name }); }
		}
	}

	public class TrailRenderer : Renderer { }

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f);
	}

	/// <summary>Editor drawing: nothing happens outside the editor.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
