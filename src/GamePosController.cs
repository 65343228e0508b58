/*
 * Holds scene anchors and the character controller behind a static Instance for other code to
 * reach.
 */
using UnityEngine;

public class GamePosController : MonoBehaviour
{
    public Transform TopUI;
    public Transform posCenter;
    public Transform botCenter;
    public Transform topCenter;
    public CharController charController;

    static GamePosController instance = null;

    public static GamePosController Instance
    {
        get
        {
            return instance;
        }
    }
    void Awake()
    {
        // A newer component takes over by destroying the older one's GameObject.
        if (instance != null)
        {
            Destroy(instance.gameObject);
            instance = null;
            
        }

        if (instance == null)
        {
            instance = this;
        }
    }
}
