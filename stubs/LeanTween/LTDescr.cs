// Stand-in for the LeanTween tweening plug-in's LTDescr, one tween (plug-in not available).
using System;
using UnityEngine;

public class LTDescr
{
    static int lastId;

    internal GameObject target;
    internal bool hasTarget, removed;
    readonly float time;
    float passed;
    readonly Func<Action<float>> init;
    Action<float> apply;
    Action onComplete;
    LeanTweenType ease = LeanTweenType.linear;
    int legsLeft;
    bool backward;

    public int id { get; }

    internal LTDescr(GameObject target, float time, Func<Action<float>> init)
    {
        // Ids here just count up from 1, whereas LeanTween packs a slot index and a reuse counter
        // into each id.
        id = ++lastId;
        this.target = target;
        hasTarget = !ReferenceEquals(target, null);
        this.time = time;
        this.init = init;
    }

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    // loops: there-and-back cycles, -1 forever.
    public LTDescr setLoopPingPong(int loops) { legsLeft = loops < 0 ? -1 : Math.Max(1, loops) * 2 - 1; return this; }

    // Advances the tween; answers false once it is finished or its object is gone.
    internal bool Step(float dt)
    {
        if (hasTarget && target == null) return false;
        if (apply == null && init != null) apply = init();
        passed += dt;
        float ratio = time <= 0f || passed + 1e-4f >= time ? 1f : passed / time;
        apply?.Invoke(Ease(ease, backward ? 1f - ratio : ratio));
        if (ratio < 1f) return true;
        if (legsLeft != 0)
        {
            if (legsLeft > 0) legsLeft--;
            backward = !backward;
            passed = 0f;
            return true;
        }
        removed = true;
        onComplete?.Invoke();
        return false;
    }

    static float Ease(LeanTweenType type, float t)
    {
        const float s = 1.70158f, pi = (float)Math.PI;
        switch (type)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return t * (2f - t);
            case LeanTweenType.easeInSine: return 1f - (float)Math.Cos(t * pi / 2f);
            case LeanTweenType.easeOutSine: return (float)Math.Sin(t * pi / 2f);
            case LeanTweenType.easeOutQuint: return 1f - (float)Math.Pow(1f - t, 5);
            case LeanTweenType.easeInBack: return t * t * ((s + 1f) * t - s);
            case LeanTweenType.easeOutBack: { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
            case LeanTweenType.easeOutElastic:
                if (t <= 0f || t >= 1f) return t;
                return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * 2 * Math.PI / 3)) + 1f;
            case LeanTweenType.easeInOutElastic:
                if (t <= 0f || t >= 1f) return t;
                double w = Math.Sin((20 * t - 11.125) * 2 * Math.PI / 4.5);
                return t < 0.5f ? (float)(-Math.Pow(2, 20 * t - 10) * w / 2) : (float)(Math.Pow(2, -20 * t + 10) * w / 2 + 1);
            case LeanTweenType.easeOutBounce:
                const float n = 7.5625f, d = 2.75f;
                if (t < 1f / d) return n * t * t;
                if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
                if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
                t -= 2.625f / d; return n * t * t + 0.984375f;
            default: return t;
        }
    }
}
