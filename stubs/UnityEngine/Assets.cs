// Stand-in for UnityEngine's asset types (Material, Shader, Texture, Texture2D, Sprite, RenderTexture, TextAsset, AudioClip): inert state.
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

	// LoadImage keeps the image file's bytes (EncodeToPNG gives them back); nothing is decoded or drawn.
	public class Texture2D : Texture
	{
		byte[] image = new byte[0];

		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		public bool LoadImage(byte[] data)
		{
			image = data ?? new byte[0];
			return image.Length > 0;
		}

		public byte[] EncodeToPNG() => image;
	}

	// A picture cut from a texture, as UI images show it.
	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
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
