/*
 * Serializable tween settings for a float number label: on or off, and the duration in seconds.
 */
using UnityEngine;

[System.Serializable]
public class NumberChange {

	public bool isChange = false;
	public float time = 0;
}
