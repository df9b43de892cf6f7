// Stand-in for the NGUI 3.x widgets (UIRect, UIWidget, UILabel, UISprite, UITexture, UI2DSprite,
// UIFont). Only what the game calls. Nothing is drawn: each widget only keeps what the game sets
// (text, sprite name, fill, colour, alpha, depth, size, texture, font) so that the screen can be read
// back; taps reach the buttons as the OnClick message sent by the host.
using UnityEngine;

/// <summary>Base of widgets: a cached transform and an alpha (0..1).</summary>
public abstract class UIRect : MonoBehaviour
{
	float mAlpha = 1f;

	public Transform cachedTransform { get { return transform; } }

	public virtual float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}

/// <summary>A rectangle of width x height centred on its transform, with a colour and a depth.</summary>
public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	/// <summary>The colour's alpha, clamped to 0..1 (255 gives 1).</summary>
	public override float alpha
	{
		get { return color.a; }
		set { color.a = Mathf.Clamp01(value); }
	}

	/// <summary>Corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] localCorners
	{
		get
		{
			float x = width * 0.5f;
			float y = height * 0.5f;
			return new Vector3[] {
				new Vector3(-x, -y, 0f),
				new Vector3(-x, y, 0f),
				new Vector3(x, y, 0f),
				new Vector3(x, -y, 0f) };
		}
	}
}

/// <summary>Base of the sprites: a fill amount (0..1) and a border (left, bottom, right, top).</summary>
public abstract class UIBasicSprite : UIWidget
{
	float mFillAmount = 1f;

	public Vector4 border;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;
	public UIFont bitmapFont;
	public int spacingX;
	public int spacingY;
}

public class UISprite : UIBasicSprite
{
	public string spriteName;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D;
}

/// <summary>A bitmap font asset; only referenced.</summary>
public class UIFont : MonoBehaviour { }
