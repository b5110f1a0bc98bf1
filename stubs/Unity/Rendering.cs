// Stand-in for Unity's rendering types (UnityEngine): Renderer, MeshRenderer, TextMesh, GUIText,
// Material, Texture, Texture2D and ParticleSystem. Nothing is drawn; they keep the state the
// scripts set so a host or test can read it.
namespace UnityEngine
{
	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
	}

	public class GUIElement : Behaviour
	{
	}

	public class GUIText : GUIElement
	{
		private Material mat;

		public string text { get; set; }

		// Made on first use, so the scripts can set its colour straight away.
		public Material material
		{
			get { if (mat == null) mat = new Material(); return mat; }
			set { mat = value; }
		}
	}

	public class ParticleSystem : Component
	{
		// Set by Play; nothing clears it, as a looping system keeps playing.
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}
	}
}
