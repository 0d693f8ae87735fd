// Stand-in for the LeanTween tweening library: small working tweens (value, move, scale, rotate, canvas alpha) advanced each frame by a hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart,
    easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
    easeInCirc, easeOutCirc, easeInOutCirc, easeInBack, easeOutBack, easeInOutBack, easeInBounce, easeOutBounce, easeInOutBounce,
    easeInElastic, easeOutElastic, easeInOutElastic
}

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
    internal Action<object> onCompleteObj;
    internal object onCompleteParam;
    public int uniqueId { get; internal set; }

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; curve = null; return this; }
    public LTDescr setEase(AnimationCurve easeCurve) { curve = easeCurve; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { unscaled = useUnScaledTime; return this; }
    public LTDescr setOnStart(Action onStart) { this.onStart = onStart; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { onUpdateFloat = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Color> onUpdate) { onUpdateColor = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnComplete(Action<object> onComplete, object onCompleteParam) { onCompleteObj = onComplete; this.onCompleteParam = onCompleteParam; return this; }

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
        onCompleteObj?.Invoke(onCompleteParam);
    }

    // Ease families are laid out in threes (in, out, in-out) after linear.
    static float Ease(LeanTweenType type, float t)
    {
        int n = (int)type;
        if (n == 0) return t;
        int fam = (n - 1) / 3, kind = (n - 1) % 3;
        if (kind == 0) return In(fam, t);
        if (kind == 1) return 1f - In(fam, 1f - t);
        return t < 0.5f ? In(fam, 2f * t) / 2f : 1f - In(fam, 2f - 2f * t) / 2f;
    }

    static float In(int fam, float t)
    {
        switch (fam)
        {
            case 0: return t * t;
            case 1: return t * t * t;
            case 2: return t * t * t * t;
            case 3: return t * t * t * t * t;
            case 4: return 1f - (float)Math.Cos(t * Math.PI / 2);
            case 5: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
            case 6: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
            case 7: return t * t * (2.70158f * t - 1.70158f);
            case 8: return 1f - BounceOut(1f - t);
            default: return t <= 0f || t >= 1f ? t : -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075) * 2 * Math.PI / 0.3));
        }
    }

    static float BounceOut(float t)
    {
        const float k = 7.5625f;
        if (t < 1 / 2.75f) return k * t * t;
        if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return k * t * t + 0.75f; }
        if (t < 2.5 / 2.75f) { t -= 2.25f / 2.75f; return k * t * t + 0.9375f; }
        t -= 2.625f / 2.75f; return k * t * t + 0.984375f;
    }
}

public class LeanTween : MonoBehaviour
{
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
