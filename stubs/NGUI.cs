// Stand-in for NGUI: widgets, labels, sprites, buttons, input, NGUITools.AddChild, tweens that
// really run on the frame loop, and Localization reading the table in Resources. Only the members
// that the project's code and its host call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIRoot : MonoBehaviour { }

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;

    /// <summary>Stretches the widget over the target with the given edge offsets.</summary>
    public void SetAnchor(GameObject target, int left, int bottom, int right, int top)
    {
        var over = target.GetComponent<UIWidget>();
        if (over == null) return;
        width = over.width - left + right;
        height = over.height - bottom + top;
    }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UIInput : MonoBehaviour
{
    public string value = string.Empty;
    public bool isSelected;
}

/// <summary>A click reaches the button's targets only while it is enabled.</summary>
public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;

    public EventDelegate(Callback call) { callback = call; }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        var method = Engine.FindMethod(target.GetType(), methodName);
        callback = () => method.Invoke(target, null);
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (var d in list.ToList()) d.callback();
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(prefab);
        go.name = prefab.name;
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }
}

/// <summary>Reads NGUI's table form, "KEY,Language" then "key,value" lines, from Resources/Localization.</summary>
public static class Localization
{
    static Dictionary<string, string> table;

    public static string Get(string key)
    {
        if (table == null)
        {
            var asset = (TextAsset)Resources.Load("Localization");
            table = asset.text.Split('\n').Skip(1).Where(l => l.Contains(','))
                .ToDictionary(l => l.Substring(0, l.IndexOf(',')), l => l.Substring(l.IndexOf(',') + 1).TrimEnd('\r'));
        }
        string value;
        return table.TryGetValue(key, out value) ? value : key;
    }
}

/// <summary>Runs from 0 to 1 over its duration on each frame; once ends and calls back, a loop restarts.</summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop }

    public Style style = Style.Once;
    public float duration = 1;
    public Vector3 from, to;
    float factor;
    readonly List<EventDelegate> onFinished = new List<EventDelegate>();

    public void AddOnFinished(EventDelegate.Callback callback) { onFinished.Add(new EventDelegate(callback)); }

    protected abstract void Apply(Vector3 value);

    void Apply(float value) { Apply(Vector3.Lerp(from, to, value)); }

    protected static T Begin<T>(GameObject go, float duration, Vector3 from, Vector3 to) where T : UITweener, new()
    {
        var tween = go.GetComponent<T>() ?? go.AddComponent<T>();
        tween.duration = duration;
        tween.from = from;
        tween.to = to;
        tween.factor = 0;
        tween.style = Style.Once;
        tween.enabled = true;
        return tween;
    }

    void Update()
    {
        factor += duration > 0 ? Time.deltaTime / duration : 1;
        if (factor < 1)
        {
            Apply(factor);
            return;
        }
        if (style == Style.Loop)
        {
            factor %= 1;
            Apply(factor);
            return;
        }
        Apply(1);
        enabled = false;
        EventDelegate.Execute(onFinished);
    }
}

public class TweenScale : UITweener
{
    protected override void Apply(Vector3 value) { transform.localScale = value; }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        return Begin<TweenScale>(go, duration, go.transform.localScale, scale);
    }
}

/// <summary>Rotates through Euler angles; Begin is only ever given the identity rotation.</summary>
public class TweenRotation : UITweener
{
    protected override void Apply(Vector3 value) { transform.localEulerAngles = value; }

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rotation)
    {
        return Begin<TweenRotation>(go, duration, go.transform.localEulerAngles, Vector3.zero);
    }
}
