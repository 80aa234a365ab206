/*
 * Create loads the panel prefab on its first call and keeps it, adds a copy under the scene's
 * UIRoot and fills its rows through SetData. Closing the panel destroys it, so each later Create
 * builds a new one.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiniGameTopTableMenu : MonoBehaviour
{
    static GameObject _prefab;

    public List<UILabel> labelRows;

    public static MiniGameTopTableMenu Create(List<BubbleRecord> table, BubbleRecord record)
    {
        if (_prefab == null)
        {
            _prefab = Resources.Load ("Prefabs/Panels/MiniGameTopTableMenu") as GameObject;
        }

        var uiRoot = FindObjectOfType (typeof(UIRoot)) as UIRoot;
        var instance = NGUITools.AddChild (uiRoot.gameObject, _prefab);
        var component = instance.GetComponent<MiniGameTopTableMenu>();
        instance.GetComponent<UIWidget> ().SetAnchor (uiRoot.gameObject, 0, 0, 0, 0);

        component.SetData (table, record);

        return component;
    }

    /// <summary>
    /// One row for each of the best records, highest points first; the given record is marked in
    /// yellow.
    /// </summary>
    public void SetData(List<BubbleRecord> table, BubbleRecord record)
    {
        // Sorting a copy leaves the caller's table in its own order.
        var sorted = new List<BubbleRecord> (table);
        // The comparison is reversed, so points 30 and 50 give 50 first.
        sorted.Sort ((left, right) => right.points.CompareTo (left.points));

        for (int i = 0; i < labelRows.Count; i++)
        {
            // Rows past the records are left blank: 3 records leave rows 4 to 10 empty.
            var row = i < sorted.Count ? string.Format ("{0}. {1} {2}", i + 1, sorted[i].name, sorted[i].points) : string.Empty;
            // The "[-]" ends the colour that "[FFFF00]" starts.
            labelRows[i].text = i < sorted.Count && sorted[i] == record ? "[FFFF00]" + row + "[-]" : row;
        }
    }

    public void OnBtnClickClose()
    {
        Debug.Log ("OnBtnClickClose");
        Destroy (gameObject);
    }
}
