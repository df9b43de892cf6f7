// Stand-in for the engine's rendering types (Camera, Renderer and its kinds, Material, textures, Sprite,
// Mesh, TextMesh, Projector, RenderSettings). Nothing is drawn: they only hold the values the game sets
// and reads back. Camera maps between world and screen with a real pinhole (or orthographic) projection
// over the whole screen; Render does nothing, so a texture read back from a render texture is black.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture;

		// The first enabled camera tagged "MainCamera" in an active object.
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.tag == "MainCamera")
						return c;
				return null;
			}
		}

		public void Render() { }

		// Half the view's height and width at distance z in front of the camera.
		void HalfExtents(float z, out float halfW, out float halfH)
		{
			halfH = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			halfW = halfH * Screen.width / Screen.height;
		}

		// Screen pixels (x, y) and z, the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			HalfExtents(p.z, out float halfW, out float halfH);
			return new Vector3((p.x / halfW + 1f) * 0.5f * Screen.width, (p.y / halfH + 1f) * 0.5f * Screen.height, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			HalfExtents(position.z, out float halfW, out float halfH);
			Vector3 p = new Vector3((position.x / Screen.width * 2f - 1f) * halfW, (position.y / Screen.height * 2f - 1f) * halfH, position.z);
			return transform.position + transform.rotation * p;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set
			{
				if (sharedMaterials.Length == 0)
					sharedMaterials = new Material[1];
				sharedMaterials[0] = value;
			}
		}

		// No per-renderer copies are made: material(s) are the shared ones.
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class Material : Object
	{
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Texture mainTexture
		{
			get { textures.TryGetValue("_MainTex", out Texture t); return t; }
			set { textures["_MainTex"] = value; }
		}

		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }

		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
	}

	public class Texture : Object
	{
		protected int w;
		protected int h;

		public int width { get { return w; } }
		public int height { get { return h; } }
		public TextureWrapMode wrapMode;
	}

	public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	// Pixels kept in a plain array, row by row from the bottom.
	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = width;
			h = height;
			pixels = new Color[width * height];
		}

		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, w - 1);
			y = Mathf.Clamp(y, 0, h - 1);
			return pixels[y * w + x];
		}

		// Nothing is rendered, so what is read from the screen or RenderTexture.active is opaque black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					if (destX + x < w && destY + y < h)
						pixels[(destY + y) * w + destX + x] = new Color(0f, 0f, 0f, 1f);
		}

		public void Apply() { }

		// Only the PNG signature: no image data is encoded.
		public byte[] EncodeToPNG() { return new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public int depth;
		public int antiAliasing = 1;

		public RenderTexture(int width, int height, int depth)
		{
			w = width;
			h = height;
			this.depth = depth;
		}

		public bool Create() { return true; }
		public void Release() { }
	}

	public class Sprite : Object
	{
	}

	public class Mesh : Object
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Projector : Behaviour
	{
	}

	// The scene's fog and sky settings (the engine's defaults until set).
	public static class RenderSettings
	{
		public static float fogStartDistance = 0f;
		public static float fogEndDistance = 300f;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Material skybox;
	}
}
