using System;

/// <summary>
/// Purpose of this class is to store time at which we need to change animation state.
/// </summary>
[ System.Reflection.Obfuscation( Exclude = true ) ]
public class AnimationStateOnAuidoClip : IComparable
{
    /// <summary>
    /// The new animation state.
    /// </summary>
    private string mNewAnimationState;
    /// <summary>
    /// The animation start time.
    /// </summary>
    private float mAnimationStartTime;
    /// <summary>
    /// The animation speed.
    /// </summary>
    private float mAnimationSpeed;

    #region constructor
    /// <summary>
    /// Default constructor
    /// </summary>
    public AnimationStateOnAuidoClip( )
    {
    }

    /// <summary>
    /// constructor with all data in parameter
    /// </summary>
    /// <param name="newAnimationState">New animation state name.</param>
    /// <param name="animationStartTime">Time at which animation has to change.</param>
    /// <param name="animationSpeed">Animation speed to play state.</param>
    public AnimationStateOnAuidoClip( string newAnimationState, float animationStartTime, float animationSpeed )
    {
        // The start time is in the same units as the clip playback position, and the speed is
        // applied when the state is entered.
        mNewAnimationState = newAnimationState;
        mAnimationStartTime = animationStartTime;
        mAnimationSpeed = animationSpeed;
    }
    #endregion


    /// <summary>
    /// Gets or sets the new animation state.
    /// </summary>
    /// <value>The new animation state.</value>
    public string NewAnimationState
    {
        get { return mNewAnimationState ; }
        set { mNewAnimationState = value ; }
    }

    /// <summary>
    /// Gets or sets the animation start time.
    /// </summary>
    /// <value>The animation start time.</value>
    public float AnimationStartTime
    {
        get { return mAnimationStartTime ; }
        set { mAnimationStartTime = value ; }
    }

    /// <summary>
    /// Gets or sets the animation speed.
    /// </summary>
    /// <value>The animation speed.</value>
    public float AnimationSpeed
    {
        get { return mAnimationSpeed; }
        set { mAnimationSpeed = value; }
    }

    #region IComparable implementation

    /// <summary>
    /// Orders cues by start time so a sorted track fires in playback order. A null argument sorts
    /// before every instance. The argument is expected to be another AnimationStateOnAuidoClip.
    /// </summary>
    public int CompareTo(object obj) {
        if (obj == null) return 1;

        AnimationStateOnAuidoClip otherComponentData = obj as AnimationStateOnAuidoClip;
        // Equal start times compare as 0, so List.Sort may leave such cues in either order.
        return mAnimationStartTime.CompareTo( otherComponentData.AnimationStartTime );
    }

    #endregion
}
