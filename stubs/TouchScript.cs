// Stand-in for TouchScript: a MetaGesture whose state changes raise StateChanged. A touch is
// delivered with SendMessage("TouchBegan") to the gesture's object. Only the members the code calls.
using System;
using UnityEngine;

namespace TouchScript.Events
{
    public class GestureStateChangeEventArgs : EventArgs
    {
        public Gestures.Gesture.GestureState State { get; private set; }

        public GestureStateChangeEventArgs(Gestures.Gesture.GestureState state)
        {
            State = state;
        }
    }
}

namespace TouchScript.Gestures
{
    public abstract class Gesture : MonoBehaviour
    {
        public enum GestureState { Possible, Began, Changed, Ended, Cancelled, Failed }

        GestureState state = GestureState.Possible;

        public event EventHandler<Events.GestureStateChangeEventArgs> StateChanged;

        public GestureState State
        {
            get { return state; }
            protected set
            {
                state = value;
                if (StateChanged != null) StateChanged(this, new Events.GestureStateChangeEventArgs(value));
            }
        }
    }

    /// <summary>Reports every touch: a touch begins, then ends.</summary>
    public class MetaGesture : Gesture
    {
        public void TouchBegan()
        {
            State = GestureState.Began;
            State = GestureState.Ended;
        }
    }
}

/// <summary>Item.cs names this namespace of TouchScript's simple gestures and uses none of them.</summary>
namespace TouchScript.Gestures.Simple
{
    public abstract class SimpleGesture : Gesture { }
}
