/*
 * Serializable tween settings for a long number label: on or off, and the duration in seconds.
 */
using UnityEngine;

[System.Serializable]
public class NumberLongChange {

	public bool isChange = false;
	public float time = 0;
}
