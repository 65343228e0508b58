/*
 * Counts the shared Skill's remainTime down each frame by Defines.timeUnScale, skipping SKILL rows
 * and unlearned skills.
 */
using UnityEngine;

public class ListItemSkillTimer : MonoBehaviour
{

	public Skill data { get; set; }

	void Update()
	{
		UpdateCooltime();
	}

	void UpdateCooltime()
	{
		if( data == null ) return;

		if( data.kind == Skill.KIND.SKILL ) return;

		if( data.level == 0 ) return;

		if( data.remainTime > 0f )
		{
			data.remainTime -= Defines.timeUnScale;
		}
	}
}
