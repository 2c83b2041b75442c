/*
 * Shows one reward slot, either as a sprite icon or as a prefab taken from a UniStorage, together
 * with an "x" count. Setup with a delay hides the slot in the Appear coroutine and then plays this
 * object's Animation. ShowReward instead steps the icon through a list of sprites. PlayAnim stops
 * the icon's Animation and makes the named clip its default auto-playing clip.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

class RewardItem : ExtMonoBeh
{
    private Image _icon;
    private Text _count;
    private Animation _anims;
    private ExtMonoBeh _prefab;

    protected override void OnAwake()
    {
        base.OnAwake();

        _icon = this.GetChild<Image>("icon");
        _count = this.GetChild<Text>("txt_count");
        if (_icon != null)
        {
            _anims = _icon.GetComponent<Animation>();
        }
    }

    public void Setup(string icon, int count)
    {
        // This overload requires the "icon" child, unlike the resource overload, which checks for
        // it.
        _icon.sprite = ResStorage.GetSprite(icon);
        if (_count != null)
        {
            _count.text = "x" + count;
        }
    }

    public int ResId { get; private set; }

    /// <summary>
    /// Shows the reward prefab of resId from storage, or the resource's icon when it has none, with
    /// the count. With show set it stays hidden for delay seconds and then plays its show clip;
    /// show 0 updates it in place, as for the doubled reward.
    /// </summary>
    public void Setup(float delay, UniStorage storage, int resId, int count, int show = 1)
    {
        ResId = resId;
        // A prefab from an earlier Setup is hidden before a new one is fetched, so a reused slot
        // does not keep showing it.
        if (_prefab != null)
        {
            _prefab.Visible = false;
        }
        _prefab = storage.Get(resId, Self);
        if (_icon != null)
        {
            // The icon shows only when the storage returned no prefab for the resource; its sprite
            // is set either way.
            _icon.gameObject.SetActive(_prefab == null);
            _icon.sprite = ResStorage.GetSprite(DataStorage.Resources[resId].Icon);
        }
        if (_count != null)
        {
            _count.text = "x" + count;
        }
        if (show == 0)
        {
            return;
        }
        if (delay > 0f)
        {
            StartCoroutine(Appear(delay));
        }
        else
        {
            PlayShow();
        }
    }

    private IEnumerator Appear(float delay)
    {
        // Only the prefab and the count are hidden during the delay; the icon keeps whatever state
        // it had.
        SetShown(false);
        yield return new WaitForSeconds(delay);
        SetShown(true);
        PlayShow();
    }

    private void PlayShow()
    {
        // The show clip is the Animation on this object itself, not the icon's _anims used by
        // PlayAnim.
        var anims = GetComponent<Animation>();
        if (anims != null)
        {
            anims.Play();
        }
    }

    private void SetShown(bool vis)
    {
        if (_prefab != null)
        {
            _prefab.Visible = vis;
        }
        if (_count != null)
        {
            _count.gameObject.SetActive(vis);
        }
    }

    public void ShowReward(float delay, params string[] icons)
    {
        StartCoroutine(SwitchRewards(icons, delay));
    }

    private IEnumerator SwitchRewards(string[] icons, float delay)
    {
        _icon.gameObject.SetActive(false);
        if (_count != null)
        {
            _count.gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(delay);
        _icon.gameObject.SetActive(true);
        if (_count != null)
        {
            _count.gameObject.SetActive(true);
        }

        // The first sprite appears as soon as the delay ends, and each later one replaces it after
        // 2 s. Three icons therefore take the delay plus 4 s, and the last one stays.
        _icon.sprite = ResStorage.GetSprite(icons[0]);

        for (int i = 1; i < icons.Length; i++)
        {
            yield return new WaitForSeconds(2);
            _icon.sprite = ResStorage.GetSprite(icons[i]);
        }
    }

    public void PlayAnim(string clipName)
    {
        if (_anims == null)
        {
            return;
        }
        _anims.Stop();

        // Nothing here calls Play; the clip only becomes the default, and playAutomatically is
        // set.
        _anims.clip = _anims[clipName].clip;
        _anims.playAutomatically = true;
    }
}
