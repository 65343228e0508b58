using UnityEngine;

/// <summary>
/// A point near center: GetPos adds a random screen offset, x within xRange and y within yRange.
/// </summary>
public class RandomPos
{
	Vector3 center;
	Vector2 xRange;
	Vector2 yRange;

	public RandomPos(Vector3 center) : this(center, new Vector2(-50f, 50f), new Vector2(0f, 100f))
	{
	}

	public RandomPos(Vector3 center, Vector2 xRange, Vector2 yRange)
	{
		this.center = center;
		this.xRange = xRange;
		this.yRange = yRange;
	}

	public Vector3 GetPos()
	{
		return Defines.GetOffset(center, Random.Range(xRange.x, xRange.y), Random.Range(yRange.x, yRange.y));
	}
}
