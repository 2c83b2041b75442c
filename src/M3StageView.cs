/*
 * Plays the events of one visual chip stage. Each event (destroy, drop, regenerate, reproduce,
 * jump, attack) has a StageEventGroup made of an optional effect object, a field effect and a
 * sound. Depending on the event, the group is paired with a clip from an optional M3Animatroller
 * or with a DOTween or Tween fallback on _view. Methods that return a float give the animation
 * length so callers can time their follow-up steps.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
internal class StageEventGroup
{
    public GameObject Fx;
    public AudioSource Sound;
    public M3FieldFx SpawnFx = M3FieldFx.None;

    public void Hide()
    {
        if (Fx != null)
        {
            Fx.SetActive(false);
        }
    }

    /// <summary>
    /// Deactivating before activating restarts the effect object even if it was already on. The
    /// field effect is used only when no object is set, and the sound plays only when sound is
    /// switched on.
    /// </summary>
    public void Show(int cell)
    {
        if (Fx != null)
        {
            Fx.SetActive(false);
            Fx.SetActive(true);
        }
        else if (SpawnFx != M3FieldFx.None)
        {
            GameWnd.Field.SpawnFx(SpawnFx, cell);
        }

        if (Sound != null && AudioManager.Instance.IsSoundOn())
            Sound.Play();
    }
}

internal class M3StageView : ExtMonoBeh
{
    [SerializeField]
    private RectTransform _view;

    [SerializeField]
    private StageEventGroup _destroy;
    [SerializeField]
    private StageEventGroup _drop;
    [SerializeField]
    private StageEventGroup _regenerate;
    [SerializeField]
    private StageEventGroup _reproduct;
    [SerializeField]
    private StageEventGroup _jump;
    [SerializeField]
    private StageEventGroup _attack;

    private M3Animatroller _animatroller;

    protected override void OnAwake()
    {
        base.OnAwake();

        // Event effects start hidden.
        HideAll();

        _animatroller = GetComponent<M3Animatroller>();
    }

    private void OnEnable()
    {
        if (_view != null)
        {
            _view.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the destroy, drop, regenerate and reproduce effects; the jump and attack effects are
    /// left as they are.
    /// </summary>
    public void HideAll()
    {
        _destroy.Hide();
        _drop.Hide();
        _regenerate.Hide();
        _reproduct.Hide();
    }

    public virtual Vector2 Size
    {
        get { return SelfRect.sizeDelta; }
        set
        { 
            if (SelfRect != null)
            {
                SelfRect.sizeDelta = value;
            }
            else
            {
                GetComponent<RectTransform>().sizeDelta = value;
            }
        }
    }

    /// <summary>
    /// Returns the Destroy clip length when one exists; otherwise hides _view at once and returns
    /// 0.
    /// </summary>
    public float ShowDestroy(int cell)
    {
        _destroy.Show(cell);
        if (_animatroller != null && _animatroller.Have(M3AnimType.Destroy))
        {
            return _animatroller.Play(M3AnimType.Destroy);
        }
        _view.gameObject.SetActive(false);
        return 0;
    }

    public void ShowDrop(float duration)
    {
        _drop.Show(-1);
        // Bounces _view back to its zero anchored position with one jump of height 10, lasting 30%
        // longer than the duration given.
        _view
            .DOJumpAnchorPos(Vector2.zero, 10, 1, duration * 1.3f);
    }

    public void ShowReproduct()
    {
        _reproduct.Show(-1);
    }

    public void ShowAttack()
    {
        _attack.Show(-1);
        if (_animatroller != null)
        {
            _animatroller.Play(M3AnimType.Attack);
        }
    }

    public void OnSpawn()
    {
        if (_view != null)
        {
            // Resets the scale that the regenerate fallback may have tweened to zero.
            _view.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    public void ShowRegenerateDown(float duration, int cell)
    {
        _regenerate.Show(cell);

        if (_animatroller != null && _animatroller.Have(M3AnimType.RegenerateDown))
        {
            _animatroller.Play(M3AnimType.RegenerateDown);
        }
        else
        {
            // The fallback shrinks _view to nothing; ShowRegenerateUp grows it back.
            _view.DOScale(0, duration);
        }
    }

    public void ShowRegenerateUp(float duration)
    {
        if (_animatroller != null && _animatroller.Have(M3AnimType.RegenerateUp))
        {
            _animatroller.Play(M3AnimType.RegenerateUp);
        }
        else
        {
            // Starts from zero scale on x and y, with z kept at 1.
            _view.transform.localScale = new Vector3(0, 0, 1);
            _view.DOScale(1, duration);
        }
    }

    public float ShowJump(float dist, int cell)
    {
        _jump.Show(cell);

        var anim = M3Const.JumpTime;
        if (_animatroller != null && _animatroller.Have(M3AnimType.Jump))
        {
            anim = _animatroller.Play(M3AnimType.Jump);
        }

        // Scales up to 1.6 + dist over 0.25 s, holds for anim - 0.5 s, then scales back over 0.25
        // s, so the whole tween lasts anim. With anim 1 and dist 0.2, it reaches 1.8 and holds for
        // 0.5 s.
        new TweenSequence().
            Add(new TweenScale(0.25f, _view.transform, 1.6f + dist)).
            Add(new TweenWait(anim - 0.5f, null)).
            Add(new TweenScale(0.25f, _view.transform, 1f));

        return anim;
    }

    public bool HaveSpecialIdle()
    {
        return _animatroller != null && _animatroller.Have(M3AnimType.SpIdle);
    }

    public bool HaveDestroy()
    {
        return _animatroller != null && _animatroller.Have(M3AnimType.Destroy);
    }

    public float Play(M3AnimType anim)
    {
        if (_animatroller != null)
            return _animatroller.Play(anim);
        return 0;
    }

    public RectTransform View { get { return _view; } }
}
