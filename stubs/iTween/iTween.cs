// Stand-in for the iTween plug-in: MoveTo, RotateTo and ValueTo tweens that run linearly over
// "time" seconds (ease types are accepted and not applied). A tween is a component on its target,
// updated each frame by the engine; a new move or rotate replaces the one of its kind.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInBack, easeOutBack, easeInOutSine }

    string kind;
    Hashtable args;
    float elapsed, duration;
    Vector3 from;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Add(target, "move", args); }
    public static void RotateTo(GameObject target, Hashtable args) { Add(target, "rotate", args); }
    public static void ValueTo(GameObject target, Hashtable args) { Add(target, "value", args); }

    static void Add(GameObject target, string kind, Hashtable args)
    {
        if (kind != "value")
            target.components.RemoveAll(c => c is iTween old && old.kind == kind);
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.duration = Convert.ToSingle(args["time"]);
        tween.from = kind == "move" ? target.transform.position : target.transform.eulerAngles;
    }

    static Vector3 Target(object value, bool rotation)
    {
        if (value is Transform t) return rotation ? t.eulerAngles : t.position;
        return (Vector3)value;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration <= 0 ? 1 : Mathf.Clamp(elapsed / duration, 0, 1);
        if (kind == "move") transform.position = Vector3.Lerp(from, Target(args["position"], false), t);
        else if (kind == "rotate")
        {
            Vector3 to = Target(args["rotation"], true);
            transform.eulerAngles = new Vector3(Angle(from.x, to.x, t), Angle(from.y, to.y, t), Angle(from.z, to.z, t));
        }
        else
        {
            float a = Convert.ToSingle(args["from"]), b = Convert.ToSingle(args["to"]);
            ((GameObject)args["onupdatetarget"]).SendMessage((string)args["onupdate"], a + (b - a) * t);
        }
        if (t >= 1) Destroy(this);
    }

    static float Angle(float a, float b, float t)
    {
        float d = ((b - a) % 360 + 540) % 360 - 180;
        return a + d * t;
    }
}
