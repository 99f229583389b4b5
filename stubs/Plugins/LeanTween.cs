// Stand-in for the LeanTween plug-in (LeanTween, LTRect, LTDescr, LeanTweenType) as the scripts use it:
// tweens that move (position) or scale (size) an LTRect over the frames, with an ease, a delay, a
// ping-pong loop and unscaled time; plus StandIn.Tweens, which the engine calls once per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { notUsed, linear, easeOutQuad, easeOutBack, easeInOutExpo, once, pingPong }

// A rectangle that tweens can move and resize; GUI code reads it through `rect`.
public class LTRect
{
    internal float x, y, width, height;

    public LTRect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

    public Rect rect
    {
        get { return new Rect(x, y, width, height); }
        set { x = value.x; y = value.y; width = value.width; height = value.height; }
    }

    public override string ToString() => rect.ToString();
}

// One running tween; the 3-argument move/scale return it for fluent settings.
public class LTDescr
{
    internal LTRect target;
    internal bool isScale;           // false: position (x, y); true: size (width, height)
    internal Vector2 from, to;
    internal float time, delay, passed;
    internal Func<float, float, float, float> ease = LeanTween.Linear;
    internal bool pingPong, useEstimatedTime, started, done;

    public LTDescr setEase(LeanTweenType type) { ease = LeanTween.EaseFor(type); return this; }
    public LTDescr setDelay(float seconds) { delay = seconds; return this; }

    internal void Advance(float dt)
    {
        if (!started)
        {
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0) return;
                dt = -delay;
            }
            started = true;
            from = isScale ? new Vector2(target.width, target.height) : new Vector2(target.x, target.y);
        }
        passed += dt;
        float t;
        if (time <= 0) t = 1;
        else if (pingPong) t = Mathf.PingPong(passed / time, 1f); // there and back, forever
        else t = passed >= time - 1e-4f ? 1f : passed / time; // absorbs float drift of summed frame steps
        Vector2 v = t >= 1f && !pingPong ? to : new Vector2(ease(from.x, to.x, t), ease(from.y, to.y, t));
        if (isScale) { target.width = v.x; target.height = v.y; }
        else { target.x = v.x; target.y = v.y; }
        if (!pingPong && t >= 1f) done = true;
    }
}

public static class LeanTween
{
    public static LTDescr move(LTRect ltRect, Vector2 to, float time) => Add(ltRect, false, to, time, null);
    public static LTDescr move(LTRect ltRect, Vector2 to, float time, Hashtable options) => Add(ltRect, false, to, time, options);
    public static LTDescr scale(LTRect ltRect, Vector2 to, float time) => Add(ltRect, true, to, time, null);
    public static LTDescr scale(LTRect ltRect, Vector2 to, float time, Hashtable options) => Add(ltRect, true, to, time, options);

    // True while a tween (delayed or running) targets this rect.
    public static bool isTweening(LTRect ltRect)
    {
        foreach (var d in StandIn.Tweens.Active) if (d.target == ltRect && !d.done) return true;
        return false;
    }

    // Ease functions: (start, end, t in 0..1) -> value.
    public static float easeOutQuad(float start, float end, float t) => start + (end - start) * t * (2f - t);

    public static float easeOutBack(float start, float end, float t)
    {
        const float k = 1.70158f;
        float u = t - 1f;
        return start + (end - start) * (u * u * ((k + 1f) * u + k) + 1f);
    }

    public static float easeInOutExpo(float start, float end, float t)
    {
        float f;
        if (t <= 0f) f = 0f;
        else if (t >= 1f) f = 1f;
        else if (t < 0.5f) f = 0.5f * (float)Math.Pow(2, 20 * t - 10);
        else f = 1f - 0.5f * (float)Math.Pow(2, 10 - 20 * t);
        return start + (end - start) * f;
    }

    internal static float Linear(float start, float end, float t) => start + (end - start) * t;

    internal static Func<float, float, float, float> EaseFor(LeanTweenType type)
    {
        switch (type)
        {
            case LeanTweenType.easeOutQuad: return easeOutQuad;
            case LeanTweenType.easeOutBack: return easeOutBack;
            case LeanTweenType.easeInOutExpo: return easeInOutExpo;
            default: return Linear;
        }
    }

    static LTDescr Add(LTRect ltRect, bool isScale, Vector2 to, float time, Hashtable options)
    {
        if (ltRect == null) throw new ArgumentNullException(nameof(ltRect));
        var d = new LTDescr { target = ltRect, isScale = isScale, to = to, time = time };
        if (options != null)
        {
            object v = options["ease"];
            if (v is Func<float, float, float, float> f) d.ease = f;
            else if (v is LeanTweenType et) d.ease = EaseFor(et);
            if (options["loopType"] is LeanTweenType lt) d.pingPong = lt == LeanTweenType.pingPong;
            if (options["delay"] != null) d.delay = Convert.ToSingle(options["delay"]);
            if (options["useEstimatedTime"] != null) d.useEstimatedTime = Convert.ToBoolean(options["useEstimatedTime"]);
        }
        StandIn.Tweens.Active.Add(d);
        return d;
    }
}

namespace StandIn
{
    // The engine's side of LeanTween: Update once per frame (after the scripts' Update), Reset with the engine.
    internal static class Tweens
    {
        internal static readonly List<LTDescr> Active = new List<LTDescr>();

        internal static void Reset() => Active.Clear();

        internal static void Update()
        {
            if (Active.Count == 0) return;
            float scaled = Time.deltaTime, unscaled = Time.unscaledDeltaTime;
            foreach (var d in Active.ToArray())
                if (!d.done) d.Advance(d.useEstimatedTime ? unscaled : scaled);
            Active.RemoveAll(d => d.done);
        }
    }
}
