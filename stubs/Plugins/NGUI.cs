// Stand-in for NGUI 3.x (UIWidget, UILabel, UISprite, UITexture, UIAtlas, UIFont, UIRoot, UIGrid, UIButtonMessage, UITweener, TweenPosition): data holders, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public virtual Texture mainTexture { get; set; }
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    string mText = "";
    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; }
}

public class UITexture : UIWidget
{
    Texture mTexture;
    public override Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UIAtlas : MonoBehaviour
{
    public UIAtlas replacement { get; set; }
}

public class UIFont : MonoBehaviour
{
    public Font dynamicFont { get; set; }
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    /// <summary>The height the UI is laid out for: manualHeight kept within minimumHeight..maximumHeight.</summary>
    public int activeHeight { get { return System.Math.Max(minimumHeight, System.Math.Min(maximumHeight, manualHeight)); } }
}

public class UIGrid : MonoBehaviour
{
    public float cellHeight = 200f;
    public bool repositionNow { get; set; }
}

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnRelease }

    public GameObject target;
    public string functionName;
    public Trigger trigger;
}

/// <summary>Tweens finish at once: playing forward sets the end value, backward the start value.</summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    float factor;

    public void ResetToBeginning() { factor = 0f; Sample(0f); }
    public void Play(bool forward)
    {
        enabled = true;
        factor = forward ? 1f : 0f;
        Sample(factor);
    }

    protected abstract void Sample(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

    protected override void Sample(float factor) { value = factor >= 1f ? to : from; }

    /// <summary>Gets or adds the tween on go, tweens from its current local position to pos, and lands there at once.</summary>
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        var tween = go.GetComponent<TweenPosition>();
        if (tween == null) tween = go.AddComponent<TweenPosition>();
        tween.from = tween.value;
        tween.to = pos;
        tween.duration = duration;
        tween.Play(true);
        return tween;
    }
}
