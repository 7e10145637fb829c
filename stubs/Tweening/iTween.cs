// Stand-in for the iTween library: a working replacement; each tween is an iTween component on its object, run every frame, that calls its onupdate and oncomplete methods by name.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInQuad, easeOutExpo, linear, easeOutBack }

    string kind;
    Hashtable args;
    float time = 1f;
    float delay;
    float elapsed;
    EaseType ease = EaseType.easeOutExpo;
    bool isLocal;
    bool begun;
    bool stopped;
    Vector3 vectorFrom;
    Vector3 vectorTo;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, "move", args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, "scale", args);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, "scale", Hash("scale", scale, "time", time));
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, "value", args);
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) tween.Dispose();
    }

    public static void Stop(GameObject target, bool includechildren)
    {
        Stop(target);
        if (!includechildren) return;
        for (int i = 0; i < target.transform.childCount; i++) Stop(target.transform.GetChild(i).gameObject, true);
    }

    // A new move or scale replaces the one of the same kind already running on the object.
    static void Launch(GameObject target, string kind, Hashtable args)
    {
        if (kind != "value")
            foreach (iTween old in target.GetComponents<iTween>())
                if (old.kind == kind) old.Dispose();
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        // Only time, delay, islocal and easetype are read here, with position, scale, from, to and
        // the callback keys read later; iTween's other options, such as speed, looptype and
        // ignoretimescale, have no effect in this stub.
        if (args.Contains("time")) tween.time = Convert.ToSingle(args["time"]);
        if (args.Contains("delay")) tween.delay = Convert.ToSingle(args["delay"]);
        if (args.Contains("islocal")) tween.isLocal = (bool)args["islocal"];
        if (args["easetype"] is string easeName) tween.ease = (EaseType)Enum.Parse(typeof(EaseType), easeName);
        else if (args["easetype"] is EaseType type) tween.ease = type;
    }

    void Update()
    {
        if (stopped) return;
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        if (!begun)
        {
            begun = true;
            if (kind == "move") vectorFrom = isLocal ? transform.localPosition : transform.position;
            if (kind == "scale") vectorFrom = transform.localScale;
            // The target must be a Vector3 here; iTween also accepts a Transform for position or
            // scale, and a Transform fails this cast.
            if (kind != "value") vectorTo = (Vector3)args[kind == "move" ? "position" : "scale"];
        }
        float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
        Apply(Ease(t));
        if (t < 1f) return;
        Dispose();
        Call("oncomplete", "oncompletetarget", args["oncompleteparams"]);
    }

    void Apply(float e)
    {
        object value = args["onupdateparams"];
        if (kind == "value")
        {
            object from = args["from"], to = args["to"];
            if (from is Color a)
            {
                Color b = (Color)to;
                value = new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);
            }
            else
            {
                // Only Color and numeric from/to values work here; a Vector2, Vector3 or Rect,
                // which iTween's ValueTo also interpolates, makes this conversion throw.
                float f = Convert.ToSingle(from);
                value = f + (Convert.ToSingle(to) - f) * e;
            }
        }
        else
        {
            Vector3 v = Vector3.LerpUnclamped(vectorFrom, vectorTo, e);
            if (kind == "scale") transform.localScale = v;
            else if (isLocal) transform.localPosition = v;
            else transform.position = v;
        }
        Call("onupdate", "onupdatetarget", value);
    }

    void Call(string methodKey, string targetKey, object value)
    {
        if (!(args[methodKey] is string method)) return;
        GameObject receiver = args.Contains(targetKey) ? (GameObject)args[targetKey] : gameObject;
        if (receiver != null) receiver.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
    }

    float Ease(float t)
    {
        switch (ease)
        {
            case EaseType.linear:
                return t;
            case EaseType.easeInQuad:
                return t * t;
            case EaseType.easeOutBack:
                float u = t - 1f;
                return u * u * (2.70158f * u + 1.70158f) + 1f;
            default:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        }
    }

    void Dispose()
    {
        if (stopped) return;
        stopped = true;
        Destroy(this);
    }
}
