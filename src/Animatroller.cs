using UnityEngine;

/// <summary>
/// Plays the show and hide clips of a widget through its legacy Animation component.
/// </summary>
class Animatroller : ExtMonoBeh
{
    [SerializeField]
    private AnimationClip _show;

    [SerializeField]
    private AnimationClip _hide;

    private Animation _anims;

    protected override void OnAwake()
    {
        base.OnAwake();
        _anims = GetComponentInChildren<Animation>();
        if (_anims != null)
        {
            AddClip(_show);
            AddClip(_hide);
        }
    }

    private void AddClip(AnimationClip clip)
    {
        if (clip != null)
        {
            // Animation.AddClip accepts only legacy clips.
            clip.legacy = true;
            _anims.AddClip(clip, clip.name);
        }
    }

    public void OnShow()
    {
        Play(_show);
    }

    /// <summary>
    /// Returns the length of the hide clip, so the caller can hide the widget once it has played;
    /// 0 without one.
    /// </summary>
    public float OnHide()
    {
        return Play(_hide);
    }

    private float Play(AnimationClip clip)
    {
        if (_anims == null || clip == null)
        {
            return 0f;
        }
        _anims.Stop();
        _anims.Play(clip.name);
        return clip.length;
    }
}
