/*
 * Show keeps at most one panel in _instance, and Hide destroys it.
 */
using UnityEngine;

/// <summary>
/// A panel shown over the screen while a purchase runs.
/// </summary>
public class PreloaderMenu : MonoBehaviour
{
    static GameObject _prefab;
    static PreloaderMenu _instance;

    public static void Show()
    {
        // A second Show adds no second panel while the first one lives.
        if (_instance)
        {
            return;
        }
        if (_prefab == null)
        {
            _prefab = Resources.Load ("Prefabs/Panels/PreloaderMenu") as GameObject;
        }

        var uiRoot = FindObjectOfType (typeof(UIRoot)) as UIRoot;
        _instance = NGUITools.AddChild (uiRoot.gameObject, _prefab).GetComponent<PreloaderMenu>();
        _instance.GetComponent<UIWidget> ().SetAnchor (uiRoot.gameObject, 0, 0, 0, 0);
    }

    public static void Hide()
    {
        if (_instance)
        {
            Destroy (_instance.gameObject);
        }
        // Cleared even when the object is already gone, so the next Show builds again.
        _instance = null;
    }
}
