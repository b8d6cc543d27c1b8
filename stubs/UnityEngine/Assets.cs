// Stand-in for UnityEngine's asset types (Material, Shader, Texture, Texture2D, RenderTexture, TextAsset, AudioClip): inert state.
namespace UnityEngine
{
	public class Material : Object
	{
		public Shader shader;
		public Vector2 mainTextureOffset;
	}

	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class RenderTexture : Texture { }

	// Resources.Load of a text file gives one; the host sets its text.
	public class TextAsset : Object
	{
		public string text;

		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
	}

	public class AudioClip : Object { }
}
