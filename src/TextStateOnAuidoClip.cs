using System;
using System.Collections.Generic;

/// <summary>
/// Purpose of this class is to list text that need to be highlighted.
/// </summary>
[ System.Reflection.Obfuscation( Exclude = true ) ]
public class HighlightTextData
{
	/// <summary>
	/// List of text need to be highlighted.
	/// </summary>
	private List<TextData> mTextData = new List<TextData>();

	/// <summary>
	/// Initializes a new instance of the <see cref="HighlightTextData"/> class.
	/// </summary>
    public HighlightTextData( )
    {
    }

	/// <summary>
	/// Initializes a new instance of the <see cref="HighlightTextData"/> class.
	/// </summary>
	/// <param name="textData">Text data to be add to list.</param>
    public HighlightTextData( TextData textData )
    {
        // The list starts with just this one item, and more can be added through Data.
        mTextData.Add( textData );
    }

	/// <summary>
	/// Gets or sets the data.
	/// </summary>
	/// <value>The data.</value>
    public List<TextData> Data
	{
		get { return mTextData; }
		set { mTextData = value; }
	}
}

/// <summary>
/// Purpose of this class is to store text need to be highlighted.
/// </summary>
[ System.Reflection.Obfuscation( Exclude = true ) ]
public class TextData
{
	/// <summary>
	/// The text need to be highlighted.
	/// </summary>
	private string mText;

	/// <summary>
	/// Delay to highlight text.
	/// </summary>
	private float mDelay;

	/// <summary>
	/// Default constructor.
	/// </summary>
    public TextData( )
    {
    }

	/// <summary>
	/// Initializes a new instance of the <see cref="TextData"/> class.
	/// </summary>
	/// <param name="text">Text need to be highlighted.</param>
    public TextData( string text )
    {
        // The delay starts at 0 and is set separately through Delay.
        mText = text;
    }

	/// <summary>
	/// Gets or sets the text.
	/// </summary>
	/// <value>The text.</value>
	public string Text
	{
		get { return mText; }
		set { mText = value; }
	}

	/// <summary>
	/// Gets or sets the delay.
	/// </summary>
	/// <value>The delay.</value>
	public float Delay
	{
		// The delay is read per text item, letting items in one highlight group light up at
		// staggered times.
		get { return mDelay; }
		set { mDelay = value; }
	}
}

/// <summary>
/// Purpose of this class is to store time at which we need to change text state.
/// </summary>
[ System.Reflection.Obfuscation( Exclude = true ) ]
public class TextStateOnAuidoClip : IComparable
{
	/// <summary>
	/// The new text state.
	/// </summary>
	private string mNewTextState;
	/// <summary>
	/// The text start time.
	/// </summary>
	private float mTextStartTime;

	/// <summary>
	/// Text hightlight data.
	/// </summary>
    private List<HighlightTextData> mTextHightlightData = new List<HighlightTextData>( );

    #region constructors

	/// <summary>
	/// Default constructor
	/// </summary>
    public TextStateOnAuidoClip( )
    {
    }

	/// <summary>
	/// constructor with all data in parameter.
	/// </summary>
	/// <param name="newTextState">New text state.</param>
	/// <param name="textStartTime">Text start time.</param>
	public TextStateOnAuidoClip( string newTextState, float textStartTime )
	{
		mNewTextState = newTextState;
		mTextStartTime = textStartTime;
	}
    #endregion 

	/// <summary>
	/// Gets or sets the new text state.
	/// </summary>
	/// <value>The new text state.</value>
	public string NewTextState
	{
		get { return mNewTextState; }
		set { mNewTextState = value; }
	}

	/// <summary>
	/// Gets or sets the text start time.
	/// </summary>
	/// <value>The text start time.</value>
	public float TextStartTime
	{
		get { return mTextStartTime; }
		set { mTextStartTime = value; }
	}

	/// <summary>
	/// Gets or sets the text hightlight data.
	/// </summary>
	/// <value>The text hightlight data.</value>
    public List<HighlightTextData> TextHighlightData
	{
		get { return mTextHightlightData; }
		// The setter swaps the whole list. Assigning null makes later reads of the highlight data
		// null, because no empty list is created again.
		set { mTextHightlightData = value; }
	}

    #region IComparable implementation
	/// <summary>
	/// Orders text cues by start time, the same as animation cues. A null argument sorts first, and
	/// the argument is expected to be another TextStateOnAuidoClip.
	/// </summary>
	public int CompareTo(object obj) {
		if (obj == null) return 1;
		
		TextStateOnAuidoClip otherComponentData = obj as TextStateOnAuidoClip;
		// This reads the other instance's private field directly, which C# allows within the same
		// class. It gives the same result as reading TextStartTime.
		return mTextStartTime.CompareTo( otherComponentData.mTextStartTime );
	}
	#endregion
}
