// Plain stand-in for the LeanTween library: linear tweens and delayed calls advanced by the engine stand-in's frames (Host.OnFrame).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum LeanTweenType { notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, easeSpring, easeShake, punch, once, clamp, pingPong, animationCurve }

public class LTDescr
{
    static int nextId;
    public int id { get; } = ++nextId;
    public GameObject gameObject { get; internal set; }
    public float time { get; internal set; }
    public float delay { get; internal set; }
    public bool toggle { get; internal set; } = true;
    internal float elapsed, from, to;
    internal int loops = 0;
    internal bool pingPong, ignoreTimeScale, done;
    internal Action<float> apply;
    Action<float> onUpdate;
    Action<Vector3> onUpdateV3;
    Action onComplete;
    Action<object> onCompleteParam;
    object onCompleteParamValue;
    internal Func<float, Vector3> vec;
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Vector3> onUpdate) { onUpdateV3 = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnComplete(Action<object> onComplete, object param) { onCompleteParam = onComplete; onCompleteParamValue = param; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setSpeed(float speed) { if (speed > 0) time = Math.Abs(to - from) / speed; return this; }
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { ignoreTimeScale = useUnScaledTime; return this; }
    public LTDescr setLoopPingPong() => setLoopPingPong(-1);
    public LTDescr setLoopPingPong(int loops) { pingPong = true; this.loops = loops == -1 ? -1 : loops * 2; return this; }
    public LTDescr setLoopCount(int loopCount) { loops = loopCount; return this; }
    public LTDescr setEase(LeanTweenType easeType) => this;
    public LTDescr setEase(AnimationCurve easeCurve) => this;
    public LTDescr setEaseOutCirc() => this;
    public LTDescr pause() { toggle = false; return this; }
    internal void Tick(float dt)
    {
        if (!toggle) return;
        elapsed += dt;
        if (elapsed < delay) return;
        float t = time <= 0 ? 1 : Math.Min(1, (elapsed - delay) / time);
        Set(t);
        if (t < 1) return;
        if (loops > 0) loops--;
        if (loops != 0) { elapsed = delay; if (pingPong) (from, to) = (to, from); return; }
        done = true;
        onComplete?.Invoke();
        onCompleteParam?.Invoke(onCompleteParamValue);
    }
    void Set(float t)
    {
        var v = from + (to - from) * t;
        apply?.Invoke(v);
        onUpdate?.Invoke(v);
        if (onUpdateV3 != null) onUpdateV3(vec != null ? vec(t) : new Vector3(v, 0, 0));
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static bool hooked;

    static void Frame(float dt)
    {
        foreach (var d in tweens.ToList())
        {
            if (d.done) continue;
            if (d.gameObject is object && d.gameObject == null) { d.done = true; continue; }
            try { d.Tick(d.ignoreTimeScale ? dt : dt * Time.timeScale); }
            catch (Exception e) { d.done = true; Debug.LogException(e); Host.Exceptions.Add(e); }
        }
        tweens.RemoveAll(d => d.done);
    }
    static LTDescr Add(GameObject go, float from, float to, float time, Action<float> apply)
    {
        if (!hooked) { hooked = true; Host.OnFrame += Frame; Host.OnReset += () => tweens.Clear(); }
        var d = new LTDescr { gameObject = go, from = from, to = to, time = time, apply = apply };
        tweens.Add(d);
        return d;
    }
    static LTDescr Vec(GameObject go, Vector3 a, Vector3 b, float time, Action<Vector3> set)
    {
        var d = Add(go, 0, 1, time, null);
        d.vec = t => Vector3.LerpUnclamped(a, b, d.from + (d.to - d.from) * t);
        d.apply = v => set(Vector3.LerpUnclamped(a, b, v));
        return d;
    }
    public static LTDescr value(GameObject gameObject, float from, float to, float time) => Add(gameObject, from, to, time, null);
    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) => Add(gameObject, from, to, time, null).setOnUpdate(callOnUpdate);
    public static LTDescr value(GameObject gameObject, Vector3 from, Vector3 to, float time) => Vec(gameObject, from, to, time, v => { });
    public static LTDescr delayedCall(float delayTime, Action callback) => Add(null, 0, 1, delayTime, null).setOnComplete(callback);
    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback) => Add(gameObject, 0, 1, delayTime, null).setOnComplete(callback);
    public static LTDescr move(GameObject gameObject, Vector3 to, float time) { var t = gameObject.transform; return Vec(gameObject, t.position, to, time, v => t.position = v); }
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) => Vec(rectTrans.gameObject, rectTrans.anchoredPosition3D, to, time, v => rectTrans.anchoredPosition3D = v);
    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) { var t = gameObject.transform; return Vec(gameObject, t.localPosition, to, time, v => t.localPosition = v); }
    public static LTDescr moveX(GameObject gameObject, float to, float time) { var t = gameObject.transform; return Add(gameObject, t.position.x, to, time, x => t.position = new Vector3(x, t.position.y, t.position.z)); }
    public static LTDescr moveY(GameObject gameObject, float to, float time) { var t = gameObject.transform; return Add(gameObject, t.position.y, to, time, y => t.position = new Vector3(t.position.x, y, t.position.z)); }
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) { var t = gameObject.transform; return Vec(gameObject, t.localScale, to, time, v => t.localScale = v); }
    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) => scale(rectTrans.gameObject, to, time);
    public static LTDescr rotateZ(GameObject gameObject, float to, float time) { var t = gameObject.transform; var e = t.localEulerAngles; return Add(gameObject, e.z, to, time, z => t.localEulerAngles = new Vector3(e.x, e.y, z)); }
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        var t = gameObject.transform; var start = t.localRotation;
        return Add(gameObject, 0, add, time, a => t.localRotation = start * Quaternion.AngleAxis(a, axis));
    }
    // Fades the components of the object that hold a Color field named color (Graphic, SpriteRenderer).
    public static LTDescr alpha(RectTransform rectTrans, float to, float time) => alpha(rectTrans.gameObject, to, time);
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        var targets = gameObject.GetComponents<Component>().Select(c => (c, p: c.GetType().GetField("color"))).Where(x => x.p != null && x.p.FieldType == typeof(Color)).ToList();
        var cg = gameObject.GetComponent<CanvasGroup>();
        float from = cg != null ? cg.alpha : targets.Count > 0 ? ((Color)targets[0].p.GetValue(targets[0].c)).a : 1;
        return Add(gameObject, from, to, time, a =>
        {
            if (cg != null) cg.alpha = a;
            foreach (var (c, p) in targets) { var col = (Color)p.GetValue(c); col.a = a; p.SetValue(c, col); }
        });
    }
    public static void cancel(GameObject gameObject) => cancel(gameObject, false);
    public static void cancel(GameObject gameObject, bool callOnComplete) { foreach (var d in tweens) if (ReferenceEquals(d.gameObject, gameObject)) d.done = true; }
    public static void cancel(int uniqueId) { foreach (var d in tweens) if (d.id == uniqueId) d.done = true; }
    public static void cancel(GameObject gameObject, int uniqueId) => cancel(uniqueId);
    public static bool isTweening(GameObject gameObject) => tweens.Any(d => !d.done && ReferenceEquals(d.gameObject, gameObject));
    public static bool isTweening(int uniqueId) => tweens.Any(d => !d.done && d.id == uniqueId);
    public static void pause(GameObject gameObject) { foreach (var d in tweens) if (ReferenceEquals(d.gameObject, gameObject)) d.pause(); }
}
