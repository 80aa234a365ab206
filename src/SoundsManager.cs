using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays the cat's events: each event's voice clip from the cat's clip data, whose animation cues
/// CatEventProcessor follows. A new event replaces a running one.
/// </summary>
public class SoundsManager : MonoBehaviour
{
    public enum Event
    {
        NULL,
        GameBubbleStartFishEye,
        GameBubbleClickMainBtn,
        GameBubbleItemShowRoof,
        GameBubbleMisssedBubbleThenReturnStick,
        GameBubbleStartLevelNormal,
        GameBubbleReturnHome,
        GameBubbleYouWin
    }

    static SoundsManager instance;
    static ClipsStates clipsStates;

    public Event CurrentEventState { get; set; }

    public static SoundsManager GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// The cat's clip data, read once from Resources/CatClips.
    /// </summary>
    public static ClipsStates ClipsStates
    {
        get
        {
            if (clipsStates == null)
            {
                IDeserializer deserializer = new XmlDeserializer(XmlDeserializer.CreateDefaultSettings(), null);
                var asset = (TextAsset)Resources.Load("CatClips");
                clipsStates = (ClipsStates)deserializer.Deserialize(new StringReader(asset.text), typeof(ClipsStates));
            }
            return clipsStates;
        }
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Plays the entry named by id, or by the event when id is empty; every caller replaces the
    /// running event. The callback runs once, when the event ends.
    /// </summary>
    public void Play(Event soundEvent, string id, bool replace, Action callback = null)
    {
        var entry = ClipsStates.GetClipEntryById(string.IsNullOrEmpty(id) ? soundEvent.ToString() : id);
        var clip = (AudioClip)Resources.Load(ClipsStates.FolderPath + "/" + entry.Id);
        CurrentEventState = soundEvent;
        CattVoiceCpuCodeLogicManager.instance.StartEvent(entry, clip, callback);
    }

    public void StopInterrupt()
    {
        CattVoiceCpuCodeLogicManager.instance.StopInterrupt();
    }
}
