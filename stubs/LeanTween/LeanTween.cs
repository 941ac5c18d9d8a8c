// Plain stand-in for the LeanTween library: linear tweens and delayed calls advanced by the engine stand-in's frames (Host.OnFrame).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LTDescr
{
    static int nextId;
    public int id { get; } = ++nextId;
    public GameObject gameObject { get; internal set; }
    public float time { get; internal set; }
    public float delay { get; internal set; }
    internal float elapsed, from, to;
    internal int loops = 0;
    internal bool pingPong, done;
    internal Action<float> apply;
    Action<float> onUpdate;
    Action onComplete;
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setSpeed(float speed) { if (speed > 0) time = Math.Abs(to - from) / speed; return this; }
    public LTDescr setLoopPingPong() => setLoopPingPong(-1);
    public LTDescr setLoopPingPong(int loops) { pingPong = true; this.loops = loops == -1 ? -1 : loops * 2; return this; }
    /// <summary>
    /// The tween stays linear here, while LeanTween would shape it with an ease-out circular curve.
    /// </summary>
    public LTDescr setEaseOutCirc() => this;
    internal void Tick(float dt)
    {
        elapsed += dt;
        if (elapsed < delay) return;
        float t = time <= 0 ? 1 : Math.Min(1, (elapsed - delay) / time);
        Set(t);
        if (t < 1) return;
        if (loops > 0) loops--;
        if (loops != 0) { elapsed = delay; if (pingPong) (from, to) = (to, from); return; }
        done = true;
        onComplete?.Invoke();
    }
    void Set(float t)
    {
        var v = from + (to - from) * t;
        apply?.Invoke(v);
        onUpdate?.Invoke(v);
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
            try { d.Tick(dt * Time.timeScale); }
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
        return Add(go, 0, 1, time, v => set(Vector3.LerpUnclamped(a, b, v)));
    }
    public static LTDescr value(GameObject gameObject, float from, float to, float time) => Add(gameObject, from, to, time, null);
    public static LTDescr delayedCall(float delayTime, Action callback) => Add(null, 0, 1, delayTime, null).setOnComplete(callback);
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) => Vec(rectTrans.gameObject, rectTrans.anchoredPosition3D, to, time, v => rectTrans.anchoredPosition3D = v);
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) { var t = gameObject.transform; return Vec(gameObject, t.localScale, to, time, v => t.localScale = v); }
    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) => scale(rectTrans.gameObject, to, time);
    public static LTDescr rotateZ(GameObject gameObject, float to, float time) { var t = gameObject.transform; var e = t.localEulerAngles; return Add(gameObject, e.z, to, time, z => t.localEulerAngles = new Vector3(e.x, e.y, z)); }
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
    /// <summary>
    /// callOnComplete is ignored, so a cancelled tween never runs its onComplete; LeanTween invokes
    /// onComplete when the flag is true.
    /// </summary>
    public static void cancel(GameObject gameObject, bool callOnComplete) { foreach (var d in tweens) if (ReferenceEquals(d.gameObject, gameObject)) d.done = true; }
    public static void cancel(int uniqueId) { foreach (var d in tweens) if (d.id == uniqueId) d.done = true; }
}
