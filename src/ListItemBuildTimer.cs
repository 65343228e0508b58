/*
 * Counts the shared Build's remainTime down by Defines.timeUnScale each frame and keeps it from
 * going below zero.
 */
using UnityEngine;

public class ListItemBuildTimer : MonoBehaviour
{
    public Build data { get; set; }

    void Update()
    {
        UpdateCooltime();
    }
    void UpdateCooltime()
    {
        if (data == null)
            return;

        if (data.remainTime > 0)
            data.remainTime -= Defines.timeUnScale;
        if (data.remainTime <= 0)
            data.remainTime = 0;
    }
}
