// Replacement for the LeanTween script, an outside tweening library for Unity: the few tweens that
// the game uses, run for real on game time by the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each tween is an LTDescr with a read and a write delegate for one float, kept in a static list
/// until Update ends it. Progress is linear, and of LeanTween's settings only setDelay and
/// setOnComplete exist here.
/// </summary>
public class LTDescr
{
    internal GameObject target;
    internal Func<float> read;
    internal Action<float> write;
    internal float from;
    internal float to;
    internal float time;
    internal float delay;
    internal float elapsed;
    internal bool started;
    internal Action onComplete;

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}

public class LeanTween
{
    private static List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        // Unlike LeanTween, whose moveLocalX moves the local x of any Transform, this casts to
        // RectTransform and throws for other objects.
        return moveX((RectTransform)gameObject.transform, to, time);
    }

    public static LTDescr moveX(RectTransform rectTrans, float to, float time)
    {
        return Add(rectTrans.gameObject, to, time, delegate { return rectTrans.localPosition.x; }, delegate(float x)
        {
            rectTrans.localPosition = new Vector3(x, rectTrans.localPosition.y, rectTrans.localPosition.z);
        });
    }

    // The Image's colour alpha.
    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        return Fade(rectTrans.GetComponent<Image>(), to, time);
    }

    // The Text's colour alpha.
    public static LTDescr alphaText(RectTransform rectTrans, float to, float time)
    {
        return Fade(rectTrans.GetComponent<Text>(), to, time);
    }

    public static bool isTweening(GameObject gameObject)
    {
        return tweens.Exists(delegate(LTDescr tween) { return tween.target == gameObject; });
    }

    public static void cancel(GameObject gameObject)
    {
        tweens.RemoveAll(delegate(LTDescr tween) { return tween.target == gameObject; });
    }

    internal static bool Running
    {
        get { return tweens.Count > 0; }
    }

    // After its delay a tween goes from where its value stands to the target, then completes once.
    // Tweens of destroyed objects are dropped.
    internal static void Update(float deltaTime)
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tween.target || !tweens.Contains(tween))
            {
                tweens.Remove(tween);
                continue;
            }
            tween.elapsed += deltaTime;
            if (tween.elapsed < tween.delay)
            {
                continue;
            }
            if (!tween.started)
            {
                tween.started = true;
                tween.from = tween.read();
            }
            float progress = tween.time > 0f ? Math.Min(1f, (tween.elapsed - tween.delay) / tween.time) : 1f;
            tween.write(tween.from + (tween.to - tween.from) * progress);
            if (progress >= 1f)
            {
                tweens.Remove(tween);
                if (tween.onComplete != null)
                {
                    tween.onComplete();
                }
            }
        }
    }

    private static LTDescr Fade(Graphic graphic, float to, float time)
    {
        return Add(graphic.gameObject, to, time, delegate { return graphic.color.a; }, delegate(float a)
        {
            Color color = graphic.color;
            color.a = a;
            graphic.color = color;
        });
    }

    private static LTDescr Add(GameObject target, float to, float time, Func<float> read, Action<float> write)
    {
        LTDescr tween = new LTDescr();
        tween.target = target;
        tween.to = to;
        tween.time = time;
        tween.read = read;
        tween.write = write;
        tweens.Add(tween);
        return tween;
    }
}
