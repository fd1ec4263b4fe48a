// Stand-in for the game engine (Unity 5): cameras, renderers, materials, textures and text meshes.
// Nothing is drawn: materials keep their properties, textures their bytes, Graphics and Gizmos what they are given.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;

		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera camera = go.GetComponent<Camera>();
					if (camera != null && camera.enabled)
					{
						return camera;
					}
				}
				return null;
			}
		}

		public int pixelWidth
		{
			get { return Screen.width; }
		}

		public int pixelHeight
		{
			get { return Screen.height; }
		}

		/// <summary>Pixels from the bottom left, and z the depth in front of the camera (negative behind it).</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float tanHalf = (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			float aspect = pixelWidth / (float)pixelHeight;
			float x = p.x / (p.z * tanHalf * aspect);
			float y = p.y / (p.z * tanHalf);
			return new Vector3((x + 1f) / 2f * pixelWidth, (y + 1f) / 2f * pixelHeight, p.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material _material;

		/// <summary>The renderer's own material.</summary>
		public Material material
		{
			get { return _material ?? (_material = new Material((Shader)null)); }
			set { _material = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Shader : Object
	{
		/// <summary>No shaders are compiled here: any name gives a shader of that name.</summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Shader shader;

		public void SetFloat(string name, float value) { _properties[name] = value; }
		public void SetColor(string name, Color value) { _properties[name] = value; }
		public void SetVector(string name, Vector4 value) { _properties[name] = value; }
		public void SetTexture(string name, Texture value) { _properties[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public Color GetColor(string name) { return Get<Color>(name); }
		public Vector4 GetVector(string name) { return Get<Vector4>(name); }
		public Texture GetTexture(string name) { return Get<Texture>(name); }

		T Get<T>(string name)
		{
			return _properties.TryGetValue(name, out object value) && value is T t ? t : default(T);
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public enum TextureFormat
	{
		RGBA32 = 4,
		DXT1 = 10
	}

	public class Texture2D : Texture
	{
		byte[] _data = new byte[0];

		public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipmap = true)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Keeps the image's bytes; nothing is decoded.</summary>
		public bool LoadImage(byte[] data)
		{
			_data = data;
			return data.Length > 0;
		}

		public byte[] GetRawTextureData()
		{
			return _data;
		}
	}

	public class Cubemap : Texture
	{
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public static RenderTexture GetTemporary(int width, int height)
		{
			return new RenderTexture(width, height, 0);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			temp._destroyed = true;
		}
	}

	/// <summary>The renderer is not rebuilt: each frame's blits are kept, in order.</summary>
	public static class Graphics
	{
		public static readonly List<(Texture source, RenderTexture dest, Material mat)> blits = new List<(Texture, RenderTexture, Material)>();

		public static void Blit(Texture source, RenderTexture dest)
		{
			blits.Add((source, dest, null));
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
			blits.Add((source, dest, mat));
		}
	}

	public static class RenderSettings
	{
		public static Rendering.AmbientMode ambientMode;
		public static Cubemap customReflection;
		public static Material skybox;
		public static Color ambientLight;
	}

	/// <summary>The editor's drawing is not rebuilt: the lines drawn are kept.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static readonly List<(Vector3 from, Vector3 to, Color color)> lines = new List<(Vector3, Vector3, Color)>();

		public static void DrawLine(Vector3 from, Vector3 to)
		{
			lines.Add((from, to, color));
		}
	}

	public static class Resources
	{
		/// <summary>A resource shipped with the scripts (src/Resources/name.*), copied beside the build.</summary>
		public static Object Load(string path)
		{
			string folder = Path.Combine(System.AppContext.BaseDirectory, "Resources");
			string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, path + ".*") : new string[0];
			if (files.Length == 0)
			{
				return null;
			}
			Texture2D texture = new Texture2D(2, 2) { name = path };
			texture.LoadImage(File.ReadAllBytes(files[0]));
			return texture;
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum AmbientMode
	{
		Skybox = 0,
		Trilight = 1,
		Flat = 3,
		Custom = 4
	}
}
