// Stand-in for the engine's cameras, lights, renderers, meshes and particle emitters: they keep their settings and
// answer the plain geometry questions (a perspective camera on the screen); nothing is drawn.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
		public int cullingMask = -1;
		public float depth;
		public RenderTexture targetTexture;
		bool hasPixelRect;
		Rect customPixelRect;

		public static Camera main {
			get {
				foreach (GameObject go in Engine.SceneObjects()) {
					if (go.tag != "MainCamera")
						continue;
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled)
						return cam;
				}
				return null;
			}
		}

		public Rect pixelRect {
			get {
				if (hasPixelRect)
					return customPixelRect;
				if (targetTexture != null)
					return new Rect(0, 0, targetTexture.width, targetTexture.height);
				return new Rect(0, 0, Screen.width, Screen.height);
			}
			set {
				customPixelRect = value;
				hasPixelRect = true;
			}
		}

		public float pixelHeight { get { return pixelRect.height; } }

		float TanHalfFov { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect r = pixelRect;
			float x = ((position.x - r.x) / r.width * 2 - 1) * TanHalfFov * r.width / r.height;
			float y = ((position.y - r.y) / r.height * 2 - 1) * TanHalfFov;
			return new Ray(transform.position, transform.TransformDirection(new Vector3(x, y, 1)));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float x = local.x / (local.z * TanHalfFov * r.width / r.height);
			float y = local.y / (local.z * TanHalfFov);
			return new Vector3(r.x + (x + 1) * 0.5f * r.width, r.y + (y + 1) * 0.5f * r.height, local.z);
		}

		/// <summary>
		/// Render draws nothing in this stub and only sends OnPreCull and OnPostRender to the
		/// camera's object, unlike Unity, which renders the view and sends the other camera
		/// callbacks as well.
		/// </summary>
		public void Render()
		{
			Engine.Send(gameObject, "OnPreCull");
			Engine.Send(gameObject, "OnPostRender");
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public class Material : Object
	{
		public Color color = Color.white;

		public Material() {}

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
		}

		public bool HasProperty(string propertyName) { return propertyName == "_Color"; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material();
		[NonSerialized] Material instance;

		public Material material {
			get {
				if (instance == null)
					instance = new Material(sharedMaterial);
				return instance;
			}
			set { instance = value; }
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];

		public int vertexCount { get { return vertices.Length; } }

		/// <summary>
		/// The submesh argument is ignored here and a copy of the whole triangle list comes back,
		/// unlike Unity, which returns only that submesh's indices.
		/// </summary>
		public int[] GetTriangles(int submesh) { return (int[])triangles.Clone(); }
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh = new Mesh();
	}

	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;
		internal int emitted;

		public void Emit() { emitted++; }
	}
}
