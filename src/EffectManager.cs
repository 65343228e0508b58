/*
 * Keeps a pool of particle effect objects loaded by enum name from Resources under "Effect/",
 * reusing inactive copies and instantiating new ones when none are free. On startup every effect
 * is played once off-screen with sound turned off, which fills the pool, and sound is switched
 * back on one second later. Play fetches or creates an instance, parents and positions it, and
 * hands it an EffectObject whose Finish callback deactivates it, which returns it to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectManager : MonoBehaviour
{
    /// <summary>
    /// Each value's text is both the prefab file name under Resources/Effect and the base of the
    /// name used to find pooled copies.
    /// </summary>
    public enum NAME
    {
        M_2D_Firework_01,
        M_2D_Charge_01,
        M_2D_Guard_01,
        M_2D_Guard_02,
        M_2D_Hit_01,
        M_2D_Hit_03,
        M_2D_LightHit_01,
        M_2D_PickItem_01,
        M_2D_PickItem_02,
        M_2D_PickItem_03,
        M_2D_PickItem_04,
        M_2D_PickItem_05,
        M_2D_Recovery_01,
        M_2D_Savepoint_01,
        M_2D_Status_Curse_01,
        M_2D_Status_Curse_02,
        M_2D_WaterHit_01,
        M_2D_WaterMagic_01,
        M_2D_WaterMagic_02,
        M_2D_AirExplode_02,
        M_2D_Buff_03,
        CFXM4_SmokePuff,
        CFXM4_Magical_Ring,
        CFXM4_Magical_Ring_Loop,
        CFXM4_Hit_Paint_C,
        M_2D_Aim_01,
        CFXM4_Wave_Explosion,
        M_2D_Star_01,
        M_2D_DarkMagic_01,
        M_2D_Sing_01,
        M_2D_ItemDrop_01,
        FX_Fireworks_3,
        M_2D_BoostSpeed_01,
        M_2D_Status_Sleep_01,
    }
    /// <summary>
    /// Holds every instantiated effect, active or not; entries are never removed, so inactive ones
    /// are reused.
    /// </summary>
    List<GameObject> pool = new List<GameObject>();

    public GameObject parentGame = null;
    public GameObject parentHome = null;

    /// <summary>
    /// Only the first manager to wake is stored and preloads; later ones return from Awake without
    /// preloading.
    /// </summary>
    static EffectManager instance = null;
    public static EffectManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            return;
        }

        preLoad();
    }

    void preLoad()
    {
        SoundPlay.isPlay = false;
        foreach (NAME name in System.Enum.GetValues(typeof(NAME)))
        {
            // Placed at (1000, 1000, 0) and parented under this manager, so the warm-up copies
            // stay away from the play area.
            Play(name, new Vector3(1000, 1000, 0), null, RenderQueueModifier.renderType.front, true);
        }

        // Sound stays off for the one-second warm-up so the preloaded effects play silently.
        this.Invoke("preLoadComplete", 1);
    }

    void preLoadComplete()
    {
        SoundPlay.isPlay = true;
    }
    GameObject Load(NAME name)
    {
        string pathRes = string.Format("Effect/{0}", name.ToString());
        GameObject prefab = Resources.Load<GameObject>(pathRes);
        GameObject go = NGUITools.AddChild(this.gameObject, prefab);
        if (go == null) return null;

        // Created inactive so the object only becomes visible once Play activates it.
        go.SetActive(false);
        pool.Add(go);
        return go;
    }

    public Transform GetParent(bool isPreload)
    {
        if (isPreload)
        {
            return this.gameObject.transform;
        }

        if (parentHome == null && parentGame == null)
        {
            return this.gameObject.transform;
        }

        // Outside the home menu, effects go under parentGame.
        if (GameManager.MENU == GameManager.MENU_LIST.MYHOME)
        {
            return parentHome.transform;
        }

        return parentGame.transform;
    }

    public GameObject GetEffect(NAME name, Vector3 pos, GameObject renderGO = null, 
        RenderQueueModifier.renderType renderType = RenderQueueModifier.renderType.front, bool isPreload = false)
    {
        // Reuses the first pooled copy that is inactive in the hierarchy and whose name is the
        // enum text plus "(Clone)", the suffix Unity gives instantiated copies; for example,
        // M_2D_Hit_01 matches "M_2D_Hit_01(Clone)".
        GameObject go = pool.Find((GameObject) => { return !GameObject.activeInHierarchy && GameObject.name == name.ToString() + "(Clone)"; });
        if (go == null)
        {
            go = Load(name);
        }

        go.transform.parent = GetParent(isPreload);
        // Reset to the parent's origin; Play then sets the world position.
        go.transform.localPosition = Vector3.zero;

        RenderQueueModifier rqm = go.AddMissingComponent<RenderQueueModifier>();
        rqm.target = renderGO;
        rqm.type = RenderQueueModifier.renderType.front;
        return go;
    }

    public EffectObject Play(NAME name, Vector3 pos, GameObject renderGO = null, 
        RenderQueueModifier.renderType renderType = RenderQueueModifier.renderType.front, bool isPreload = false)
    {

        GameObject go = GetEffect(name, pos, renderGO, renderType, isPreload);
        if (go == null) return null;

        go.transform.position = pos;

        EffectObject ef = go.AddMissingComponent<EffectObject>();
        // Reassigned on every play because EffectObject.Stop clears the callback after calling it
        // once.
        ef.Finish = FinishEffect;
        ef.Play();
        // Activated after Play so OnEnable resets the object's flags before its Update starts
        // watching particles.
        go.SetActive(true);
        return ef;
    }

    public void Stop(GameObject go)
    {
        if (go == null) return;

        EffectObject eff = go.GetComponent<EffectObject>();
        Stop(eff);
    }
    public void Stop(EffectObject eff)
    {
        if (eff == null) return;

        eff.Stop();
        // Deactivates here as well, since eff.Stop only calls Finish while it is still assigned.
        FinishEffect(eff);
    }

    public void StopAll()
    {
        for (int i = 0; i < pool.Count; ++i)
        {
            // Goes through every pooled object, including inactive ones.
            Stop(pool[i]);
        }
    }

    void FinishEffect(EffectObject eff)
    {
        // Deactivation is what marks the object as free for reuse by GetEffect.
        eff.gameObject.SetActive(false);
    }
}
