// Stand-in replacing NGUI's widgets (UIRect, UIWidget, UILabel, UISprite, UITexture, UI2DSprite,
// UI2DSpriteAnimation, UIAtlas, UIFont): they hold what the game sets on them (text, sprite name,
// colour, alpha, depth, size, pivot) and draw nothing.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	public bool autoResizeBoxCollider;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int width { get { return mWidth; } set { SetDimensions(value, mHeight); } }
	public int height { get { return mHeight; } set { SetDimensions(mWidth, value); } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	/// <summary>Where the pivot sits inside the rectangle: (0,0) bottom-left, (1,1) top-right.</summary>
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	/// <summary>Corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			var c = localCorners;
			for (int i = 0; i < 4; ++i) c[i] = transform.TransformPoint(c[i]);
			return c;
		}
	}

	public virtual void SetDimensions(int w, int h)
	{
		mWidth = Mathf.Max(w, 0);
		mHeight = Mathf.Max(h, 0);
		if (autoResizeBoxCollider) ResizeCollider();
	}

	public void ResizeCollider()
	{
		var box = GetComponent<BoxCollider>();
		if (box == null) return;
		Vector2 po = pivotOffset;
		box.size = new Vector3(mWidth, mHeight, 0f);
		box.center = new Vector3((0.5f - po.x) * mWidth, (0.5f - po.y) * mHeight, 0f);
	}

	/// <summary>Nothing to measure without art: sprites and textures keep their size unless an
	/// image with a size is set (see the subclasses).</summary>
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	[SerializeField] protected string mText = "";
	public int fontSize = 16;
	public int spacingY;
	public Font trueTypeFont;
	public UIFont bitmapFont;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public override string ToString() { return name + ": " + mText; }
}

public class UISpriteData
{
	public string name;
	public int width, height;
}

/// <summary>A sprite sheet: only the list of sprite names the game looks through.</summary>
public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public UISpriteData GetSprite(string name) { return spriteList.Find(s => s.name == name); }
}

public class UISprite : UIWidget
{
	[SerializeField] protected string mSpriteName;
	public UIAtlas atlas;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

	public override void MakePixelPerfect()
	{
		var data = atlas != null ? atlas.GetSprite(mSpriteName) : null;
		if (data != null && data.width > 0 && data.height > 0) SetDimensions(data.width, data.height);
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;

	public override void MakePixelPerfect()
	{
		if (mainTexture != null) SetDimensions(mainTexture.width, mainTexture.height);
	}
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}

/// <summary>Steps a UI2DSprite on the same object through its frames at framesPerSecond.</summary>
public class UI2DSpriteAnimation : MonoBehaviour
{
	public int framerate = 20;
	public bool ignoreTimeScale = true;
	public bool loop = true;
	public Sprite[] frames;

	int mIndex;
	float mUpdate;

	public void ResetToBeginning()
	{
		mIndex = 0;
		mUpdate = 0f;
		UpdateSprite();
	}

	void Update()
	{
		if (frames == null || frames.Length == 0 || framerate == 0) { enabled = false; return; }
		mUpdate += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float step = 1f / Mathf.Abs(framerate);
		while (mUpdate >= step)
		{
			mUpdate -= step;
			if (mIndex + 1 >= frames.Length && !loop) { enabled = false; return; }
			mIndex = (mIndex + 1) % frames.Length;
			UpdateSprite();
		}
	}

	void UpdateSprite()
	{
		var s = GetComponent<UI2DSprite>();
		if (s != null && frames != null && mIndex < frames.Length) s.sprite2D = frames[mIndex];
	}
}

/// <summary>A font asset: which dynamic font and material the labels render with.</summary>
public class UIFont : MonoBehaviour
{
	public Font dynamicFont;
	public Material material;
}
