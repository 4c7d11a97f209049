// Stand-in for the Unity engine (not Unity's code): what only draws, sounds, animates or collides is a plain holder of its values.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public class Sprite : Object { }
	public class Font : Object { }
	public class Shader : Object { }
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; name = source.name; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public int subMeshCount = 1;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Hands back the shared mesh itself. Unity's mesh getter gives this object its own copy on
		/// first access, so here an edit reaches every filter that shares the mesh.
		/// </summary>
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Renderer : Component
	{
		bool enabledField = true, visible = true;
		public Material[] sharedMaterials = new Material[0];
		/// <summary>A disabled renderer is not visible.</summary>
		public bool enabled { get { return enabledField; } set { enabledField = value; isVisible = value; } }
		/// <summary>Set by the start program where the stand-in has no camera to tell it; a change sends OnBecameVisible/OnBecameInvisible.</summary>
		public bool isVisible
		{
			get { return visible; }
			set
			{
				if (visible == value) return;
				visible = value;
				if (go != null && go.activeInHierarchy) go.SendMessage(value ? "OnBecameVisible" : "OnBecameInvisible");
			}
		}
		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = new[] { value }; }
		}
		public Material material
		{
			// Returns the shared material, not the per-renderer copy Unity makes on first access,
			// so changing it changes every renderer that shares it.
			get
			{
				if (sharedMaterial == null) sharedMaterial = new Material();
				return sharedMaterial;
			}
			set { sharedMaterial = value == null ? null : new Material(value); }
		}
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int i, Vector3 p)
		{
			if (i >= positions.Length) System.Array.Resize(ref positions, i + 1);
			positions[i] = p;
		}
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public float startSize = 1;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AnimationClip : Object
	{
		public float length = 1;
	}

	public class Animator : Behaviour
	{
		public readonly Dictionary<string, int> integers = new Dictionary<string, int>();
		public float speed = 1;
		public void SetInteger(string name, int value) { integers[name] = value; }
		public int GetInteger(string name) { int v; return integers.TryGetValue(name, out v) ? v : 0; }
	}

	public class AudioClip : Object
	{
		public float length = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying;
		/// <summary>
		/// No sound is made and nothing ends playback, so isPlaying stays true until Stop. Unity
		/// clears it when the clip finishes.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual Vector3 Center { get { return Vector3.zero; } }
		internal virtual Vector3 Size { get { return Vector3.one; } }
		/// <summary>Whether the two colliders' boxes overlap (no physics: axis-aligned boxes, rotation ignored).</summary>
		internal bool Overlaps(Collider o)
		{
			Vector3 d = transform.TransformPoint(Center) - o.transform.TransformPoint(o.Center);
			Vector3 s = (Vector3.Scale(Size, transform.lossyScale) + Vector3.Scale(o.Size, o.transform.lossyScale)) / 2;
			return System.Math.Abs(d.x) < s.x && System.Math.Abs(d.y) < s.y && System.Math.Abs(d.z) < s.z;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Vector3 Center { get { return center; } }
		internal override Vector3 Size { get { return size; } }
	}
	public class CapsuleCollider : Collider { }
	public class Rigidbody : Component
	{
		public bool isKinematic;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public static Camera main
		{
			get
			{
				foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = g.GetComponent<Camera>();
					if (c != null) return c;
				}
				return null;
			}
		}
	}
}
