/*
 * Character on the level that plays reaction animations with matching sounds. Update counts down
 * shared timers: _minorTimer blocks new reactions while one plays, _specialIdleTimer triggers a
 * random idle clip, and two more timers throttle taps and bomb reactions. Game hooks for chip
 * spawn, collect and upgrade, and for events of types 0 and 2, raise per-move counters that OnMove
 * resets. A reaction plays when a counter first crosses its threshold. The ability, win, defeat
 * and angry calls play their clips directly and push back the idle timer.
 */
using System;
using UnityEngine;

class PersView : ExtMonoBeh, IEventListener
{
    [SerializeField] AutoHider _abilityFxObject = null;
    [SerializeField] Transform _abilityFxPivot = null;
    [SerializeField] float _abilityFxDelay = 0;
    [SerializeField] float[] _abilitiesFxDelay = null;

    [Space(10)]
    [SerializeField] public AudioClip CastSound = null;
    [SerializeField] public AudioClip HitSound = null;
    [SerializeField] public AudioClip Special1Sound = null;

    [Space(10)]
    [SerializeField] AudioClip[] _animSounds = null;

    /// <summary>
    /// The order in which taps cycle. The length of the last clip here sets the tap cooldown.
    /// </summary>
    readonly string[] _tapAnims = { "idle_wait", "idle_foot", "idle_look", "win", "angry" };
    readonly string[] _idleAnims = { "idle_wait", "idle_foot", "idle_look" };

    [SerializeField] float _onUpgradeDelay = 3;

    [Space(10)]
    [SerializeField]
    M3FieldFxData[] _fxes = new M3FieldFxData[0];

    Animation _anims;

    int _curTapAnim = 0;

    float _specialIdleTimer = 0;
    float _minorTimer = 0;
    float _onUpgradeTimer = 0;
    float _skipTapTimer = 0;

    int _comboCounter = 0;
    int _frogCounter = 0;
    int _eggCounter = 0;

    int _bossAbilityRandom = 0;

    UnityEngine.Events.UnityAction _onApply = null;

    protected override void OnAwake()
    {
        base.OnAwake();
        _anims = GetComponent<Animation>();
        // Integer Random.Range excludes the maximum, so the first random idle comes after 5 to 9
        // seconds.
        _specialIdleTimer = UnityEngine.Random.Range(5, 10);

        if(_anims != null && _anims["idle"] != null)
        {
            _anims.Play("idle");
            PlayAnimSound("idle");
        }

        // Registers for event types 0 and 2, which OnEvent handles.
        EventsManager.Instance.AddListener(0, this);
        EventsManager.Instance.AddListener(2, this);
    }

    public void PlayAnimSound(string clipName)
    {
        // Plays the first sound whose name equals the clip name; if none matches, nothing plays.
        for (int i = 0; i < _animSounds.Length; i++)
            if (_animSounds[i].name == clipName)
            {
                AudioManager.Instance.PlaySound(_animSounds[i]);
                break;
            }
    }

    void Update()
    {
        _specialIdleTimer -= Time.deltaTime;
        _minorTimer -= Time.deltaTime;
        _onUpgradeTimer -= Time.deltaTime;
        _skipTapTimer -= Time.deltaTime;

        // This runs every frame while the timer is negative, and PlayMinor resets the timer only
        // when it actually plays a clip.
        if (_specialIdleTimer < 0)
            PlayMinor(_idleAnims[UnityEngine.Random.Range(0, _idleAnims.Length)]);
    }

    public void DisableSpecialIdle()
    {
        // MaxValue keeps random idles from firing until another play method sets the timer again.
        _specialIdleTimer = float.MaxValue;
    }

    public void PlayAbility(int level)
    {
        // The clip is "ability" plus the level when the character has it, otherwise "ability", or
        // "ability0" when that is also missing. Level 0 skips straight to the fallback.
        string ability = _anims["ability"] == null ? "ability0" : "ability";
        if (level > 0)
        {
            ability = "ability" + level;
            if(_anims[ability] == null)
                ability = _anims["ability"] == null ? "ability0" : "ability";
        }

        _anims.CrossFade(ability, 0.3f);
        PlayAnimSound(ability);
        _anims.CrossFadeQueued("idle", 0.3f);
        _minorTimer = _anims[ability].length;
        _specialIdleTimer = _minorTimer + UnityEngine.Random.Range(5, 10);
        AudioManager.Instance.PlaySound(CastSound);

        if (_abilityFxObject != null)
        {
            // The effect is activated 0.4 seconds after the cast, starting at zero scale.
            new TweenWait(0.4f, () =>
            {
                _abilityFxObject.Activate();
                _abilityFxObject.gameObject.HackBundleMaterials();
                _abilityFxObject.transform.localScale = Vector3.zero;
            }).DoAlive();
        }
    }

    public float PlayBossAbility(UnityEngine.Events.UnityAction onApply)
    {
        _onApply = onApply;
        // The first call always picks ability0 because the chance starts at 0. Later calls pick
        // ability1 75 times in 100.
        string ability = UnityEngine.Random.Range(0, 100) < _bossAbilityRandom ? "ability1" : "ability0";
        _bossAbilityRandom = 75;
        _anims.Play(ability);
        PlayAnimSound(ability);
        _minorTimer = _anims[ability].length;
        _specialIdleTimer = _minorTimer + UnityEngine.Random.Range(5, 10);
        // Returns the clip length. The stored onApply is invoked once, from the onHit event in
        // OnAnimationEvent.
        return _minorTimer;
    }

    public void PlayWin()
    {
        _anims.CrossFade("win", 0.3f);
        PlayAnimSound("win");
        _anims.CrossFadeQueued("idle", 0.3f);
        _minorTimer = _anims["win"].length;
        _specialIdleTimer = _minorTimer + UnityEngine.Random.Range(5, 10);
    }

    public void PlayDefeat()
    {
        _anims.CrossFade("defeat", 0.3f);
        PlayAnimSound("defeat");
        _minorTimer = _anims["defeat"].length;
        _specialIdleTimer = _minorTimer + UnityEngine.Random.Range(5, 10);
    }

    public void PlayIdle()
    {
        _anims.CrossFade("idle", 0.3f);
        PlayAnimSound("idle");
    }

    public void PlayAngry()
    {
        _anims.CrossFade("angry", 0.3f);
        PlayAnimSound("angry");
        _anims.CrossFadeQueued("idle", 0.3f);
        _minorTimer = _anims["angry"].length;
        _specialIdleTimer = _minorTimer + UnityEngine.Random.Range(5, 10);
    }

    public void PlayTap()
    {
        // Taps are ignored during the cooldown or while a reaction is running.
        if (_skipTapTimer > 0 || _minorTimer > 0)
            return;

        if (_curTapAnim >= _tapAnims.Length)
            _curTapAnim = 0;

        PlayMinor(_tapAnims[_curTapAnim]);
        // The index advances even if PlayMinor declined to play.
        _curTapAnim++;
        // The cooldown equals the length of the last tap clip. After a full cycle, 10 to 19 extra
        // seconds are added.
        _skipTapTimer = _anims[_tapAnims[_tapAnims.Length - 1]].length;

        if (_curTapAnim >= _tapAnims.Length)
            _skipTapTimer = _anims[_tapAnims[_tapAnims.Length - 1]].length + UnityEngine.Random.Range(10, 20);
    }

    public void OnChipUpgrade(M3Chip chip)
    {
        // Only bomb chips trigger the win reaction, and at most once per _onUpgradeDelay seconds.
        if(chip.Type == M3ChipType.ColorBomb || chip.Bonus == M3ChipBonus.VertBomb || chip.Bonus == M3ChipBonus.HorBomb || chip.Bonus == M3ChipBonus.AreaBomb)
        {
            if(_onUpgradeTimer < 0)
            {
                PlayMinor("win");
                _onUpgradeTimer = _onUpgradeDelay;
            }
        }
    }

    public void OnMove()
    {
        _comboCounter = 0;
        _frogCounter = 0;
        _eggCounter = 0;
    }

    public void OnChipSpawn(M3Chip chip)
    {
        int rate = 0;
        // Eggs weigh 1 and blockers weigh 3. Angry plays when the per-move sum first reaches 3;
        // for example, two eggs and then a stone takes it from 2 to 5.
        if (chip.Type == M3ChipType.Egg)
            rate = 1;
        if (chip.Bonus == M3ChipBonus.Web || chip.Bonus == M3ChipBonus.Ice || chip.Type == M3ChipType.Stone || chip.Type == M3ChipType.Roots || chip.Bonus == M3ChipBonus.TrolFire)
            rate = 3;

        if (_eggCounter < 3 && _eggCounter + rate >= 3)
            PlayMinor("angry");
        _eggCounter += rate;
    }

    public void OnChipCollect(M3ChipType type, M3ChipBonus bonus)
    {
        if (type == M3ChipType.None)
            return;

        // Win plays on the 20th collected chip of a move, while the counter is still 19.
        if (_comboCounter == 19)
            PlayMinor("win");
        _comboCounter++;
    }

    public void OnShowTips()
    {
        PlayMinor("idle_wait");
    }

    void PlayMinor(string anim)
    {
        // Only from the idle default clip once the current reaction has ended; missing clips are
        // skipped rather than thrown on.
        if (_anims != null && _anims.clip != null && _anims.clip.name == "idle" && _minorTimer <= 0 && _anims[anim] != null)
        {
            _anims.CrossFade(anim, 0.3f);
            PlayAnimSound(anim);
            _minorTimer = _anims[anim].length;
            _anims.CrossFadeQueued("idle", 0.3f);
            _specialIdleTimer = UnityEngine.Random.Range(10, 20) + _anims.clip.length;
        }
    }

    public Transform AbilityPivot
    {
        get { return _abilityFxPivot; }
    }

    public float AbilityDelay(int level)
    {
        // Uses the per-level delay when the level is listed, otherwise the shared delay.
        return level < _abilitiesFxDelay.Length ? _abilitiesFxDelay[level] : _abilityFxDelay;
    }

    public bool OnEvent(int type, string eventData, int eventParam, ExtMonoBeh sender)
    {
        if (type == 0 || type == 2)
        {
            // Angry plays when the move's summed event parameters first reach 4. The method always
            // returns false.
            if (_frogCounter < 4 && _frogCounter + eventParam >= 4)
                PlayMinor("angry");
            _frogCounter += eventParam;
        }

        return false;
    }

    public void OnAnimationEvent(string evnt)
    {
        if (evnt == "onHit" && _onApply != null)
        {
            _onApply();
            _onApply = null;
        }
    }

    public void CopyFxsesToField(M3FieldView field)
    {
        // Entries with no Fx are skipped.
        for (int i = 0; i < _fxes.Length; i++)
            if(_fxes[i].Fx != null)
                field.AddFx(_fxes[i]);
    }
}
