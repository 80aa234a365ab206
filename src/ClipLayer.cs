using System.Collections.Generic;
using System;

/// <summary>
/// This class defines a blueprint for an instance that holds every parameter
/// that relates to the layer of a clip
/// </summary>
[ System.Reflection.Obfuscation( Exclude = true ) ]
public class ClipLayer
{
    #region members
    /// <summary>
    /// Animation Track.
    /// </summary>
    private List<AnimationStateOnAuidoClip> mAnimationData = new List<AnimationStateOnAuidoClip>();
    /// <summary>
    /// Text Track.
    /// </summary>
    private List<TextStateOnAuidoClip> mTextData = new List<TextStateOnAuidoClip>();
    #endregion members

    /// <summary>
    /// Both tracks start as empty lists, so an entry is usable without assigning the lists.
    /// </summary>
    public ClipLayer()
    {
    }

    /// <summary>
    /// Gets or sets the animation data.
    /// </summary>
    /// <value>The animation data.</value>
    public List<AnimationStateOnAuidoClip> AnimationData
    {
        get { return mAnimationData; }
        // The setter replaces the list reference, and callers holding the old list keep the stale
        // one.
        set { mAnimationData = value; }
    }

    /// <summary>
    /// Gets or sets the text data.
    /// </summary>
    /// <value>The text data.</value>
    public List <TextStateOnAuidoClip> TextData
    {
        get { return mTextData; }
        set { mTextData = value; }
    }

}

/// <summary>
/// A complex structure that contains all the data of states of everything on the screen
/// depending on the clip 
/// </summary>
[ System.Reflection.Obfuscation( Exclude = true ) ]
public class ClipsStates
{
    #region members
    /// <summary>
    /// List that stores random index to play clips
    /// </summary>
    private List<int> mDataIndexRandom;

    private string folderPath = string.Empty;

    /// <summary>
    /// List that stores all the clip states
    /// </summary>
    private List <ClipEntry> mData = new List <ClipEntry>();
    #endregion
    public ClipsStates()
    {
    }

    /// <summary>
    /// Gets or sets the data.
    /// </summary>
    /// <value>The data.</value>
    public List <ClipEntry> Data
    {
        get { return mData; }
        set { mData = value; }
    }

    public string FolderPath
    {
        get { return folderPath; }
        set { folderPath = value; }
    }

    public ClipEntry GetClipEntryById( string id )
    {
        foreach ( ClipEntry ce in mData )
        {
            // The comparison is ordinal and case-sensitive. The first match wins if ids repeat,
            // and null is returned when there is no match.
            if ( ce.Id.Equals( id ))
            {
                return ce;
            }
        }

        return null;
    }

    /// <summary>
    /// Deals entries without repeats: every entry is returned once before any repeats. When the
    /// pool runs out, a new shuffled pool of all indices is built. For example, with 3 entries,
    /// calls 1 to 3 return each entry once in random order, and call 4 starts a new round.
    /// </summary>
    public ClipEntry GetRandomClipEntry()
    {
        if ( mDataIndexRandom == null
            || mDataIndexRandom.Count == 0 )
        {
            // The pool is sized from Data at refill time, so entries added or removed mid-round
            // are not seen until the next refill. Data must hold at least one entry, or the index
            // below has nothing to read.
            mDataIndexRandom = new List<int>( mData.Count );
            for ( int i=0; i < mData.Count; i++ )
            {
                    mDataIndexRandom.Add( i );
            }
            Shuffle( mDataIndexRandom );
        }

        // Taking from the front and removing it shrinks the pool by one per call, so the round
        // ends after Data.Count calls.
        ClipEntry result = mData[ mDataIndexRandom[ 0 ] ];
        mDataIndexRandom.RemoveAt( 0 );

        return result;
    }

    /// <summary>
    /// This is a Fisher-Yates shuffle. The int Range excludes its max, so newIndex lies in [i,
    /// Count - 1], and each permutation is equally likely. For example, with Count 3 at i = 0,
    /// newIndex is 0, 1 or 2.
    /// </summary>
    private void Shuffle( List <int> data ) 
    {
        if (null == data)
            return;

        int newIndex = 0;
        int tempValue = 0;
        for (int i = 0; i < data.Count; i++)
        {
            newIndex = UnityEngine.Random.Range (i, data.Count);
            tempValue = data[ i ];
            data[ i ] = data[ newIndex ];
            data[ newIndex ] = tempValue;
        }
    }
}
