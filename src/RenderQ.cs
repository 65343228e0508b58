/*
 * On start, sets every child particle system's render queue to one past the parent UIPanel's
 * starting queue and stores that value in renderQueue.
 */
using UnityEngine;

public class RenderQ : MonoBehaviour {

    public int renderQueue = 3000;
    void Start()
    {
        UIPanel uiP = gameObject.GetComponentInParent<UIPanel>();
        renderQueue = uiP.startingRenderQueue+ 1;
        ParticleSystemRenderer[] particles = gameObject.GetComponentsInChildren<ParticleSystemRenderer>();
        for(int i=0;i< particles.Length;i++)
        {
            particles[i].material.renderQueue = uiP.startingRenderQueue + 1;
        }
    }
}
