// Stand-in for the Unity engine's TrailRenderer, Gradient, Bounds and the bounds of a Renderer. It is
// not the Unity engine and draws nothing: the components keep what is set, so it can be read back.
namespace UnityEngine
{
	public struct Bounds
	{
		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
	}

	public partial class Renderer
	{
		/// <summary>The mesh's bounds in the object's own space.</summary>
		public Bounds localBounds { get; set; }

		/// <summary>The bounds in the world: localBounds moved and scaled with the transform.</summary>
		public Bounds bounds => new Bounds(transform.TransformPoint(localBounds.center), Vector3.Scale(transform.lossyScale, localBounds.size));
	}

	public sealed class TrailRenderer : Renderer
	{
		public Gradient colorGradient { get; set; } = new Gradient();
	}

	public struct GradientColorKey
	{
		public Color color;
		public float time;
	}

	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;
	}

	public class Gradient
	{
		public GradientColorKey[] colorKeys { get; private set; } = new GradientColorKey[0];
		public GradientAlphaKey[] alphaKeys { get; private set; } = new GradientAlphaKey[0];

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}
	}
}
