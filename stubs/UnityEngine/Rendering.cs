// Stand-in for Unity's rendering, audio, animation and particles: they keep their state and draw
// or play nothing. Texture2D holds real pixels and loads PNG files (through StbImageSharp).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material() { name = "Material"; }
		public Material(Material source) { name = source.name; color = source.color; }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		[NonSerialized] private bool ownMaterial;

		/// <summary>This renderer's own material, copied from the shared one on first use.</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial)
				{
					sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
					ownMaterial = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[NonSerialized] private bool ownMesh;

		/// <summary>This filter's own mesh, copied from the shared one on first use.</summary>
		public Mesh mesh
		{
			get
			{
				if (!ownMesh)
				{
					Mesh m = new Mesh { name = sharedMesh == null ? "Mesh" : sharedMesh.name + " Instance" };
					if (sharedMesh != null)
					{
						m.vertices = (Vector3[])sharedMesh.vertices.Clone();
						m.uv = (Vector2[])sharedMesh.uv.Clone();
						m.triangles = (int[])sharedMesh.triangles.Clone();
					}
					sharedMesh = m;
					ownMesh = true;
				}
				return sharedMesh;
			}
			set { sharedMesh = value; ownMesh = true; }
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		[NonSerialized] private bool playing;

		public bool isPlaying { get { return playing; } }
		public void Play() { playing = isActiveAndEnabled; }
		public void Pause() { playing = false; }
		private void OnDisable() { playing = false; }
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1f;
	}

	public class Animation : Behaviour
	{
		[NonSerialized] private Dictionary<string, AnimationState> states;

		public AnimationState this[string name]
		{
			get
			{
				states = states ?? new Dictionary<string, AnimationState>();
				if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState { name = name };
				return s;
			}
		}
	}

	public class ParticleSystem : Component
	{
		[NonSerialized] private bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	/// <summary>Pixels row by row from the bottom row (y = 0) up, as Unity counts them.</summary>
	public class Texture2D : Texture
	{
		private readonly Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Color GetPixel(int x, int y) { return pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)]; }

		/// <summary>Host: loads a PNG (or other image) file; the texture is named after the file.</summary>
		internal static Texture2D LoadPng(string path)
		{
			ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(path), ColorComponents.RedGreenBlueAlpha);
			Texture2D t = new Texture2D(image.Width, image.Height) { name = Path.GetFileNameWithoutExtension(path) };
			byte[] d = image.Data;
			for (int y = 0; y < t.height; y++)
				for (int x = 0; x < t.width; x++)
				{
					int i = ((t.height - 1 - y) * t.width + x) * 4;
					t.pixels[y * t.width + x] = new Color32(d[i], d[i + 1], d[i + 2], d[i + 3]);
				}
			return t;
		}
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
