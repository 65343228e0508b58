using UnityEngine;

/// <summary>
/// Counts successive catches: each success raises the combo, keeps statistics.TopCombo and broadcasts COMBO_COUNT;
/// a fail starts it again from 0.
/// </summary>
public class ComboController : MonoBehaviour
{
	public enum EVENT
	{
		COMBO_SUCCESS,
		COMBO_FAIL,
		COMBO_COUNT,
	}

	int combo = 0;

	void Awake()
	{
		EventManager.AddListener(EVENT.COMBO_SUCCESS, OnSuccess);
		EventManager.AddListener(EVENT.COMBO_FAIL, OnFail);
	}

	void OnSuccess()
	{
		combo++;

		if (UserData.Instance.statistics.TopCombo < combo)
			UserData.Instance.statistics.TopCombo = combo;

		EventManager.Broadcast<int>(EVENT.COMBO_COUNT, combo);
	}

	void OnFail()
	{
		combo = 0;
	}
}
