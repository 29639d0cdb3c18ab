using UnityEngine;
using WFramework;

/// <summary>
/// Plays the background music on one audio source and the effects on another; clips are loaded by
/// name from Resources/Music.
/// </summary>
public class MusicMgr : MonoSingleton<MusicMgr>
{
    private AudioSource bgSource;
    private AudioSource effectSource;

    private void Awake()
    {
        bgSource = gameObject.AddComponent<AudioSource>();
        effectSource = gameObject.AddComponent<AudioSource>();
    }

    public float BgVolume
    {
        get { return bgSource.volume; }
        set { bgSource.volume = value; }
    }

    public float EffectVolmue
    {
        get { return effectSource.volume; }
        set { effectSource.volume = value; }
    }

    public void PlayBg(MusicType.BgMusic music, bool loop)
    {
        bgSource.clip = LoadClip(music.ToString());
        bgSource.loop = loop;
        bgSource.Play();
    }

    /// <summary>
    /// restart plays the clip from its start even when it is already playing.
    /// </summary>
    public void PlayEffect(MusicType.UI music, bool restart, float volume)
    {
        AudioClip clip = LoadClip(music.ToString());
        if (!restart && effectSource.isPlaying && effectSource.clip == clip)
        {
            return;
        }
        effectSource.clip = clip;
        effectSource.volume = volume;
        effectSource.Play();
    }

    public void StopBgMusic()
    {
        bgSource.Stop();
    }

    public void StartBgMusic()
    {
        bgSource.Play();
    }

    private AudioClip LoadClip(string name)
    {
        return Resources.Load<AudioClip>("Music/" + name);
    }
}
