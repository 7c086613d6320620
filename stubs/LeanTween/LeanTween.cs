// Stand-in for the LeanTween tweening plug-in: tweens stepped on the simulated clock (plug-in not available).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        Engine.OnFrame += Update;
        Engine.Resetting += cancelAll;
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, () => { Vector3 from = go.transform.localPosition; return r => go.transform.localPosition = Lerp(from, to, r); });
    }

    public static LTDescr moveLocalX(GameObject go, float to, float time)
    {
        return Add(go, time, () => { float from = go.transform.localPosition.x; return r => { Vector3 p = go.transform.localPosition; p.x = Lerp(from, to, r); go.transform.localPosition = p; }; });
    }

    public static LTDescr moveLocalY(GameObject go, float to, float time)
    {
        return Add(go, time, () => { float from = go.transform.localPosition.y; return r => { Vector3 p = go.transform.localPosition; p.y = Lerp(from, to, r); go.transform.localPosition = p; }; });
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, () => { Vector3 from = go.transform.localScale; return r => go.transform.localScale = Lerp(from, to, r); });
    }

    public static LTDescr scaleY(GameObject go, float to, float time)
    {
        return Add(go, time, () => { float from = go.transform.localScale.y; return r => { Vector3 s = go.transform.localScale; s.y = Lerp(from, to, r); go.transform.localScale = s; }; });
    }

    // Turns the shorter way round to the angle.
    public static LTDescr rotateZ(GameObject go, float to, float time)
    {
        return Add(go, time, () =>
        {
            float from = go.transform.localEulerAngles.z;
            float delta = ((to - from) % 360f + 540f) % 360f - 180f;
            return r => { Vector3 e = go.transform.localEulerAngles; e.z = from + delta * r; go.transform.localEulerAngles = e; };
        });
    }

    // Fades the Image and Text colours of the object and its children.
    public static LTDescr alpha(RectTransform rt, float to, float time)
    {
        return Add(rt.gameObject, time, () => Fade(rt.GetComponentsInChildren<Graphic>(true), to));
    }

    public static LTDescr textAlpha(RectTransform rt, float to, float time)
    {
        return Add(rt.gameObject, time, () => Fade(OwnTexts(rt), to));
    }

    public static LTDescr textColor(RectTransform rt, Color to, float time)
    {
        return Add(rt.gameObject, time, () =>
        {
            Text[] texts = OwnTexts(rt);
            Color[] from = texts.Select(g => g.color).ToArray();
            return r => { for (int i = 0; i < texts.Length; i++) texts[i].color = Lerp(from[i], to, r); };
        });
    }

    public static LTDescr value(GameObject go, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(go, time, () => r => callOnUpdate(Lerp(from, to, r)));
    }

    public static LTDescr value(GameObject go, Action<Vector2> callOnUpdate, Vector2 from, Vector2 to, float time)
    {
        return Add(go, time, () => r => callOnUpdate(new Vector2(Lerp(from.x, to.x, r), Lerp(from.y, to.y, r))));
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(null, delayTime, null).setOnComplete(callback);
    }

    // Stops the object's tweens without their completion calls.
    public static void cancel(GameObject go)
    {
        foreach (LTDescr t in tweens.Where(t => t.hasTarget && ReferenceEquals(t.target, go)).ToList()) Remove(t);
    }

    public static void cancel(int uniqueId)
    {
        // Matches the plain counted id, whereas LeanTween splits the id into slot and counter to
        // find the tween.
        foreach (LTDescr t in tweens.Where(t => t.id == uniqueId).ToList()) Remove(t);
    }

    public static void cancelAll()
    {
        foreach (LTDescr t in tweens.ToList()) Remove(t);
    }

    static LTDescr Add(GameObject go, float time, Func<Action<float>> init)
    {
        var t = new LTDescr(go, time, init);
        tweens.Add(t);
        return t;
    }

    static void Remove(LTDescr t) { t.removed = true; tweens.Remove(t); }

    static void Update()
    {
        float dt = Time.deltaTime;
        foreach (LTDescr t in tweens.ToList())
        {
            if (t.removed) continue;
            bool alive;
            // A tween that throws is logged and dropped here, so later tweens still run this
            // frame, whereas LeanTween does not catch exceptions in its update loop.
            try { alive = t.Step(dt); }
            catch (Exception e) { Debug.LogError(e.ToString()); alive = false; }
            if (!alive) Remove(t);
        }
    }

    static Action<float> Fade(Graphic[] graphics, float to)
    {
        float[] from = graphics.Select(g => g.color.a).ToArray();
        return r =>
        {
            for (int i = 0; i < graphics.Length; i++)
            {
                Color c = graphics[i].color;
                c.a = Lerp(from[i], to, r);
                graphics[i].color = c;
            }
        };
    }

    // The Text on the object itself (without growing one on a placeholder).
    static Text[] OwnTexts(RectTransform rt)
    {
        return rt.GetComponentsInChildren<Text>(true).Where(g => ReferenceEquals(g.gameObject, rt.gameObject)).ToArray();
    }

    static float Lerp(float a, float b, float r) { return a + (b - a) * r; }
    static Vector3 Lerp(Vector3 a, Vector3 b, float r) { return new Vector3(Lerp(a.x, b.x, r), Lerp(a.y, b.y, r), Lerp(a.z, b.z, r)); }
    static Color Lerp(Color a, Color b, float r) { return new Color(Lerp(a.r, b.r, r), Lerp(a.g, b.g, r), Lerp(a.b, b.b, r), Lerp(a.a, b.a, r)); }
}
