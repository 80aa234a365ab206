/*
 * Sets up a touchable item that calls a callback when a touch gesture begins and plays an effect
 * sound on 2D collisions, up to a set number of times.
 */
using System;
using UnityEngine;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using TouchScript.Events;

public class Item : MonoBehaviour
{
    public AudioClip effectAudioClip;

    public int time = 5;
    public int effectPlayCount = 10;

    Action onClick;

    void Awake()
    {
        // Awake subscribes to the child MetaGesture, so the callback given later through SetData
        // is the one that runs when it fires.
        var helper = GetComponentInChildren<MetaGesture>();
        helper.StateChanged += GestureHandler;
    }

    public void SetData(Action onClick)
    {
        this.onClick = onClick;

        Vector3[] path = iTweenPath.GetPath();
        // The item starts at the first point of the iTween path.
        transform.position = path[0];
    }

    public void GestureHandler(object sender, GestureStateChangeEventArgs args)
    {
        // Every gesture state other than Began is ignored, so one touch fires the callback once.
        if (args.State != Gesture.GestureState.Began)
        {
            return;
        }
        Debug.Log("GestureHandler" + args.State);
        if (onClick != null)
        {
            onClick();
        }
    }

    public void OnCollisionEnter2D(Collision2D coll)
    {
        // The sound stops after effectPlayCount collisions; 10 gives ten plays.
        if (effectAudioClip == null || effectPlayCount <= 0) return;

        SoundManager.PlayEffectSound(effectAudioClip);
        --effectPlayCount;
    }
}
