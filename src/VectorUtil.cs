using UnityEngine;

/// <summary>
/// Sets or adds to one axis of a Transform's local position or rotation.
/// </summary>
public static class VectorUtil
{
	public static void localx(this Transform t, float x)
	{
		Vector3 pos = t.localPosition;
		pos.x = x;
		t.localPosition = pos;
	}

	public static void localy(this Transform t, float y)
	{
		Vector3 pos = t.localPosition;
		pos.y = y;
		t.localPosition = pos;
	}

	public static void addlocalx(this Transform t, float x)
	{
		Vector3 pos = t.localPosition;
		pos.x += x;
		t.localPosition = pos;
	}

	public static void rotateAddZ(this Transform t, float z)
	{
		Vector3 rot = t.localEulerAngles;
		rot.z += z;
		t.localEulerAngles = rot;
	}
}
