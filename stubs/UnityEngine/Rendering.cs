// Stand-in for the Unity engine's rendering components (Camera, Renderer, LineRenderer, TextMesh,
// Material, Shader, Texture2D) and UnityEngine.UI.Text. It is not the Unity engine and draws
// nothing: the components keep what the scripts set, so it can be read back.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
	}

	public partial class Renderer : Component
	{
		private Material _material = new Material((Shader)null);
		private bool _instanced;

		/// <summary>The renderer's own material: the first read copies a shared one.</summary>
		public Material material
		{
			get
			{
				if (!_instanced)
				{
					_material = new Material(_material);
					_instanced = true;
				}
				return _material;
			}
			set
			{
				_material = value;
				_instanced = true;
			}
		}

		internal override void Copied()
		{
			_instanced = false;
		}
	}

	public sealed class MeshRenderer : Renderer { }

	public enum LineTextureMode
	{
		Stretch,
		Tile,
	}

	public sealed class LineRenderer : Renderer
	{
		private List<Vector3> _positions = new List<Vector3> { Vector3.zero, new Vector3(0, 0, 1) };

		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public LineTextureMode textureMode { get; set; }

		public int positionCount
		{
			get { return _positions.Count; }
			set
			{
				while (_positions.Count < value)
				{
					_positions.Add(Vector3.zero);
				}
				_positions.RemoveRange(value, _positions.Count - value);
			}
		}

		public void SetPosition(int index, Vector3 position) => _positions[index] = position;

		internal override void Copied()
		{
			base.Copied();
			_positions = new List<Vector3>(_positions);
		}
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	public sealed class Shader : Object
	{
		/// <summary>Every built-in shader name gives a shader, as in the engine.</summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Texture : Object { }

	public sealed class Texture2D : Texture
	{
		private readonly Color[] _pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			_pixels = new Color[width * height];
		}

		public int width { get; }
		public int height { get; }

		public void SetPixel(int x, int y, Color color) => _pixels[y * width + x] = color;

		/// <summary>Uploads the pixels to the graphics card; there is none.</summary>
		public void Apply() { }
	}

	public sealed class Material : Object
	{
		private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
			_colors = new Dictionary<string, Color>(source._colors);
		}

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureScale { get; set; } = new Vector2(1, 1);

		/// <summary>The main colour, the shader property _Color.</summary>
		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string name, Color value) => _colors[name] = value;

		public Color GetColor(string name) => _colors.TryGetValue(name, out Color value) ? value : Color.white;
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}
}
