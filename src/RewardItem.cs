using System.Collections;
using UnityEngine;
using UnityEngine.UI;

class RewardItem : ExtMonoBeh
{
    private Image _icon;
    private Text _count;
    private Animation _anims;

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
        _icon.sprite = ResStorage.GetSprite(icon);
        if (_count != null)
        {
            _count.text = "x" + count;
        }
    }

    /// <summary>
    /// The icon and count are hidden for the delay. The icons are then shown in turn, two seconds
    /// apart, and the last one stays.
    /// </summary>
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

        // An empty icons array throws here, after the icon has already been shown again.
        _icon.sprite = ResStorage.GetSprite(icons[0]);

        for (int i = 1; i < icons.Length; i++)
        {
            yield return new WaitForSeconds(2);
            _icon.sprite = ResStorage.GetSprite(icons[i]);
        }
    }

    /// <summary>
    /// Does nothing when the icon has no Animation. The clip name must exist on the component.
    /// </summary>
    public void PlayAnim(string clipName)
    {
        if (_anims == null)
        {
            return;
        }
        _anims.Stop();

        _anims.clip = _anims[clipName].clip;
        // The clip is only assigned and set to play on enable. Nothing starts it here.
        _anims.playAutomatically = true;
    }
}
