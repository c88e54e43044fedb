/*
 * Keeps one persistent AudioSource for voice lines, keyed by name from every clip under
 * Resources/Audio/Voices. PlayVoices(string) plays one clip at once, replacing whatever was
 * playing. PlayVoices(string[]) plays a list in order: each clip starts a coroutine that waits out
 * its length, advances _index and calls back in. When _index passes the end, IsFinishEffect is set
 * and StopDelayCallVoices resets the sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class VoiceManager : MonoBehaviour
{
    public static VoiceManager Instance;

    private Dictionary<string, AudioClip> _voiceDictionary;
    private AudioSource _voiceSource;

    [HideInInspector]
    public bool IsFinishEffect;
    private int _index;

    private void Awake()
    {
        // The first instance to wake claims Instance and loads clips; any later copy fails the
        // check below and destroys itself.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            _voiceSource = GetComponent<AudioSource>();

            LoadVoice();
        }

        if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        _voiceSource.playOnAwake = false;
        _voiceSource.loop = false;
    }

    private void LoadVoice()
    {
        _voiceDictionary = new Dictionary<string, AudioClip>();
        AudioClip[] clipArr = Resources.LoadAll<AudioClip>("Audio/Voices");

        foreach (AudioClip ac in clipArr)
        {
            // Dictionary.Add throws on a repeated key, so two clips with the same name stop
            // loading partway.
            _voiceDictionary.Add(ac.name, ac);
        }
    }

    public AudioClip PlayVoices(string voiceName)
    {
        if (_voiceDictionary.ContainsKey(voiceName))
        {
            _voiceSource.clip = _voiceDictionary[voiceName];
            _voiceSource.Play();

            return _voiceSource.clip;
        }

        // An unknown name returns null and leaves the current clip playing.
        return null;
    }

    public void ChangeVoiceMuteState(bool state)
    {
        _voiceSource.mute = state;
    }

    public void StopVoice()
    {
        _voiceSource.Stop();
        _voiceSource.clip = null;
    }

    public void PlayVoices(string[] voiceNames)
    {
        if (voiceNames == null || voiceNames.Length <= 0)
        {
            return;
        }

        // 1000 is the marker StopDelayCallVoices leaves behind; a new sequence then starts from
        // index 0.
        if (_index == 1000)
        {
            _index = 0;
        }

        if (_index >= voiceNames.Length)
        {
            IsFinishEffect = true;
            StopDelayCallVoices();
            return;
        }

        // An unknown name starts no coroutine, so the chain stops there and IsFinishEffect is not
        // set.
        if (_voiceDictionary.ContainsKey(voiceNames[_index]))
        {
            _voiceSource.clip = _voiceDictionary[voiceNames[_index]];
            _voiceSource.Play();

            IsFinishEffect = false;
            StartCoroutine(DelayCallBack1(_voiceSource.clip.length, voiceNames));
        }
    }

    private IEnumerator DelayCallBack1(float time, string[] voiceNames)
    {
        yield return new WaitForSeconds(time);
        _index++;
        PlayVoices(voiceNames);
    }

    public void StopDelayCallVoices()
    {
        _voiceSource.Stop();
        _voiceSource.clip = null;
        _index = 1000;
        // Cancels any pending DelayCallBack1, so a stopped sequence does not resume.
        StopAllCoroutines();
    }
}
