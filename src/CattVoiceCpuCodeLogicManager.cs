using System;
using UnityEngine;

/// <summary>
/// Runs one cat event at a time: its clip entry on the cat's voice source, its state, and its
/// callback once the voice has played out.
/// </summary>
public class CattVoiceCpuCodeLogicManager : MonoBehaviour
{
    public enum EState
    {
        None,
        Play,
        Stop
    }

    public static CattVoiceCpuCodeLogicManager instance;

    Action _callback;

    public EState CurrentState { get; private set; }

    public ClipEntry CurrentClipEntry { get; private set; }

    void Awake()
    {
        instance = this;
    }

    public void StartEvent(ClipEntry clipEntry, AudioClip clip, Action callback)
    {
        CurrentClipEntry = clipEntry;
        _callback = callback;
        CurrentState = EState.Play;
        SoundManager.instance.catEventSource.clip = clip;
        SoundManager.instance.catEventSource.Play();
    }

    /// <summary>
    /// The cat returns to idle while the voice plays out; CatEventProcessor then ends the event.
    /// </summary>
    public void StopInterrupt()
    {
        if (CurrentState == EState.Play)
        {
            CurrentState = EState.Stop;
        }
    }

    void Update()
    {
        if (CurrentState == EState.Play && !SoundManager.instance.catEventSource.isPlaying)
        {
            StopEvent();
        }
    }

    /// <summary>
    /// Clears the event before its callback runs, so the callback may start the next one.
    /// </summary>
    public void StopEvent()
    {
        var callback = _callback;
        _callback = null;
        CurrentClipEntry = null;
        CurrentState = EState.None;
        SoundsManager.GetInstance().CurrentEventState = SoundsManager.Event.NULL;
        if (callback != null)
        {
            callback();
        }
    }
}
