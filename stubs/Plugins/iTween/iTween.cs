// Stand-in for iTween: move/scale/rotate/colour/volume/value/shake tweens on game time, with delay, easing, loops and SendMessage callbacks.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInQuad, easeOutQuad, easeInCubic, easeOutCubic, easeInExpo, easeOutExpo, easeInCirc, easeOutCirc, easeInBack, easeOutBack, easeInOutSine }
    public enum LoopType { none, loop, pingPong }

    static readonly List<iTween> tweens = new List<iTween>();
    string type, method;
    Hashtable args;
    float time, delay, wait, elapsed;
    bool running, disposed, reverse, local;
    EaseType ease;
    LoopType loop;
    Space space;
    Vector3 from, to, last;
    Color fromColor, toColor;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        // An odd trailing item is dropped here, while iTween logs an error and returns null when
        // the count is odd.
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
    public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, "move", "add"); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
    public static void ScaleAdd(GameObject target, Vector3 amount, float time) { ScaleAdd(target, Hash("amount", amount, "time", time)); }
    public static void ScaleAdd(GameObject target, Hashtable args) { Launch(target, args, "scale", "add"); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
    public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, "rotate", "add"); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", ""); }
    public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, "color", "to"); }
    public static void AudioTo(GameObject target, Hashtable args) { Launch(target, args, "audio", "to"); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake", "position"); }
    public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, args, "shake", "rotation"); }

    public static void Stop(GameObject target) { Stop(target, false); }

    public static void Stop(GameObject target, bool includechildren)
    {
        foreach (iTween t in tweens.ToArray())
        {
            if (t == null) continue;
            Transform tr = t.transform;
            while (tr != null && tr != target.transform && includechildren) tr = tr.parent;
            if (tr != null && tr == target.transform) t.Dispose();
        }
    }

    public static void Stop(GameObject target, string type)
    {
        foreach (iTween t in tweens.ToArray())
            if (t != null && t.gameObject == target && (t.type + t.method).StartsWith(type, StringComparison.OrdinalIgnoreCase)) t.Dispose();
    }

    static void Launch(GameObject target, Hashtable h, string type, string method)
    {
        iTween t = target.AddComponent<iTween>();
        t.args = new Hashtable();
        foreach (DictionaryEntry e in h) t.args[e.Key.ToString().ToLowerInvariant()] = e.Value;
        t.type = type;
        t.method = method;
        // A "speed" argument is ignored here, while iTween works the time out from it when it is
        // given.
        t.time = t.Num("time", 1f);
        t.delay = t.Num("delay", 0f);
        bool linear = type == "value" || type == "color" || type == "audio";
        t.ease = t.args.Contains("easetype") ? (EaseType)t.args["easetype"] : linear ? EaseType.linear : EaseType.easeOutExpo;
        t.loop = t.args.Contains("looptype") ? (LoopType)t.args["looptype"] : LoopType.none;
        t.space = t.args.Contains("space") ? (Space)t.args["space"] : Space.Self;
        t.local = t.args.Contains("islocal") && (bool)t.args["islocal"];
        tweens.Add(t);
    }

    float Num(string key, float def)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : def;
    }

    Vector3 Target(Vector3 v, string key)
    {
        if (args.Contains(key)) v = (Vector3)args[key];
        if (args.Contains("x")) v.x = Num("x", 0f);
        if (args.Contains("y")) v.y = Num("y", 0f);
        if (args.Contains("z")) v.z = Num("z", 0f);
        return v;
    }

    void Begin()
    {
        foreach (iTween t in tweens.ToArray())
        {
            if (t == null || t.gameObject != gameObject) continue;
            if (t.type == "value") break;
            if (t != this && t.running && t.type == type && t.method == method)
            {
                bool same = t.args.Count == args.Count;
                foreach (DictionaryEntry e in args) same = same && t.args.Contains(e.Key) && Equals(t.args[e.Key], e.Value);
                if (same) { Dispose(); return; }
                t.Dispose();
            }
        }
        Transform tr = transform;
        Renderer r = GetComponent<Renderer>();
        AudioSource a = GetComponent<AudioSource>();
        switch (type + method)
        {
            case "moveto": from = local ? tr.localPosition : tr.position; to = Target(from, "position"); break;
            case "scaleto": from = tr.localScale; to = Target(from, "scale"); break;
            case "scaleadd": from = tr.localScale; to = from + Target(Vector3.zero, "amount"); break;
            case "rotateto":
                from = local ? tr.localEulerAngles : tr.eulerAngles;
                to = Target(from, "rotation");
                to = from + new Vector3(Shortest(from.x, to.x), Shortest(from.y, to.y), Shortest(from.z, to.z));
                break;
            case "value": from.x = Num("from", 0f); to.x = Num("to", 0f); break;
            case "colorto":
                // Only this object's own Renderer material is read and set, while iTween's ColorTo
                // also colours children by default.
                if (r != null) fromColor = toColor = r.material.color;
                if (args.Contains("color")) toColor = (Color)args["color"];
                toColor = new Color(Num("r", toColor.r), Num("g", toColor.g), Num("b", toColor.b), Num("a", toColor.a));
                break;
            // Only volume is tweened here, and a "pitch" argument is ignored, while iTween tweens
            // pitch as well.
            case "audioto": if (a != null) { from.x = a.volume; to.x = Num("volume", a.volume); } break;
            case "shakeposition": from = local ? tr.localPosition : tr.position; to = Target(Vector3.zero, "amount"); break;
            case "shakerotation": from = tr.eulerAngles; to = Target(Vector3.zero, "amount"); break;
            default: to = Target(Vector3.zero, "amount"); break;
        }
        last = Vector3.zero;
        running = true;
        Call("onstart", null);
    }

    static float Shortest(float a, float b)
    {
        float d = (b - a) % 360f;
        return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
    }

    void Update()
    {
        if (disposed) return;
        if (!running)
        {
            // Delay and progress use game time only: an "ignoretimescale" argument is ignored
            // here, while iTween can run on real time.
            wait += Time.deltaTime;
            if (wait < delay) return;
            Begin();
            if (disposed) return;
        }
        elapsed += Time.deltaTime;
        float p = time > 0f ? Math.Min(elapsed / time, 1f) : 1f;
        Apply(reverse ? 1f - p : p);
        Call("onupdate", type == "value" ? ValueArg(Lerp(from.x, to.x, Ease(ease, reverse ? 1f - p : p))) : null);
        if (p < 1f) return;
        if (loop == LoopType.none) Dispose();
        else
        {
            elapsed = 0f;
            if (loop == LoopType.pingPong) reverse = !reverse;
            else last = Vector3.zero;
        }
        Call("oncomplete", null);
    }

    void Apply(float p)
    {
        float e = Ease(ease, p);
        Transform tr = transform;
        Vector3 v = from + (to - from) * e;
        switch (type + method)
        {
            case "moveto": if (local) tr.localPosition = v; else tr.position = v; break;
            case "scaleto":
            case "scaleadd": tr.localScale = v; break;
            case "rotateto": if (local) tr.localEulerAngles = v; else tr.eulerAngles = v; break;
            case "moveadd":
            case "rotateadd":
                Vector3 d = to * e - last;
                last = to * e;
                if (type == "move") tr.position += space == Space.World ? d : tr.rotation * d;
                else tr.rotation = space == Space.World ? Quaternion.Euler(d) * tr.rotation : tr.rotation * Quaternion.Euler(d);
                break;
            case "colorto":
                Renderer r = GetComponent<Renderer>();
                if (r != null) r.material.color = new Color(Lerp(fromColor.r, toColor.r, e), Lerp(fromColor.g, toColor.g, e), Lerp(fromColor.b, toColor.b, e), Lerp(fromColor.a, toColor.a, e));
                break;
            case "audioto":
                AudioSource a = GetComponent<AudioSource>();
                if (a != null) a.volume = Lerp(from.x, to.x, e);
                break;
            case "shakeposition":
            case "shakerotation":
                float k = 1f - p;
                Vector3 s = from + new Vector3(UnityEngine.Random.Range(-to.x, to.x) * k, UnityEngine.Random.Range(-to.y, to.y) * k, UnityEngine.Random.Range(-to.z, to.z) * k);
                if (method == "rotation") tr.eulerAngles = s;
                else if (local) tr.localPosition = s;
                else tr.position = s;
                break;
        }
    }

    // ValueTo hands the value on in the type of its "from" argument.
    object ValueArg(float v)
    {
        return args["from"] is int ? (object)(int)Math.Round(v) : v;
    }

    void Call(string key, object value)
    {
        // The "…params" arguments are ignored here: apart from a value tween's update, the message
        // carries null, while iTween sends the matching params entry.
        string name = args[key] as string;
        if (name == null) return;
        GameObject target = args[key + "target"] as GameObject ?? gameObject;
        if (target == null) return;
        target.SendMessage(name, value, SendMessageOptions.DontRequireReceiver);
    }

    void Dispose()
    {
        disposed = true;
        tweens.Remove(this);
        Destroy(this);
    }

    void OnDestroy()
    {
        tweens.Remove(this);
    }

    static float Lerp(float a, float b, float e)
    {
        return a + (b - a) * e;
    }

    static float Ease(EaseType t, float p)
    {
        const float s = 1.70158f;
        float q = p - 1f;
        switch (t)
        {
            case EaseType.easeInQuad: return p * p;
            case EaseType.easeOutQuad: return p * (2f - p);
            case EaseType.easeInCubic: return p * p * p;
            case EaseType.easeOutCubic: return q * q * q + 1f;
            case EaseType.easeInExpo: return p == 0f ? 0f : (float)Math.Pow(2, 10 * q);
            case EaseType.easeOutExpo: return p == 1f ? 1f : 1f - (float)Math.Pow(2, -10 * p);
            case EaseType.easeInCirc: return 1f - (float)Math.Sqrt(1f - p * p);
            case EaseType.easeOutCirc: return (float)Math.Sqrt(1f - q * q);
            case EaseType.easeInBack: return p * p * ((s + 1f) * p - s);
            case EaseType.easeOutBack: return q * q * ((s + 1f) * q + s) + 1f;
            case EaseType.easeInOutSine: return (1f - (float)Math.Cos(Math.PI * p)) / 2f;
            default: return p;
        }
    }
}
