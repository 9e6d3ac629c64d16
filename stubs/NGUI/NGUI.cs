// Stand-in for the NGUI classes the game's scripts use: the UI root, widgets, buttons, tweens and
// NGUITools.AddChild. Nothing is drawn; sizes, text, sprite names and tween values are kept.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour { }

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
    public int depth;
    public Color color = Color.white;
    public float alpha { get => color.a; set => color = new Color(color.r, color.g, color.b, value); }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

/// <summary>A method on a target behaviour, as a button's click list holds it.</summary>
[System.Serializable]
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;
    public EventDelegate() { }
    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }
    public void Execute() => target.GetType().GetMethod(methodName).Invoke(target, null);
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (!enabled) return;
        foreach (var d in onClick.ToArray()) d.Execute();
    }
}

/// <summary>Plays from its start over duration seconds once enabled, then turns itself off.</summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1;
    float factor;

    void OnEnable() => factor = 0;

    void Update()
    {
        factor = Mathf.Clamp01(factor + Time.deltaTime / System.Math.Max(duration, 1e-4f));
        Sample(factor);
        if (factor >= 1) enabled = false;
    }

    protected abstract void Sample(float t);
}

public class TweenAlpha : UITweener
{
    public float from = 1;
    public float to = 1;
    public float value;

    protected override void Sample(float t)
    {
        value = Mathf.Lerp(from, to, t);
        var w = GetComponent<UIWidget>();
        if (w != null) w.alpha = value;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float t) => transform.localPosition = Vector3.Lerp(from, to, t);
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject g = Object.Instantiate(prefab);
        g.transform.parent = parent.transform;
        g.transform.localPosition = Vector3.zero;
        g.transform.localRotation = Quaternion.identity;
        g.transform.localScale = Vector3.one;
        g.layer = parent.layer;
        return g;
    }
}
