// Stand-in for the LeanTween tweening library: small working tweens (value, move, scale, rotate, canvas alpha) advanced each frame by a hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeInQuad, easeOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeOutSine, easeInOutSine, easeOutExpo }

// One running tween; the factory methods of LeanTween fill begin/step.
public class LTDescr
{
    internal GameObject owner;
    internal float time, passed, delay;
    internal bool unscaled, started, dead;
    internal LeanTweenType ease;
    internal AnimationCurve curve;
    internal Action begin, onStart, onComplete;
    internal Action<float> step, onUpdateFloat;
    internal Action<Color> onUpdateColor;
    /// <summary>
    /// uniqueId here is a plain running count taken from lastId; in LeanTween it packs the tween's
    /// slot in a fixed pool together with a reuse counter.
    /// </summary>
    public int uniqueId { get; internal set; }

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; curve = null; return this; }
    public LTDescr setEase(AnimationCurve easeCurve) { curve = easeCurve; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { unscaled = useUnScaledTime; return this; }
    public LTDescr setOnStart(Action onStart) { this.onStart = onStart; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { onUpdateFloat = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Color> onUpdate) { onUpdateColor = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    internal void Tick(float dt)
    {
        if (delay > 0f) { delay -= dt; if (delay > 0f) return; dt = -delay; delay = 0f; }
        if (!started) { started = true; begin?.Invoke(); onStart?.Invoke(); }
        passed += dt;
        float r = time <= 0f ? 1f : Math.Min(passed / time, 1f);
        step(curve != null ? curve.Evaluate(r) : Ease(ease, r));
        if (r < 1f) return;
        dead = true;
        onComplete?.Invoke();
    }

    // Each ease is an "in" curve f, mirrored for "out" (1 - f(1 - t)) or run over both halves for "in-out".
    static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return Out(x => x * x, t);
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeOutCubic: return Out(x => x * x * x, t);
            case LeanTweenType.easeInOutCubic: return InOut(x => x * x * x, t);
            case LeanTweenType.easeOutSine: return Out(Sine, t);
            case LeanTweenType.easeInOutSine: return InOut(Sine, t);
            case LeanTweenType.easeOutExpo: return Out(x => x <= 0f ? 0f : (float)Math.Pow(2, 10 * (x - 1)), t);
            default: return t;
        }
    }

    static float Sine(float t) => 1f - (float)Math.Cos(t * Math.PI / 2);
    static float Out(Func<float, float> f, float t) => 1f - f(1f - t);
    static float InOut(Func<float, float> f, float t) => t < 0.5f ? f(2f * t) / 2f : 1f - f(2f - 2f * t) / 2f;
}

public class LeanTween : MonoBehaviour
{
    /// <summary>
    /// Tweens are kept in a list that grows without limit, whereas LeanTween keeps a fixed pool,
    /// 400 by default, and logs an error when it runs out.
    /// </summary>
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween runner;
    static int lastId;

    public static void init()
    {
        if (runner != null) return;
        var go = new GameObject("~LeanTween");
        runner = go.AddComponent<LeanTween>();
        DontDestroyOnLoad(go);
    }

    void Update()
    {
        if (this != runner) return;
        foreach (var d in tweens.ToArray())
        {
            if (d.dead) continue;
            if (d.owner == null) { d.dead = true; continue; }
            try { d.Tick(d.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
            catch (Exception e) { d.dead = true; Debug.LogError(e); }
        }
        tweens.RemoveAll(d => d.dead);
    }

    static LTDescr Add(GameObject go, float time, Action<float> step)
    {
        init();
        var d = new LTDescr { owner = go, time = time, step = step, uniqueId = ++lastId };
        tweens.Add(d);
        return d;
    }

    static LTDescr Float(GameObject go, Func<float> get, Action<float> set, float to, float time, bool angle = false)
    {
        float from = 0f, end = to;
        var d = Add(go, time, e => set(from + (end - from) * e));
        d.begin = () => { from = get(); if (angle) end = from + Wrap(to - from); };
        return d;
    }

    static LTDescr Vec(GameObject go, Func<Vector3> get, Action<Vector3> set, Vector3 to, float time, bool angles = false)
    {
        Vector3 from = default, end = to;
        var d = Add(go, time, e => set(from + (end - from) * e));
        d.begin = () => { from = get(); if (angles) end = from + new Vector3(Wrap(to.x - from.x), Wrap(to.y - from.y), Wrap(to.z - from.z)); };
        return d;
    }

    static float Wrap(float a) { a %= 360f; return a > 180f ? a - 360f : a < -180f ? a + 360f : a; }

    public static void cancel(GameObject gameObject) { foreach (var d in tweens) if ((object)d.owner == gameObject) d.dead = true; }
    public static void cancel(int uniqueId) { foreach (var d in tweens) if (d.uniqueId == uniqueId) d.dead = true; }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr d = null;
        d = Add(gameObject, time, e => d.onUpdateFloat?.Invoke(from + (to - from) * e));
        return d;
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
        => value(gameObject, from, to, time).setOnUpdate(callOnUpdate);

    public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
    {
        LTDescr d = null;
        d = Add(gameObject, time, e => d.onUpdateColor?.Invoke(new Color(from.r + (to.r - from.r) * e, from.g + (to.g - from.g) * e,
            from.b + (to.b - from.b) * e, from.a + (to.a - from.a) * e)));
        return d;
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
        => Float(canvasGroup.gameObject, () => canvasGroup.alpha, a => canvasGroup.alpha = a, to, time);

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        return Vec(gameObject, () => t.position, v => t.position = v, to, time);
    }

    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
        => Vec(rectTrans.gameObject, () => rectTrans.anchoredPosition, v => rectTrans.anchoredPosition = v, to, time);

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        return Vec(gameObject, () => t.localPosition, v => t.localPosition = v, to, time);
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        var t = gameObject.transform;
        return Float(gameObject, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, to, time);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        return Vec(gameObject, () => t.localScale, v => t.localScale = v, to, time);
    }

    public static LTDescr scaleY(GameObject gameObject, float to, float time)
    {
        var t = gameObject.transform;
        return Float(gameObject, () => t.localScale.y, y => { var s = t.localScale; s.y = y; t.localScale = s; }, to, time);
    }

    // Euler rotation towards `to`, each angle taking the short way round.
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        return Vec(gameObject, () => t.eulerAngles, v => t.eulerAngles = v, to, time, true);
    }

    public static LTDescr rotateX(GameObject gameObject, float to, float time)
    {
        var t = gameObject.transform;
        return Float(gameObject, () => t.eulerAngles.x, x => { var e = t.eulerAngles; e.x = x; t.eulerAngles = e; }, to, time, true);
    }

    // Adds `add` degrees about a world axis through the object's position.
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        var t = gameObject.transform;
        float done = 0f;
        return Add(gameObject, time, e => { t.RotateAround(t.position, axis, add * e - done); done = add * e; });
    }

    // Adds `add` degrees about an axis in the object's local space.
    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        var t = gameObject.transform;
        float done = 0f;
        return Add(gameObject, time, e => { t.Rotate(axis, add * e - done); done = add * e; });
    }
}
