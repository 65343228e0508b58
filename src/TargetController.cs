/*
 * Runs a conveyor belt of catchable targets. Each frame, Update scrolls two belt strips and two
 * wheels, counts down a spawn timer that takes a pooled target of a kind weighted by the current
 * map's table, and in auto mode calls the same touch handler that the TOUCH event uses. A touch
 * awards every target within half the zone width of the zone centre; if there are none, the
 * rightmost target not yet past the zone's right edge fails. Rewards, drops and removals all go
 * through OnRewardTarget. Belt speed is one derived value that ChangeSpeedAll pushes to every live
 * target whenever a factor changes, and targetList holds only the targets that can still be
 * caught.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TargetController : MonoBehaviour {
    //Enum
    public enum EVENT
    {
        TOUCH,          //버튼 눌렀을때

        BELT_SHOW,      //벨트 보여주기
        BELT_MOVE,      //벨트 움직임
        ITEM_MAKE,      //아이템 생성

        CHANGE_FIELD,   //필드 변경
        ITEM_CLEAR_ALL, //아이템 모두 제거
    }

    /// <summary>
    /// How a target left the belt, passed to OnRewardTarget to choose between a reward and a drop;
    /// MISS comes only from the GameTarget FINISH event.
    /// </summary>
    private enum CATCH_KIND
    {
        SUCCESS = 0,    //성공
        FAIL,           //실패
        MISS,           //놓침
    }

    /// <summary>
    /// Held in a static field, so every instance shares one value.
    /// </summary>
    public enum STATUS
    {
        NORMAL, 
        AUTO
    }


    //Definition
    public PoolManager poolTarget;
    public UISprite spr_zone;
    public UILabel lb_bonus;

    public UIPanel panel_Belt;
    public GameObject belt1;
    public GameObject belt2;
    public GameObject belt1effect;
    public GameObject belt2effect;

    public GameObject wheel1;
    public GameObject wheel2;

    public GameObject zoneEffect;


    /// <summary>
    /// Set by the AUTO buff; while true, Update calls AutoPlay every frame.
    /// </summary>
    private bool isAuto;
    /// <summary>
    /// True during the BUS item event: every new target becomes COIN4 and speedValue gains an extra
    /// 1.5x factor.
    /// </summary>
    private bool isLuckyBus;

    /// <summary>
    /// Spawn countdown in timeScale units; it starts at 1, so the first target appears after one
    /// unit, and after each spawn it is reset to timeMax.
    /// </summary>
    private float remainTime = 1.0f;

    /// <summary>
    /// Copied into every new target; bomb, booster, cat, poison and ruby targets get endX 400
    /// instead of this value.
    /// </summary>
    private int startX = -400;
    private int endX = 260;

    public static STATUS status = STATUS.NORMAL;
    /// <summary>
    /// Targets still on the belt and catchable. Dropped targets leave this list before their drop
    /// plays, so they can no longer be hit, counted or sped up.
    /// </summary>
    private List<GameTarget> targetList = new List<GameTarget>();

    //Variable
    private float zoneSize = 100;
    private float zoneAddSize = 1;

    /// <summary>
    /// Multiplier from the SPEEDUP buff, 1 when no buff is active.
    /// </summary>
    private float speedUpValue = 1;
    /// <summary>
    /// Scale from belt movement per frame to wheel rotation per frame.
    /// </summary>
    private float rotateValue = 2;

    /// <summary>
    /// Multiplier from the BONUSUP buff; it only rises while buffs are applied and returns to 1
    /// when the buff ends.
    /// </summary>
    private int bonusUpValue = 1;

    /// <summary>
    /// Remaining booster time in timeScale units; each booster catch adds 5.
    /// </summary>
    private float boosterTime = 0;

    /// <summary>
    /// Build level added to the fever gauge gain of each successful catch.
    /// </summary>
    private float feverAddPower = 0;

    private TargetMapData mapData;
    /// <summary>
    /// Field base speed plus the build bonus. It is also the threshold above which the belt speed
    /// effects are shown.
    /// </summary>
    private float defaultSpeed = 100;

    /// <summary>
    /// Current map number, cast to FieldController.KIND to pick the base speed.
    /// </summary>
    private int fieldID = 1;

    //Property
    public float speedValue
    {
        // The factors multiply. For example, MAP2 (120) with SPEEDUP power 20 gives 144, and lucky
        // bus plus fever raise that to 144 × 1.5 × 1.5 = 324.
        get {
            float ret = defaultSpeed;
            ret *= speedUpValue;

            if (isLuckyBus)
            {
                ret *= 1.5f;
            }

            if (boosterTime > 0)
            {
                ret *= 1.5f;
            }

            if (FeverController.status == FeverController.STATUS.FEVER)
            {
                ret *= 1.5f;
            }

            return ret;
        }
    }

    //부스터 체크
    void CheckBooster()
    {
        // ChangeSpeedAll runs only on the frame the time crosses to zero, so targets drop the
        // booster factor once. Decrementing stops at the first value at or below zero, so a later
        // +5 starts from that slightly negative value.
        if (boosterTime > 0)
        {
            boosterTime -= Defines.timeScale;

            if (boosterTime <= 0)
            {
                ChangeSpeedAll();
            }
        }
    }

    //보너스 값
    int bonusValue
    {
        get
        {
            // The cast applies to bonus before the multiply, so bonus 2.7 with bonusUpValue 3
            // gives 2 × 3 = 6.
            return (int)UserData.Instance.bonus * bonusUpValue;
        }
    }

    //터치 시 게이지 올리는 값
    private float feverPower
    {
        get
        {
            // Base gain of 10 per catch plus the build level, e.g. level 5 gives 15.
            float ret = 10; 

            ret += feverAddPower;

            return ret;
        }
    }

    //존의 크기(버프 추가)
    public int GetZoneSize()
    {
        // Example: base 100 plus build level 20, times a ZONEUP factor of 1.5, gives 180; anything
        // above 300 is capped, and the cast truncates fractions.
        int addValue = UserData.Instance.GetBuildLevelForPower(3);
        int ret = (int)((zoneSize + addValue) * zoneAddSize);
        if (ret > 300)
        {
            ret = 300;
        }

        return ret;
    }

	// Use this for initialization
	void Start () 
    {
        // Listeners go first; then mapData is loaded, the costume and bonus label are set, field
        // speed is applied, the belt is laid out and stopped, and saved buffs are replayed a frame
        // later.
        EventManager.AddListener(EVENT.TOUCH, touchTarget);

        EventManager.AddListener<Build>(BuildListController.EVENT.BUY, UpdateBuild);

        EventManager.AddListener<Buff.KIND, Skill>(Buff.EVENT.BUFF_ON, OnBuff);
        EventManager.AddListener<Buff.KIND>(Buff.EVENT.BUFF_OFF, RemoveBuff);

        EventManager.AddListener<GameTarget>(GameTarget.EVENT.FINISH, OnRewardTarget);
        EventManager.AddListener<GameTarget>(GameTarget.EVENT.DROP, RemoveTarget);

        EventManager.AddListener<FeverController.STATUS>(FeverController.EVENT.CHANGE_STATUS, ChangeStatus);

        EventManager.AddListener<ItemEvent.KIND>(ItemEvent.EVENT.START, StartEvent);
        EventManager.AddListener<ItemEvent.KIND>(ItemEvent.EVENT.END, StopEvent);  

        EventManager.AddListener<int>(EVENT.CHANGE_FIELD, ChangeField);

        EventManager.AddListener(CharController.EVENT.DRESS, ChangeCostume);
        EventManager.AddListener(CharController.EVENT.UNDRESS, ChangeCostume);

        EventManager.AddListener<bool>(EVENT.BELT_MOVE, SetMoveBelt);
        EventManager.AddListener<bool>(EVENT.ITEM_MAKE, SetMakeItem);

        EventManager.AddListener(EVENT.ITEM_CLEAR_ALL, ClearAll);

        EventManager.AddListener<bool>(EVENT.BELT_SHOW, ShowBelt);

        mapData = BalanceManager.GetMapData(UserData.Instance.mapNo);

        ChangeCostume();
        ChangeField(UserData.Instance.mapNo);

        InitBelt();

        StartCoroutine(LoadBuff());        
	}

    //벨트 보이기
    private void ShowBelt(bool isShow)
    {
        // Only the panel's alpha changes, so a hidden belt keeps moving and spawning if those
        // flags are on.
        panel_Belt.alpha = isShow ? 1 : 0;
    }

    //빌드 업데이트
    private void UpdateBuild(Build item)
    {
        // Any purchase refreshes all three build-driven values, whatever item was bought; the zone
        // width is set at once rather than tweened.
        feverAddPower = UserData.Instance.GetBuildLevelForPower(1);

        UpdateDefaultSpeed();
        spr_zone.width = GetZoneSize();
    }

    private void ChangeCostume()
    {
        // Equipment is recalculated first so that bonusValue already reflects the new costume when
        // the label is rewritten.
        UserData.Instance.UpdateCostumeEquip();
        ChangeBonusUp(false);
    }

    private void ChangeField(int ID)
    {
        fieldID = ID;
        UpdateDefaultSpeed();
    }

    private void UpdateDefaultSpeed()
    {
        // mapData is reloaded here, so the spawn table follows the field. Example: MAP3 with build
        // level 15 gives a base speed of 140 + 15 = 155.
        mapData = BalanceManager.GetMapData(fieldID);
        switch ((FieldController.KIND)fieldID)
        {
            case FieldController.KIND.MAP1: defaultSpeed = 100; break;
            case FieldController.KIND.MAP2: defaultSpeed = 120; break;
            case FieldController.KIND.MAP3: defaultSpeed = 140; break;
            case FieldController.KIND.MAP4: defaultSpeed = 160; break;
            case FieldController.KIND.MAP5: defaultSpeed = 180; break;
            case FieldController.KIND.MAP6: defaultSpeed = 200; break;
        }

        defaultSpeed += UserData.Instance.GetBuildLevelForPower(2);
        // Live targets and the belt effects are updated to the new base at once.
        ChangeSpeedAll();
    }

    #region ItemEvent
    private void StartEvent(ItemEvent.KIND kind)
    {
        switch (kind)
        {
            case ItemEvent.KIND.BUS:
                {
                    // The flag is set before ChangeLuckyTarget, so the replacement targets
                    // MakeTarget creates are all COIN4.
                    isLuckyBus = true;
                    ChangeLuckyTarget();
                    ChangeSpeedAll();

                    // The firework loop ends by itself once StopEvent clears the flag.
                    StartCoroutine(StartFireWorks());
                }
                break;
        }
    }

    //이벤트 끝남
    private void StopEvent(ItemEvent.KIND kind)
    {
        switch (kind)
        {
            case ItemEvent.KIND.BUS:
                {
                    isLuckyBus = false;
                    ChangeSpeedAll();
                }
                break;
        }        
    }

    //이벤트 도중 폭죽 효과
    private IEnumerator StartFireWorks()
    {
        // The flag is checked only before each 0.7 s wait, so one more firework can play after the
        // event ends.
        while (isLuckyBus)
        {
            yield return new WaitForSeconds(0.7f); 
            Vector3 pos = Defines.GetOffset(GamePosController.Instance.posCenter.transform.position, Random.Range(-200, 200), Random.Range(100, 10));
            EffectManager.Instance.Play(EffectManager.NAME.M_2D_Firework_01, pos, spr_zone.gameObject, RenderQueueModifier.renderType.front);
        }
    }

    #endregion

    //보유 효과 표시
    private IEnumerator LoadBuff()
    {
        //UserData의 Init이 늦으므로 딜레이가 필요함
        yield return null;

        // Saved buffs replay through OnBuff, the same path as a live BUFF_ON, so each one also
        // plays its effects and saves. Skill.ID is read as the Buff.KIND.
        for (int i = 0; i < UserData.Instance.buffList.Count; i++)
        {
            Skill skill = UserData.Instance.buffList[i];
            OnBuff((Buff.KIND)skill.ID, skill);
        }
    }

    //보너스 업 적용
    private void ChangeBonusUp(bool isEffect)
    {
        // The label shows the integer bonus, e.g. "X6".
        lb_bonus.text = string.Format("X{0}", bonusValue);

        if (isEffect)
        {
            EffectManager.Instance.Play(EffectManager.NAME.M_2D_LightHit_01, lb_bonus.transform.position, spr_zone.gameObject, RenderQueueModifier.renderType.front);

        }
    }

    #region Buff
    //버프 온
    private void OnBuff(Buff.KIND kind, Skill skill)
    {
        // ZONEUP and SPEEDUP overwrite their multiplier (power 50 gives 1.5), and BONUSUP keeps
        // the larger value. A save follows every call, including kinds no case handles.
        switch (kind)
        {
            case Buff.KIND.AUTO:
                {
                    isAuto = true;
                    zoneEffect.SetActive(true);
                }
                break;
            case Buff.KIND.ZONEUP:
                {
                    zoneAddSize = 1 + (skill.power / 100f);
                    EffectManager.Instance.Play(EffectManager.NAME.M_2D_WaterMagic_02, spr_zone.transform.position, spr_zone.gameObject, RenderQueueModifier.renderType.front);
                    // The width animates over 0.5 s, so the hit tests that read spr_zone.width
                    // grow with it rather than jumping.
                    TweenWidth.Begin(spr_zone, .5f, GetZoneSize());
                }
                break;
            case Buff.KIND.SPEEDUP:
                {
                    speedUpValue = 1 + (skill.power / 100f);
                    ChangeSpeedAll();
                }
                break;
            case Buff.KIND.BONUSUP:
                {
                    if (bonusUpValue < skill.power)
                    {
                        bonusUpValue = skill.power;
                    }

                    ChangeBonusUp(true);
                }
                break;
        }
        UserData.Instance.Save(true);

    }

    //버프 오프
    private void RemoveBuff(Buff.KIND kind)
    {
        // Each case puts its factor back to neutral; unlike OnBuff, nothing is saved here.
        switch (kind)
        {
            case Buff.KIND.AUTO: 
                {
                    isAuto = false;
                    zoneEffect.SetActive(false);
                }
                break;
            case Buff.KIND.ZONEUP:
                {
                    zoneAddSize = 1;    //정상

                    EffectManager.Instance.Play(EffectManager.NAME.M_2D_PickItem_03, spr_zone.transform.position, spr_zone.gameObject, RenderQueueModifier.renderType.front);

                    TweenWidth.Begin(spr_zone, .5f, GetZoneSize());
                }
                break;
            case Buff.KIND.SPEEDUP:
                {
                    speedUpValue = 1;
                    ChangeSpeedAll();
                }
                break;
            case Buff.KIND.BONUSUP:
                {
                    bonusUpValue = 1;
                    ChangeBonusUp(false);
                }
                break;
        }        
    }
    #endregion

    //럭키버스 타입의 재료로 변경
    private void ChangeLuckyTarget()
    {
        // Swaps every target on the belt for a lucky one in place. New targets take the old
        // positions and the current speed, and the old ones go back to the pool.
        Defines.PlaySFX("PickItem_02");

        GameTarget oldTarget;
        GameTarget newTarget;

        List<GameTarget> finds = new List<GameTarget>();
        // A copy is needed because targetList is cleared and then refilled by MakeTarget; without
        // it the old targets would be lost before they are pooled.
        finds.AddRange(targetList.ToArray());

        targetList.Clear();

        for (int i = 0; i < finds.Count; i++)
        {
            oldTarget = finds[i];

            newTarget = MakeTarget();
            newTarget.transform.position = oldTarget.transform.position;

            EffectManager.Instance.Play(EffectManager.NAME.M_2D_PickItem_02, newTarget.transform.position, newTarget.icon_object.gameObject, RenderQueueModifier.renderType.front);

        }

        while (finds.Count > 0)
        {
            poolTarget.DeActive(finds[0].gameObject);
            finds.RemoveAt(0);
        }
    }

    //피버 타입 변경
    private void ChangeStatus(FeverController.STATUS feverStatus)
    {
        // Both branches recompute speed because speedValue reads the fever status; only entering
        // fever is counted in the statistics.
        if (feverStatus == FeverController.STATUS.FEVER)
        {
            UserData.Instance.statistics.TotalFever++;
            Defines.PlaySFX("FeverTime");
            ChangeSpeedAll();
        }
        else
        {
            ChangeSpeedAll();
        }
    }

    //벨트 스피드 변경
    private void ChangeSpeedAll()
    {
        // The belt effects show whenever any multiplier is active. For example, a base of 100 with
        // the booster gives 150, which is above 100.
        for (int i = 0; i < targetList.Count; i++)
        {
            targetList[i].speed = speedValue;
        }

        if (speedValue > defaultSpeed)
        {
            belt1effect.SetActive( true );
            belt2effect.SetActive( true );
        }
        else
        {
            belt1effect.SetActive( false );
            belt2effect.SetActive( false );
        }
    }

    //벨트 스피드
    private float beltSpeed
    {
        get
        {
            // Distance the belt strips move this frame.
            return Defines.timeScale * speedValue;
        }
    }

    //아이템 생성 시간(상황에 따라 변동)
    private float timeMax
    {
        get
        {
            // The spawn interval shrinks as speed grows, so the belt moves timeMax × speedValue =
            // 100 units between spawns; e.g. at speed 200 the interval is 0.5.
            return 100 / speedValue;
        }
    }

    //벨트 초기화
    private void InitBelt()
    {
        // belt2 starts 780 units left of belt1 so the two strips tile. SetMoveBelt(false) keeps
        // the belt and spawning stopped until BELT_MOVE true arrives.
        lb_bonus.text = string.Format("X{0}", bonusValue);

        VectorUtil.localx(belt1.transform, 0);
        VectorUtil.localx(belt2.transform, belt1.transform.localPosition.x - 780);

        SetMoveBelt(false);

        feverAddPower = UserData.Instance.GetBuildLevelForPower(1);
        spr_zone.width = GetZoneSize();        
    }

    private bool isBeltMove = false;
    private bool isMakeItem = false;
    //벨트 이동
    private void MoveBelt()
    {
        // Both strips move right together. A strip past x 800 is shifted by the other strip's x
        // minus 1550; e.g. belt1 at 801 with belt2 at 21 moves to -728, left of belt2.
        VectorUtil.addlocalx(belt1.transform, beltSpeed);
        VectorUtil.addlocalx(belt2.transform, beltSpeed);

        float x1 = belt1.transform.localPosition.x;
        float x2 = belt2.transform.localPosition.x;

        if (x1 > 800)
        {
            VectorUtil.addlocalx(belt1.transform, belt2.transform.localPosition.x - 1550);
        }


        if (x2 > 800)
        {
            VectorUtil.addlocalx(belt2.transform, belt1.transform.localPosition.x - 1550);
        }

        // The rotation is negative and proportional to the belt step, so the wheels turn with the
        // belt and stop when it stops.
        VectorUtil.rotateAddZ(wheel1.transform, -(beltSpeed * rotateValue));
        VectorUtil.rotateAddZ(wheel2.transform, -(beltSpeed * rotateValue));
    }
     
    //존 터치 했을 때
    private void touchTarget()
    {
        // An empty belt does nothing, so there is no combo or fever change.
        if (targetList.Count == 0)
        return;

        //x축 기준 정렬
        targetList.Sort(new SortComparer());

        //x축 기준 가장 오른쪽에 위치한 아이템을 찾는다.
        GameTarget lastTarget = null;
        // The zone's right edge in local x; sorting by descending x makes the first target left of
        // this edge the rightmost one not yet past the zone.
        float zoneMaxPosRight = spr_zone.width / 2;
        float pos = spr_zone.transform.localPosition.x + zoneMaxPosRight;

        // Example: the zone at x 0 with width 100 has its edge at 50; with targets at 120, 40 and
        // -30, the target at 40 is chosen.
        for (int i = 0; i < targetList.Count; i++)
        {
            if (targetList[i].transform.localPosition.x < pos)
            {
                lastTarget = targetList[i];
                break;
            }
        }

        // GetSuccessZoneAll is evaluated first, so every target in the zone is always awarded; the
        // chosen target fails only when nothing was in the zone.
        if (!GetSuccessZoneAll() && lastTarget != null)
        {
            OnFail(lastTarget);
        }
    }

    //성공여부 확인
    private bool CheckSuccess(GameTarget target)
    {
        // 겹침 확인
        float dist = Vector2.Distance(spr_zone.transform.localPosition, target.transform.localPosition);
        float width = spr_zone.width / 2;

        if (width >= dist)
        {
            return true;
        }

        return false;
    }

    //자동 터치
    private bool CheckSuccessAuto(GameTarget target)
    {
        //4분의 1만큼 줄인 크기로 넉넉하게 터치
        float dist = Vector2.Distance(spr_zone.transform.localPosition, target.transform.localPosition);
        // Uses half the normal radius, so auto play waits until a target is near the zone centre.
        float width = spr_zone.width / 4;

        if (width >= dist)
        {
            return true;
        }

        return false;
    }

    //2개 동시 터치 확인
    private bool CheckSuccessDouble(GameTarget target)
    {
        // True only for a target more than 50 units right of the zone centre, whatever its
        // vertical position.
        float margin = 50;

        if (target.transform.localPosition.x > spr_zone.transform.localPosition.x + margin)
        {
            return true;
        }

        return false;
    }


    //코인의 타입별 증가량
    private int GetCoinSize(GameTarget.KIND kind)
    {
        // These sizes match the multipliers OnRewardTarget passes to MakeCoin.
        switch (kind)
        {
            case GameTarget.KIND.COIN:      return 1;
            case GameTarget.KIND.COIN2:     return 3;
            case GameTarget.KIND.COIN3:     return 5;
            case GameTarget.KIND.COIN4:     return 10;
            default:                        return 1;
        }
    }

    //영역에 들어온 모든 재료들을 터치 했을때
    private bool GetSuccessZoneAll()
    {
        // Collects every target currently inside the zone radius.
        List<GameTarget> finds = targetList.FindAll(GameTarget => CheckSuccess(GameTarget));

        //이펙트 표시해 주기
        if (finds.Count > 1)
        {
            // Only the first target's kind sets the shown value. Example: coinPower 2, bonusValue
            // 3 and a COIN2 first give 2 × 3 × 3 = 18.
            int bonus = ( (int)UserData.Instance.coinPower * bonusValue * GetCoinSize( finds[ 0 ].kind ) );

            EventManager.Broadcast<Vector3, int>(DoubleCounter.EVENT.SHOW, Defines.GetOffset(spr_zone.transform.position, 0, 80), bonus);
        }


       
        // Each target found is rewarded separately, so several targets give several combo and
        // fever increments.
        for (int i = 0; i < finds.Count; i++)
        {
            GameTarget target = finds[i];
            OnSuccess(target);
        }

        // True means at least one catch, which tells touchTarget not to register a fail.
        return finds.Count > 0;
    }

    //타겟 성공
    private void OnSuccess(GameTarget target)
    {
        // Combo and fever rise for every kind, bomb and poison included.
        if (target == null)
            return;

        EventManager.Broadcast(ComboController.EVENT.COMBO_SUCCESS);
        EventManager.Broadcast<float>(FeverController.EVENT.GAUGE_UP, feverPower);

        // Statistics are counted before the reward, so the cat and bomb achievement checks see the
        // new total.
        switch (target.kind)
        {
            case GameTarget.KIND.BOMB:      UserData.Instance.statistics.TotalBomb++; break;
            case GameTarget.KIND.CAT:       UserData.Instance.statistics.TotalCat++; break;
            case GameTarget.KIND.BOOSTER:   UserData.Instance.statistics.TotalBoost++; break;
        }

        //보상
        OnRewardTarget(target, CATCH_KIND.SUCCESS);

        // Bomb and poison play their own effects in OnRewardTarget, so the pickup effect and sound
        // are skipped.
        if (target.kind == GameTarget.KIND.POISON || target.kind == GameTarget.KIND.BOMB)
            return;

        EffectManager.Instance.Play(EffectManager.NAME.M_2D_PickItem_05, target.transform.position, spr_zone.gameObject, RenderQueueModifier.renderType.front);
        Defines.PlayCappedSFX("PickItem_02", string.Format("PickSound_{0}", Defines.GetTimeNow()));
    }

    //타겟 터치 실패
    private void OnFail(GameTarget target)
    {
        if (target == null)
            return;

        // Every fail breaks the combo and lowers the gauge, even for targets that are dropped
        // rather than removed.
        EventManager.Broadcast(ComboController.EVENT.COMBO_FAIL);
        EventManager.Broadcast<float>(FeverController.EVENT.GAUGE_DOWN, 20);     //고정 20 감소

        OnRewardTarget(target, CATCH_KIND.FAIL);
    }

    //코인 생성
    private IEnumerator MakeCoin(int bonus, Vector3 pos)
    {
        //1~10개의 GameCoin
        int count = bonus;

        if (count > 10)
        {
            count = 10;
        }
        else if (count <= 0)
        {
            count = 1;
        }

        float delay = 0.2f / count;

        // The first coin is deferred by one frame after the coroutine starts.
        yield return null;

        pos = Defines.GetOffset(pos, 0, 20);

        // Only the first coin carries the whole value, coinPower × bonus; the later ones broadcast
        // 0 and are visual only.
        int coin = (int)UserData.Instance.coinPower * bonus;
        EventManager.Broadcast<Vector3, int>(CoinCounter.EVENT.SHOW, Defines.GetOffset(pos, 0, 50), coin);

        //첫 코인은 이펙트 없이 그냥 생성
        EventManager.Broadcast<Vector3, int, GameCoin.KIND>(GameCoin.EVENT.MAKE_COIN, pos, coin, GameCoin.KIND.BELT_JUMP);

        //2번 째 부터는 열라 코인으로
        for (int i = 0; i < count - 1; i++)
        {
            yield return new WaitForSeconds(delay);
            EventManager.Broadcast<Vector3, int, GameCoin.KIND>(GameCoin.EVENT.MAKE_COIN, pos, 0, GameCoin.KIND.BELT_JUMP);
        }
    }

    //아이템 생성
    private GameTarget MakeTarget()
    {
        // The kind picks the pool prefab by name; GetObject then supplies an instance that starts
        // at the local origin.
        GameTarget.KIND kind;
        if (isLuckyBus)
        {
            kind = GameTarget.KIND.COIN4;
        }
        else
        {
            kind = GetSeed();
        }

        poolTarget.SetPrefab( GetTypeToString( kind ) );

        GameObject findObj = poolTarget.GetObject(false);
        findObj.transform.localPosition = Vector3.zero;

        GameTarget target = findObj.GetComponent<GameTarget>();
        target.startX = startX;
        target.endX = endX;

        // These kinds travel on to endX 400 instead of 260.
        if (kind == GameTarget.KIND.BOMB ||
            kind == GameTarget.KIND.BOOSTER ||
            kind == GameTarget.KIND.CAT ||
            kind == GameTarget.KIND.POISON ||
            kind == GameTarget.KIND.RUBY)
        {
            target.endX = 400;
        }

        // The target starts at the current speedValue, so it matches the targets already moving.
        target.Play( kind, speedValue, (int)UserData.Instance.coinPower );

        targetList.Add(target);

        return target;
    }

    //아이템 종류 랜덤 비율
    private GameTarget.KIND GetSeed()
    {
        if( mapData == null )
            return GameTarget.KIND.COIN;

        // Kinds own consecutive ranges of 0..Total-1. Example: Coin 50, Coin2 30, Coin3 20 and
        // Total 100 give COIN for 0–49, COIN2 for 50–79 and COIN3 for 80–99.
        int seed = Random.Range(0, mapData.Total);

        //코인
        int percentTemp = 0;

        //코인1
        if (seed >= percentTemp && seed < percentTemp + mapData.Coin)
        {
            return GameTarget.KIND.COIN;
        }
        percentTemp += mapData.Coin;

        //코인2
        if (seed >= percentTemp && seed < percentTemp + mapData.Coin2)
        {
            return GameTarget.KIND.COIN2;
        }
        percentTemp += mapData.Coin2;

        //코인3
        if (seed >= percentTemp && seed < percentTemp + mapData.Coin3)
        {
            return GameTarget.KIND.COIN3;
        }
        percentTemp += mapData.Coin3;

        //코인4
        if (seed >= percentTemp && seed < percentTemp + mapData.Coin4)
        {
            return GameTarget.KIND.COIN4;
        }
        percentTemp += mapData.Coin4;

        //고양이
        if (seed >= percentTemp && seed < percentTemp + mapData.Cat)
        {
            return GameTarget.KIND.CAT;
        }
        percentTemp += mapData.Cat;

        //부스터
        if (seed >= percentTemp && seed < percentTemp + mapData.Booster)
        {
            return GameTarget.KIND.BOOSTER;
        }
        percentTemp += mapData.Booster;

        //폭탄
        if (seed >= percentTemp && seed < percentTemp + mapData.Bomb)
        {
            return GameTarget.KIND.BOMB;
        }
        percentTemp += mapData.Bomb;

        //독약
        if (seed >= percentTemp && seed < percentTemp + mapData.Poison)
        {
			// Poison is allowed only if some ally is alive, not poisoned and has a non-zero ID;
			// otherwise the roll passes the ruby range and ends as COIN.
			List<Ally> finds = UserData.Instance.allyList.FindAll(Ally => Ally.isPoison == false && Ally.GetLive() == true && Ally.ID != 0);

            //살아있으며 중독이 아닌 놈이 없으면 여기 타지 않게 한다.

            if (finds.Count != 0)
            {
                return GameTarget.KIND.POISON;
            }
        }
        percentTemp += mapData.Poison;

        //핑크다이아
        if (seed >= percentTemp && seed < percentTemp + mapData.Ruby)
        {
            return GameTarget.KIND.RUBY;
        }

        // Any seed beyond the summed ranges also becomes COIN.
        return GameTarget.KIND.COIN;
    }

    //CSV의 타입을 스프라이트 이름으로 변경
    private string GetTypeToString(GameTarget.KIND kind)
    {
        // Returns the prefab name for each kind; unlisted kinds give an empty name.
        switch (kind)
        {
            case GameTarget.KIND.COIN:  return "BeltCoin";
            case GameTarget.KIND.RUBY:  return "BeltRuby";
            case GameTarget.KIND.CAT:  return "BeltCat";
            case GameTarget.KIND.BOMB:  return "BeltBomb";
            case GameTarget.KIND.COIN2:  return "BeltCoin2";
            case GameTarget.KIND.COIN3:  return "BeltCoin3";
            case GameTarget.KIND.COIN4:  return "BeltCoin4";
            case GameTarget.KIND.BOOSTER:  return "BeltBooster";
            case GameTarget.KIND.POISON:  return "BeltPoison";
            default:  return string.Empty;
        }
    }

    //벨트 이동 여부
    public void SetMoveBelt(bool enable)
    {
        // Starting or stopping the belt also switches spawning and every live target's isPlay.
        // SetMakeItem alone can stop spawning while the belt keeps moving.
        isBeltMove = enable;
        SetMakeItem(enable);

        for (int i = 0; i < targetList.Count; i++)
        {
            targetList[i].isPlay = enable;
        }
    }

    //아이템 생성 여부
    public void SetMakeItem(bool enable)
    {
        isMakeItem = enable;
    }

    //모든 아이템 지우기
    public void ClearAll()
    {
        // The loop runs backwards because RemoveTarget shrinks the list on each call.
        for (int i = targetList.Count - 1; i >= 0; i--)
        {
            RemoveTarget(targetList[i]);
        }
    }

	// Update is called once per frame
	void Update () 
    {
        // Booster time runs down even while the belt is stopped.
        if(isBeltMove)
        {
            MoveBelt();
        }

        CheckBooster();

        if (isMakeItem)
        {
            MakeItem();
        }

        if (isAuto)
        {
            AutoPlay();
        }
	}

    //아이템을 만들어내는 시간 간격
    private void MakeItem()
    {
        //speedValue가 100%일때 remainTime == 1
        remainTime -= Defines.timeScale;

        // remainTime is reset only at spawn time, so a speed change takes effect from the next
        // interval.
        if (remainTime <= 0)
        {
            remainTime = timeMax;
            MakeTarget();
        }
    }

    //자동실행
    private void AutoPlay()
    {
        // Auto play touches only when all of these hold: something is in the zone, no bomb or
        // poison is in the zone, something is within the quarter-width radius, and, for a zone of
        // 150 or wider, some target is more than 50 right of centre.
        List<GameTarget> finds = null;

        //존 안에 들어온 터겟이 없으면 중지
        finds = targetList.FindAll(GameTarget => CheckSuccess(GameTarget));

        if (finds != null && finds.Count == 0)
            return;

        //독약이나 폭탄이 있으면 중지
        GameTarget avoidTarget = finds.Find(GameTarget => GameTarget.kind == GameTarget.KIND.BOMB || GameTarget.kind == GameTarget.KIND.POISON);
        if (avoidTarget != null)
            return;

        //자동으로 먹기 "쉽게" 되는 아이템이 없을 경우 중지
        finds = targetList.FindAll(GameTarget => CheckSuccessAuto(GameTarget));

        if (finds != null && finds.Count == 0)
            return;

        //두개 이상 먹을 수 있는 존이 아니라면 좌측에서 두개가 동시에 들어왔을 경우 중지
        if (spr_zone.width >= 150)
        {
            finds = targetList.FindAll(GameTarget => CheckSuccessDouble(GameTarget));
        }        

        if (finds != null && finds.Count == 0)
            return;


        //작동준비 완료! 실행
        touchTarget();
    }

    //타겟 제거
    private void RemoveTarget(GameTarget target)
    {
        // Used for every target that finishes normally; drops leave the list without going back to
        // the pool.
        targetList.Remove(target);
        poolTarget.DeActive(target.gameObject);
    }

    //보상(공용)
    private void OnRewardTarget(GameTarget target, CATCH_KIND catchKind)
    {
        // Removal is the default. Drops and bombs clear it so the object stays for its animation
        // while it leaves targetList. Example: COIN2 caught with bonusValue 4 calls MakeCoin(12),
        // which makes 10 objects worth coinPower × 12.
        bool isRemove = true;

        switch (target.kind)
        {
            case GameTarget.KIND.COIN:      
                {
                    if (catchKind == CATCH_KIND.SUCCESS)
                    {
                        StartCoroutine(MakeCoin(bonusValue, target.transform.position));
                    }
                    else
                    {
                        StartCoroutine(MakeCoin(1, target.transform.position));
                    }
                }
                break;
            case GameTarget.KIND.COIN2:
                {
                    if (catchKind == CATCH_KIND.SUCCESS)
                    {
                        StartCoroutine(MakeCoin(bonusValue * 3, target.transform.position));
                    }
                    else
                    {
                        StartCoroutine(MakeCoin(3, target.transform.position));
                    }
                }
                break;
            case GameTarget.KIND.COIN3:
                {
                    if (catchKind == CATCH_KIND.SUCCESS)
                    {
                        StartCoroutine(MakeCoin(bonusValue * 5, target.transform.position));
                    }
                    else
                    {
                        StartCoroutine(MakeCoin(5, target.transform.position));
                    }
                }
                break;
            case GameTarget.KIND.COIN4:
                {
                    if (catchKind == CATCH_KIND.SUCCESS)
                    {
                        StartCoroutine(MakeCoin(bonusValue * 10, target.transform.position));
                    }
                    else
                    {
                        StartCoroutine(MakeCoin(10, target.transform.position));
                    }
                }
                break;
            case GameTarget.KIND.BOOSTER:
                {
                    if (catchKind == CATCH_KIND.SUCCESS)
                    {
                        // Catches stack, e.g. two boosters give 10 units.
                        boosterTime += 5;
                    }
                    else if (catchKind == CATCH_KIND.FAIL)
                    {
                        // A failed booster falls off the belt, but a missed one is simply removed.
                        isRemove = false;
                        target.PlayDrop();
                        targetList.Remove(target);
                    }

                    // Runs for every outcome so the booster factor and belt effects stay current.
                    ChangeSpeedAll();
                }
                break;
            case GameTarget.KIND.POISON:
                {
                    // Poison hits an ally on a catch or a fail, but not on a miss; the target is
                    // removed in all three cases.
                    if (catchKind == CATCH_KIND.SUCCESS || catchKind == CATCH_KIND.FAIL)
                    {
                        UserData.Instance.statistics.TotalPoison++;
                        EffectManager.Instance.Play(EffectManager.NAME.CFXM4_Hit_Paint_C, target.transform.position, spr_zone.gameObject, RenderQueueModifier.renderType.front);

                        EventManager.Broadcast(CharController.EVENT.POISON_RANDOM);
                    }
                }
                break;
            case GameTarget.KIND.CAT:
                {
                    if (catchKind == CATCH_KIND.SUCCESS)
                    {
                        // TotalCat was already incremented in OnSuccess; the achievement is
                        // broadcast to both achievement listeners.
                        if( UserData.Instance.statistics.TotalCat >= 10)
                        {
                            EventManager.Broadcast<KiwiCommon.ACHIEVEMENT_KIND>( KiwiAOS_GooglePlay.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.EVENT_CAT_10 );
                            EventManager.Broadcast<KiwiCommon.ACHIEVEMENT_KIND>( KiwiIOS_GameCenter.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.EVENT_CAT_10 );
                        }

                        EventManager.Broadcast<int>(CatController.EVENT.MAKE, (int)UserData.Instance.coinPower);
                    }
                    else if (catchKind == CATCH_KIND.FAIL)
                    {
                        isRemove = false;
                        target.PlayDrop();
                        targetList.Remove(target);
                    }
                }
                break;
            case GameTarget.KIND.RUBY:
                {
                    if (catchKind == CATCH_KIND.SUCCESS)
                    {
                        EventManager.Broadcast<Vector3, int, GameRuby.KIND>(GameRuby.EVENT.MAKE, target.transform.position, 1, GameRuby.KIND.BELT_JUMP);
                    }
                    else if (catchKind == CATCH_KIND.FAIL)
                    {
                        isRemove = false;
                        target.PlayDrop();
                        targetList.Remove(target);
                    }
                }
                break;
            case GameTarget.KIND.BOMB:
                {
                    if (catchKind == CATCH_KIND.SUCCESS || catchKind == CATCH_KIND.FAIL)
                    {
                        OnBomb(target);
                        // OnBomb has already dropped this bomb with its neighbours, so it must not
                        // also go back to the pool here.
                        isRemove = false;
                    }
                }
                break;
        }

        if (isRemove)
        {
            RemoveTarget(target);
        }
    }

    //폭탄 효과
    private void OnBomb(GameTarget target)
    {
        // Reacts to a bomb. It checks the achievement, plays the explosion, has a random living
        // ally speak, shakes the screen, lowers fever by 20, and drops every target within 300
        // units.
        if( UserData.Instance.statistics.TotalBomb >= 10)
        {
            EventManager.Broadcast<KiwiCommon.ACHIEVEMENT_KIND>( KiwiAOS_GooglePlay.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.EVENT_BOMB_10 );
            EventManager.Broadcast<KiwiCommon.ACHIEVEMENT_KIND>( KiwiIOS_GameCenter.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.EVENT_BOMB_10 );
        }
        
        EffectManager.Instance.Play(EffectManager.NAME.M_2D_AirExplode_02, target.transform.position, spr_zone.gameObject, RenderQueueModifier.renderType.front);

        List<Ally> finds = UserData.Instance.allyList.FindAll(Ally => Ally.GetLive() == true);

        // ID 0 is used when no ally is alive.
        int ID = 0;
        if (finds.Count != 0)
        {
            ID = finds[UnityEngine.Random.Range(0, finds.Count)].ID;
        }

        string content = string.Format(Defines.CSVFormat(Defines.CSV.Talk_Event), ID, (int)TalkBox.EVENT_KIND.BOMB);

        EventManager.Broadcast<CharAlly.KIND, string>(CharController.EVENT.TALK, (CharAlly.KIND)ID, content);

        EventManager.Broadcast(FieldController.EVENT.SCREEN_SHAKE);

        EventManager.Broadcast<float>(FeverController.EVENT.GAUGE_DOWN, 20);     //고정 20 감소

        // The bomb itself is at distance 0, so it is among the targets dropped.
        List<GameTarget> removes = targetList.FindAll(GameTarget => Vector2.Distance(GameTarget.transform.localPosition, target.transform.localPosition) < 300);
        for (int i = 0; i < removes.Count; i++)
        {
            targetList.Remove(removes[i]);
            removes[i].PlayDrop();
        }
    }

    //타겟을 놓친 경우
    private void OnRewardTarget(GameTarget target)
    {
        // Registered for the GameTarget FINISH event, so a target that reaches its end unplayed
        // counts as a miss.
        OnRewardTarget(target, CATCH_KIND.MISS);
    }
}


//X순으로 정렬
public class SortComparer : IComparer<GameTarget>
{
    /// <summary>
    /// Sorts by descending local x, so index 0 is the rightmost target, which touchTarget's scan
    /// depends on.
    /// </summary>
    public int Compare(GameTarget x, GameTarget y)
    {
        if (x.transform.localPosition.x > y.transform.localPosition.x)
        {
            return -1;
        }
        else if (x.transform.localPosition.x < y.transform.localPosition.x)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
}
