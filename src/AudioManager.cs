using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 音效和背景音乐管理：音效可同时播放多个，背景音乐只播一首
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    private Dictionary<string, AudioClip> _clipDictionary = new Dictionary<string, AudioClip>();
    private Dictionary<string, AudioSource> _effectSources = new Dictionary<string, AudioSource>();
    private AudioSource _bgmSource;

    /// <summary>
    /// Kept like VoiceManager: the first keeps itself across scenes, later copies destroy themselves.
    /// </summary>
    private void Awake()
    {
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        LoadClips("Audio/Effects");
        LoadClips("Audio/BGM");
        _bgmSource = gameObject.AddComponent<AudioSource>();
        _bgmSource.loop = true;
    }

    private void LoadClips(string path)
    {
        foreach (AudioClip ac in Resources.LoadAll<AudioClip>(path))
        {
            _clipDictionary[ac.name] = ac;
        }
    }

    /// <summary>
    /// 播放音效，未知的名字不播放
    /// </summary>
    public void PlayEffect(string effectName, bool isLoop = false)
    {
        if (effectName == null || !_clipDictionary.ContainsKey(effectName))
        {
            return;
        }
        AudioSource source;
        if (!_effectSources.TryGetValue(effectName, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.playOnAwake = false;
            _effectSources.Add(effectName, source);
        }
        source.clip = _clipDictionary[effectName];
        source.loop = isLoop;
        source.Play();
    }

    public void StopEffect(string effectName)
    {
        AudioSource source;
        if (_effectSources.TryGetValue(effectName, out source))
        {
            source.Stop();
        }
    }

    /// <summary>
    /// 循环播放背景音乐，替换正在播放的那首
    /// </summary>
    public void PlayBGM(string bgmName)
    {
        if (!_clipDictionary.ContainsKey(bgmName))
        {
            return;
        }
        _bgmSource.clip = _clipDictionary[bgmName];
        _bgmSource.Play();
    }
}
