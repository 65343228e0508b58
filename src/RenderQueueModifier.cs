/*
 * Each frame, keeps all child renderers' material queue one step after (front) or before (back)
 * the target widget's draw call queue, or the parent panel's starting queue when the target has no
 * widget.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RenderQueueModifier : MonoBehaviour {

    public enum renderType { front=0, back}
    public GameObject target;
    public renderType type;

    Renderer[] _renderers;
    int _lastQueue;

    /// <summary>
    /// Renderers are collected once, so children added later are never updated.
    /// </summary>
    void Start()
    {
        _renderers = GetComponentsInChildren<Renderer>();
    }
    void LateUpdate()
    {
        if (target == null) return;

        // obtain a queue number
        UIWidget widget = target.GetComponentInChildren<UIWidget>();
        int queue = 0;
        if (widget != null)
        {
            // A widget without a draw call has not been batched yet, so nothing changes until one
            // exists.
            if (widget.drawCall == null) return;
            queue = widget.drawCall.renderQueue;
        }
        else
        {
            UIPanel panel = target.GetComponentInParent<UIPanel>();
            if (panel == null) return;
            queue = panel.startingRenderQueue;
        }

        // modify panel's queue
        queue += type == renderType.front ? 1 : -1;

        // update materials
        if (_lastQueue != queue)
        {
            // Materials are rewritten only when the queue moves: a draw call at 3000 with front
            // gives 3001, applied once. Because _lastQueue starts at 0, a computed queue of 0 is
            // never applied.
            _lastQueue = queue; 
            foreach (Renderer r in _renderers)
            {
                r.material.renderQueue = _lastQueue; 
            } 
        }
    }
}
