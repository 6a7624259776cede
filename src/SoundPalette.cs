/*
 * Plays sounds through AudioSource children it creates under itself. Each effect kind gets one
 * source, made on first use and reused after that. PlaySound instead makes a new positioned source
 * on every call and records its requested volume, so the BGM switches can rescale it. Every
 * created source is kept for StopAll.
 */
using System.Collections.Generic;
using Evvezo.Utils;
using UnityEngine;

public class SoundPalette : SingletonMono<SoundPalette>
{
    public enum SOUND_EFFECT
    {
        CLICK,
        POPUP_OPEN,
        POPUP_CLOSE,
        EXPLOSION,
        GACHA
    }

    private readonly Dictionary<SOUND_EFFECT, AudioSource> effectSources = new Dictionary<SOUND_EFFECT, AudioSource>();
    private readonly Dictionary<AudioSource, float> musicVolumes = new Dictionary<AudioSource, float>();
    private readonly List<AudioSource> sources = new List<AudioSource>();
    /// <summary>
    /// Multiplier for PlaySound sources, set to 0 or 1 by the BGM switches.
    /// </summary>
    private float bgmVolume = 1f;

    public void PlaySoundEffect(SOUND_EFFECT effect)
    {
        AudioSource source;
        if (!effectSources.TryGetValue(effect, out source))
        {
            source = CreateSource(effect.ToString(), new AudioClip());
            effectSources.Add(effect, source);
        }
        // Replaying an effect restarts its single source, so overlapping plays of the same effect
        // cut each other off.
        source.Play();
    }

    public AudioSource PlaySound(AudioClip clip, float volume, float pitch, Vector3 position)
    {
        AudioSource source = CreateSource("Sound", clip);
        source.transform.position = position;
        // Volume 0.5 with BGM off plays at 0; EnableVolumeBGM later restores 0.5 * 1 from the
        // stored value.
        source.volume = volume * bgmVolume;
        source.pitch = pitch;
        musicVolumes.Add(source, volume);
        source.Play();
        return source;
    }

    public void StopAll(float fadeTime)
    {
        foreach (AudioSource source in sources)
        {
            source.Stop();
        }
    }

    public void DisableVolumeBGM()
    {
        SetVolumeBGM(0f);
    }

    public void EnableVolumeBGM()
    {
        SetVolumeBGM(1f);
    }

    private void SetVolumeBGM(float value)
    {
        bgmVolume = value;
        foreach (KeyValuePair<AudioSource, float> pair in musicVolumes)
        {
            pair.Key.volume = pair.Value * value;
        }
    }

    private AudioSource CreateSource(string sourceName, AudioClip clip)
    {
        GameObject go = new GameObject(sourceName);
        go.transform.SetParent(transform, false);
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        sources.Add(source);
        return source;
    }
}
