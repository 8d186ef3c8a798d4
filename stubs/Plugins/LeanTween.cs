/*
 * Stand-in for the LeanTween tweening library: a tween waits its delay, then moves its value from
 * start to end over its time as the host's frames pass (every ease is linear here), sets the end
 * value and calls its completion. cancel drops an object's tweens without completing them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This stub lists only five ease types, while LeanTween's own LeanTweenType has many more, linear
/// among them.
/// </summary>
public enum LeanTweenType
{
    easeOutQuad,
    easeInOutQuad,
    easeInOutCubic,
    easeInOutCirc,
    easeInOutExpo
}

public class LTDescr
{
    internal GameObject target;
    internal Func<Action<float>> begin;
    internal Action<float> apply;
    internal float time;
    internal float delay;
    internal float elapsed;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType ease) => this;
    public LTDescr setEaseOutExpo() => this;
    public LTDescr setEaseInOutExpo() => this;
    public LTDescr setEaseInOutSine() => this;
    public LTDescr setEaseInOutQuad() => this;
    public LTDescr setEaseInQuad() => this;
    public LTDescr setEaseOutElastic() => this;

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

public static class LeanTween
{
    private static readonly List<LTDescr> _tweens = new List<LTDescr>();

    public static LTDescr value(GameObject target, Action<float> callback, float from, float to, float time)
    {
        return Add(target, time, () => v => callback(from + (to - from) * v));
    }

    public static LTDescr scale(GameObject target, Vector3 to, float time)
    {
        var t = target.transform;
        return Add(target, time, () =>
        {
            var from = t.localScale;
            return v => t.localScale = from + (to - from) * v;
        });
    }

    public static LTDescr moveX(GameObject target, float to, float time)
    {
        var t = target.transform;
        return Add(target, time, () =>
        {
            var from = t.position;
            return v => t.position = new Vector3(from.x + (to - from.x) * v, t.position.y, t.position.z);
        });
    }

    public static LTDescr moveY(GameObject target, float to, float time)
    {
        var t = target.transform;
        return Add(target, time, () =>
        {
            var from = t.position;
            return v => t.position = new Vector3(t.position.x, from.y + (to - from.y) * v, t.position.z);
        });
    }

    public static LTDescr moveLocalY(GameObject target, float to, float time)
    {
        var t = target.transform;
        return Add(target, time, () =>
        {
            var from = t.localPosition;
            return v => t.localPosition = new Vector3(t.localPosition.x, from.y + (to - from.y) * v, t.localPosition.z);
        });
    }

    /// <summary>Fades the object's sprite, text mesh or UI graphic.</summary>
    public static LTDescr alpha(GameObject target, float to, float time)
    {
        return Add(target, time, () =>
        {
            var sprite = target.GetComponent<SpriteRenderer>();
            var mesh = target.GetComponent<TextMesh>();
            var graphic = target.GetComponent<Graphic>();
            var start = sprite?.color ?? mesh?.color ?? graphic?.color ?? Color.white;
            return v =>
            {
                var c = start;
                c.a = start.a + (to - start.a) * v;
                if (sprite != null) sprite.color = c;
                if (mesh != null) mesh.color = c;
                if (graphic != null) graphic.color = c;
            };
        });
    }

    public static LTDescr delayedCall(float delay, Action callback)
    {
        return Add(null, 0f, () => v => { }).setDelay(delay).setOnComplete(callback);
    }

    public static void cancel(GameObject target)
    {
        _tweens.RemoveAll(t => t.target == target);
    }

    internal static void Clear()
    {
        _tweens.Clear();
    }

    internal static void Advance(float deltaTime)
    {
        foreach (var tween in _tweens.ToArray())
        {
            if (!_tweens.Contains(tween))
            {
                continue;
            }
            if (tween.target is not null && tween.target.destroyed)
            {
                _tweens.Remove(tween);
                continue;
            }
            tween.delay -= deltaTime;
            if (tween.delay > 0)
            {
                continue;
            }
            tween.elapsed -= tween.delay;
            tween.delay = 0;
            float ratio = tween.time <= 0 ? 1f : Math.Min(1f, tween.elapsed / tween.time);
            if (ratio >= 1f)
            {
                _tweens.Remove(tween);
            }
            Host.Guard(() =>
            {
                tween.apply ??= tween.begin();
                tween.apply(ratio);
                if (ratio >= 1f)
                {
                    tween.onComplete?.Invoke();
                }
            });
        }
    }

    private static LTDescr Add(GameObject target, float time, Func<Action<float>> begin)
    {
        var tween = new LTDescr { target = target, time = time, begin = begin };
        _tweens.Add(tween);
        return tween;
    }
}
