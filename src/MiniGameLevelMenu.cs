/*
 * Shows a difficulty picker panel under the scene's UIRoot and reports the chosen level through a
 * callback. Create instantiates the cached prefab, anchors it, stores the callback and fills the
 * labels via SetData. Each select button passes its level to the callback and then destroys the
 * panel. The close button destroys it without calling back.
 */
using System;
using UnityEngine;

public class MiniGameLevelMenu : MonoBehaviour
{
    /// <summary>
    /// Loaded from Resources on the first Create and reused by every later call.
    /// </summary>
    static GameObject _prefab;

    public UILabel labelDifficultySimple;
    public UILabel labelDifficultyMiddle;
    public UILabel labelDifficultyHard;

    public UIButton btnDifficultySimple;
    public UIButton btnDifficultyMiddle;
    public UIButton btnDifficultyHard;

    Action<int> _callback;

    /// <summary>
    /// Expects a UIRoot in the scene; anchoring with zero offsets stretches the panel to the root's
    /// edges. A null callback is allowed, and then selecting only closes the panel.
    /// </summary>
    public static MiniGameLevelMenu Create(int bestGameLevel, Action<int> callback)
    {
        if (_prefab == null)
        {
            _prefab = Resources.Load ("Prefabs/Panels/MiniGameLevelMenu") as GameObject;
        }

        var uiRoot = FindObjectOfType (typeof(UIRoot)) as UIRoot;
        var instance = NGUITools.AddChild (uiRoot.gameObject, _prefab);
        var component = instance.GetComponent<MiniGameLevelMenu>();
        instance.GetComponent<UIWidget> ().SetAnchor (uiRoot.gameObject, 0, 0, 0, 0);

        component._callback = callback;
        component.SetData (bestGameLevel);

        return component;
    }
    
    /// <summary>
    /// Each label formats its localized text with the level's number. The simple button is never
    /// disabled here; middle and hard are enabled only when bestGameLevel is at least their level
    /// constant.
    /// </summary>
    public void SetData(int bestGameLevel)
    {
        labelDifficultySimple.text = string.Format(Localization.Get("bubbleGameDifficulLevelSimple"), GameConsts.DifficultLevel_simple);
        labelDifficultyMiddle.text = string.Format(Localization.Get("bubbleGameDifficulLevelMiddle"), GameConsts.DifficultLevel_middle);
        btnDifficultyMiddle.isEnabled = bestGameLevel >= GameConsts.DifficultLevel_middle;

        labelDifficultyHard.text = string.Format(Localization.Get("bubbleGameDifficulLevelHard"), GameConsts.DifficultLevel_hard);
        btnDifficultyHard.isEnabled = bestGameLevel >= GameConsts.DifficultLevel_hard;
    }

    /// <summary>
    /// The callback runs before Close, and Unity applies Destroy at the end of the frame, so the
    /// callback still sees this panel alive.
    /// </summary>
    public void OnBtnClickSelectSimple()
    {
        Debug.Log ("OnBtnClickSelectSimple");
        if(_callback!=null)
        {
            _callback(GameConsts.DifficultLevel_simple);
        }
        Close();
    }
    
    public void OnBtnClickSelectMiddle()
    {
        Debug.Log ("OnBtnClickSelectMiddle");
        if(_callback!=null)
        {
            _callback(GameConsts.DifficultLevel_middle);
        }
        Close();
    }

    public void OnBtnClickSelectHard()
    {
        Debug.Log ("OnBtnClickSelectHard");
        if(_callback!=null)
        {
            _callback(GameConsts.DifficultLevel_hard);
        }
        Close();
    }

    public void OnBtnClickClose()
    {
        Debug.Log ("OnBtnClickClose");
        Close ();
    }
    
    /// <summary>
    /// Shared by all buttons; it destroys the whole panel object, not just this component.
    /// </summary>
    void Close()
    {
        Destroy (gameObject);
    }
}
