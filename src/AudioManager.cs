using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds on its own AudioSources and the scene's music source, honouring the
/// sound and music options. A sound given a channel id above 0 replaces whatever that channel was
/// playing; id 0 takes any free source.
/// </summary>
class AudioManager : MonoBehaviour
{
    static AudioManager _instance;
    // Static, so the options outlive a host that was destroyed and created again.
    static ISoundOptions _options;

    private AudioSource _music;
    private readonly List<AudioSource> _free = new List<AudioSource>();
    private readonly Dictionary<int, AudioSource> _channels = new Dictionary<int, AudioSource>();

    public static AudioManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<AudioManager>();
            }
            return _instance;
        }
    }


    public void SetOptions(ISoundOptions options)
    {
        _options = options;
    }


    /// <summary>
    /// Sound and music are on until options are set, as in fresh options.
    /// </summary>
    public bool IsSoundOn()
    {
        return _options == null || _options.Sound;
    }


    bool IsMusicOn()
    {
        return _options == null || _options.Music;
    }


    /// <summary>
    /// Takes the scene's music source and starts it under the music option.
    /// </summary>
    public void SetMusic(AudioSource music)
    {
        _music = music;
        PlayMusic();
    }


    /// <summary>
    /// Called again after the music option changes: the music keeps playing, muted while the
    /// option is off.
    /// </summary>
    public void PlayMusic()
    {
        if (_music == null)
        {
            return;
        }
        _music.mute = !IsMusicOn();
        if (!_music.isPlaying)
        {
            _music.Play();
        }
    }


    public void PlaySound(AudioClip clip, bool loop = false, float delay = 0f, int id = 0)
    {
        if (clip == null || !IsSoundOn())
        {
            return;
        }
        var source = GetSource(id);
        source.Stop();
        source.clip = clip;
        source.loop = loop;
        source.mute = false;
        source.PlayDelayed(delay);
    }


    public void PlaySound(string name, bool loop, float delay)
    {
        PlayExternalSound(name, loop, delay, 0);
    }


    /// <summary>
    /// Plays a clip loaded by its Resources path; a missing clip plays nothing.
    /// </summary>
    public void PlayExternalSound(string name, bool loop, float delay, int id)
    {
        PlaySound(Resources.Load<AudioClip>(name), loop, delay, id);
    }


    public void PlayExternalSound(string name, bool loop, float delay, AUDIO_ID id)
    {
        PlayExternalSound(name, loop, delay, (int)id);
    }


    /// <summary>
    /// Stops every sound of the manager whose clip has this name; the music is not touched.
    /// </summary>
    public void StopSound(string name)
    {
        foreach (var source in Sources())
        {
            if (source.clip != null && source.clip.name == name)
            {
                source.Stop();
            }
        }
    }


    /// <summary>
    /// Stops all sounds and lets go of the music source, which belongs to the scene being left.
    /// </summary>
    public void Clear()
    {
        foreach (var source in Sources())
        {
            source.Stop();
            source.clip = null;
        }
        _music = null;
    }


    AudioSource GetSource(int id)
    {
        AudioSource source;
        if (id > 0)
        {
            if (!_channels.TryGetValue(id, out source) || source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
                _channels[id] = source;
            }
            return source;
        }
        source = _free.Find(s => s != null && !s.isPlaying);
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            _free.Add(source);
        }
        return source;
    }


    IEnumerable<AudioSource> Sources()
    {
        foreach (var source in _free)
        {
            if (source != null)
            {
                yield return source;
            }
        }
        foreach (var source in _channels.Values)
        {
            if (source != null)
            {
                yield return source;
            }
        }
    }


    /// <summary>
    /// Sounds already playing, loops above all, fall silent while the sound option is off.
    /// </summary>
    void Update()
    {
        bool mute = !IsSoundOn();
        foreach (var source in Sources())
        {
            if (source.mute != mute)
            {
                source.mute = mute;
            }
        }
    }
}
