/*
 * Base for scene behaviours, holding a root object and overridable enable and disable hooks.
 */
using UnityEngine;
public abstract class SceneBase : MonoBehaviour
{
    public GameObject root;

    public virtual void OnEnable()
    {
    }

    public virtual void OnDisable()
    {
    }
}
