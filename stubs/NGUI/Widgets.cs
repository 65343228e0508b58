// Stands in for NGUI's widgets (UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel, UIDrawCall):
// headless, they only hold what the game sets and reads (text, colour, sprite name, size, alpha, depth).
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

// Nothing is drawn here, so a widget never has a draw call (callers test for null).
public class UIDrawCall
{
	public int renderQueue;
}

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	public int depth;
	public int startingRenderQueue = 3000;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int depth;
	protected int mWidth = 100;
	protected int mHeight = 100;

	public override float alpha { get { return color.a; } set { color.a = value; } }
	public virtual int width { get { return mWidth; } set { mWidth = value; } }
	public virtual int height { get { return mHeight; } set { mHeight = value; } }
	public Vector2 localSize { get { return new Vector2(width, height); } }
	public UIDrawCall drawCall { get { return null; } }

	// No atlas or texture sizes here: the widget keeps its size.
	public virtual void MakePixelPerfect() { }
}

public class UISprite : UIWidget
{
	public string spriteName;
	bool mGray;

	// This project's NGUI draws a sprite grey on demand.
	public bool isGray { get { return mGray; } }
	public void GrayScale(bool gray) { mGray = gray; }
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	public int fontSize = 20;
	string mText = "";
	Overflow mOverflow = Overflow.ShrinkContent;

	static readonly Regex Markup = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bisuc]|/?sub|/?sup|/?url[^\]]*)\]");

	public string text { get { return mText; } set { mText = value ?? ""; } }

	public Overflow overflowMethod {
		get { return mOverflow; }
		set {
			if (mOverflow == Overflow.ResizeFreely && value != Overflow.ResizeFreely) mWidth = PrintedWidth();
			mOverflow = value;
		}
	}

	// ResizeFreely: the label is as wide as its longest line of text.
	public override int width {
		get { return mOverflow == Overflow.ResizeFreely ? PrintedWidth() : mWidth; }
		set { mWidth = value; }
	}

	// ResizeFreely and ResizeHeight: as high as the lines the text takes (wrapped at the width for ResizeHeight).
	public override int height {
		get {
			if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return mHeight;
			int lines = 0;
			foreach (string line in Lines()) {
				int w = LineWidth(line);
				lines += mOverflow == Overflow.ResizeHeight && mWidth > 0 ? Math.Max(1, (w + mWidth - 1) / mWidth) : 1;
			}
			return lines * fontSize;
		}
		set { mHeight = value; }
	}

	string[] Lines() { return Markup.Replace(mText, "").Replace("\r", "").Split('\n'); }

	// A simple font: wide (CJK) characters are fontSize wide, the others half of it.
	int LineWidth(string line)
	{
		int w = 0;
		foreach (char c in line) w += c >= '\u1100' ? fontSize * 2 : fontSize;
		return (w + 1) / 2;
	}

	int PrintedWidth()
	{
		int w = 0;
		foreach (string line in Lines()) w = Math.Max(w, LineWidth(line));
		return w;
	}
}
