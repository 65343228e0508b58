/*
 * Tracks the life of one pooled particle effect and reports when it has finished. Update waits
 * until any cached ParticleSystem or ParticleEmitter has live particles, then calls Stop once none
 * remain, which invokes the Finish callback a single time. An optional liveTime counts down each
 * frame and turns emission off when it runs out, so existing particles can die before the effect
 * finishes.
 */
using UnityEngine;

public class EffectObject : MonoBehaviour
{
    public System.Action <EffectObject> Finish;
    ParticleSystem[] pss;
    ParticleEmitter[] pes;

    /// <summary>
    /// Countdown in units of Defines.timeScale per frame; -1 or any value at or below zero means no
    /// limit. For example, 3 with a timeScale of 1 stops emission after three frames.
    /// </summary>
    public float liveTime = -1;

    public bool isPlay
    {
        get;
        set;
    }

    void Start()
    {
        if (pss == null)
        {
            // Includes inactive children; the array is cached once and kept across reuses.
            pss = gameObject.GetComponentsInChildren<ParticleSystem>(true);
        }

        if (pes == null)
        {
            pes = gameObject.GetComponentsInChildren<ParticleEmitter>(true);
        }
    }

    public void Play()
    {
        liveTime = -1;
        PlayEmit();
        isEmit = false;
    }

    bool CheckLiveEmit()
    {
        if (pss.Length > 0)
            foreach (ParticleSystem ps in pss)
            {
                if (ps != null && ps.particleCount != 0)
                    return true;
            }

        if (pes.Length > 0)
            foreach (ParticleEmitter pe in pes)
            {
                if (pe != null && pe.particleCount != 0)
                    return true;
            }

        return false;
    }

    public void PlayEmit()
    {
        // Does nothing until Start has filled both caches.
        if (pss == null || pes == null) return;

        foreach (ParticleSystem ps in pss)
        {
            if (ps != null)
                ps.enableEmission = true;
        }

        foreach (ParticleEmitter pe in pes)
        {
            if (pe != null)
                pe.emit = true;
        }
    }
    public void StopEmit()
    {
        if (pss == null || pes == null)
            return;

        foreach (ParticleSystem ps in pss)
        {
            if (ps != null)
                ps.enableEmission = false;
        }

        foreach (ParticleEmitter pe in pes)
        {
            if (pe != null)
                pe.emit = false;
        }
    }

    /// <summary>
    /// Set once particles have been seen, so the effect is not treated as finished before its first
    /// particle appears.
    /// </summary>
    bool isEmit = false;
    void Update()
    {
        if (!isEmit && CheckLiveEmit())
        {
            isEmit = true;
            isPlay = true;
        }
        if (!isPlay) return;

        if (!CheckLiveEmit())
        {
            // Stop calls Finish and clears isPlay, so this check does not fire again until new
            // particles appear.
            Stop();
        }

        if (liveTime > 0)
        {
            liveTime -= Defines.timeScale;
            if (liveTime <= 0)
            {
                StopEmit();
            }
        }
    }

    void OnEnable()
    {
        // Reset on each enable so a reused object waits for fresh particles.
        isEmit = false;
        isPlay = false;
    }

    public void Stop()
    {
        isPlay = false;
        isEmit = false;
        liveTime = -1;

        if (Finish != null)
        {
            Finish(this);
            // Cleared so repeated Stop calls do not call Finish again.
            Finish = null;
        }
    }
}
