// Stands in for NGUI's layout helpers (UIGrid, UITable, UIScrollView, UIAnchor): a plain cell layout of the
// active children, no clipping or scrolling.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public bool repositionNow;
	public OnReposition onReposition;

	void Update() { if (repositionNow) Reposition(); }

	// Lays the children out cell by cell (rows of maxPerLine, 0 = one line), then calls onReposition.
	public void Reposition()
	{
		repositionNow = false;
		List<Transform> list = UITable.Children(transform, hideInactive, sorting == Sorting.Alphabetic);
		for (int i = 0; i < list.Count; i++) {
			int a = maxPerLine > 0 ? i % maxPerLine : i;
			int b = maxPerLine > 0 ? i / maxPerLine : 0;
			float z = list[i].localPosition.z;
			list[i].localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(a * cellWidth, -b * cellHeight, z) : new Vector3(b * cellWidth, -a * cellHeight, z);
		}
		if (onReposition != null) onReposition();
	}
}

public class UITable : MonoBehaviour
{
	public delegate void OnReposition();
	public enum Sorting { None, Alphabetic }

	public int columns;
	public Vector2 padding = Vector2.zero;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public bool repositionNow;
	public OnReposition onReposition;

	void Update() { if (repositionNow) Reposition(); }

	// Lays the children out in rows of `columns` (0 = one row), each row as high as its highest widget.
	public void Reposition()
	{
		repositionNow = false;
		List<Transform> list = Children(transform, hideInactive, sorting == Sorting.Alphabetic);
		float x = 0f, y = 0f, rowHeight = 0f;
		for (int i = 0; i < list.Count; i++) {
			if (columns > 0 && i > 0 && i % columns == 0) { x = 0f; y -= rowHeight + padding.y * 2f; rowHeight = 0f; }
			UIWidget w = list[i].GetComponent<UIWidget>();
			float width = w != null ? w.width : 0f, height = w != null ? w.height : 0f;
			list[i].localPosition = new Vector3(x + padding.x, y - padding.y, list[i].localPosition.z);
			x += width + padding.x * 2f;
			if (height > rowHeight) rowHeight = height;
		}
		if (onReposition != null) onReposition();
	}

	internal static List<Transform> Children(Transform t, bool hideInactive, bool byName)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; i++) {
			Transform c = t.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
		}
		if (byName) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}
}

public class UIScrollView : MonoBehaviour
{
	// Nothing scrolls here: the content is always at its start.
	public void ResetPosition() { }
}

// Keeps the offset the game gives it (the banner lifts the bottom anchor); no screen sides to follow here.
public class UIAnchor : MonoBehaviour
{
	public Vector2 pixelOffset = Vector2.zero;
}
