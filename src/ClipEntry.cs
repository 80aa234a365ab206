using System.Collections.Generic;
using System;

/// <summary>
/// This class defines a blueprint for an instance that holds every parameter
/// that relates to a clip status in a given layer
/// </summary>
[ System.Reflection.Obfuscation( Exclude = true ) ]
public class ClipEntry
{
    #region members
    /// <summary>
    /// Clip identifier.
    /// </summary>
    private string mId;
    /// <summary>
    /// Layer Clips Data
    /// </summary>
    private List <ClipLayer> mClipLayers = new List<ClipLayer>(  );
    #endregion members

    #region constructors
    public ClipEntry()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ClipEntry"/> class.
    /// </summary>
    /// <param name="id">Id.</param>
    public ClipEntry (  string id )
    {
        mId = id;
    }
    #endregion

    #region accessors

    /// <summary>
    /// Gets or sets the identifier.
    /// </summary>
    /// <value>The identifier.</value>
    public string Id
    {
        get { return mId; }
        set { mId = value; }
    }

    /// <summary>
    /// Gets or sets the clip layers.
    /// </summary>
    /// <value>The clip layers.</value>
    public List <ClipLayer> ClipLayers
    {
        get { return mClipLayers; }
        set { mClipLayers = value; }
    }
    #endregion

    /// <summary>
    /// With no layers, a fresh empty layer is added and returned, so a caller always gets a
    /// writable layer for an empty entry. A null argument selects the first layer.
    /// </summary>
    public ClipLayer GetClipLayer(ClipLayer id)
    {
        if (mClipLayers.Count == 0)
        {
            mClipLayers.Add(new ClipLayer());
            return mClipLayers[0];
        }

        if (id == null)
        {
            return mClipLayers[0];
        }

        foreach (var el in mClipLayers)
        {
            // ClipLayer does not override Equals, so this matches only the very same instance. A
            // copy with identical data returns null.
            if (el.Equals(id))
            {
                return el;
            }
        }
        // Reached only when a non-null layer is given that is not in this entry.
        return null;
    }
}
