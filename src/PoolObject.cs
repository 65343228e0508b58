/*
 * Per-instance pool state: the in-use flag and the original local scale to restore.
 */
using UnityEngine;

public class PoolObject : MonoBehaviour {

	private bool _isActive = false;

	public bool isActive {
		set { 
			_isActive = value;
		}
		get {
			return _isActive;
		}
	}

	public Vector3 scale;
}
