// Stand-in for the DOTween tween library: the shortcut extension methods (DOScale, DOFade, ...) and
// the tween settings and controls (SetEase, SetLoops, OnComplete, Append, Kill, Play, ...).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---------------------------------------------------------------- Transform

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, duration, () => target.localScale, v => target.localScale = v, endValue, false);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, duration, () => target.localPosition, v => target.localPosition = v, endValue, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Vector(target, duration, () => target.localPosition,
                v => { Vector3 p = target.localPosition; p.x = v.x; target.localPosition = p; },
                new Vector3(endValue, 0f, 0f), snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, duration, () => target.position, v => target.position = v, endValue, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Vector(target, duration, () => target.position,
                v => { Vector3 p = target.position; p.y = v.y; target.position = p; },
                new Vector3(0f, endValue, 0f), snapping);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, duration, () => target.rotation, q => target.rotation = q, endValue, mode);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, duration, () => target.localRotation, q => target.localRotation = q, endValue, mode);
        }

        // ---------------------------------------------------------------- RectTransform

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new TweenerCore<Vector2, Vector2, VectorOptions>(target, duration,
                () => target.sizeDelta, v => target.sizeDelta = v, endValue,
                (s, e, rel, t) =>
                {
                    Vector2 v = s + (rel ? e : e - s) * t;
                    return snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v;
                }));
        }

        // ---------------------------------------------------------------- colours and alpha

        // Image and Text: only the alpha changes.
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            return Alpha(target, duration, () => target.color, c => target.color = c, endValue);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Alpha(target, duration, () => target.color, c => target.color = c, endValue);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<Color, Color, ColorOptions>(target, duration,
                () => target.color, c => target.color = c, endValue,
                (s, e, rel, t) => rel
                    ? new Color(s.r + e.r * t, s.g + e.g * t, s.b + e.b * t, s.a + e.a * t)
                    : new Color(Lerp(s.r, e.r, t), Lerp(s.g, e.g, t), Lerp(s.b, e.b, t), Lerp(s.a, e.a, t))));
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Add(new TweenerCore<float, float, FloatOptions>(target, duration,
                () => target.alpha, a => target.alpha = a, endValue,
                (s, e, rel, t) => rel ? s + e * t : Lerp(s, e, t)));
        }

        // ---------------------------------------------------------------- killing

        // Kills the running tweens made on this component (complete: sends them to their end first).
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }

        // ---------------------------------------------------------------- helpers

        static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        static TweenerCore<Vector3, Vector3, VectorOptions> Vector(UnityEngine.Object target, float duration,
            Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, bool snapping)
        {
            return DOTween.Add(new TweenerCore<Vector3, Vector3, VectorOptions>(target, duration, getter, setter, endValue,
                (s, e, rel, t) =>
                {
                    Vector3 v = s + (rel ? e : e - s) * t;
                    return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
                }));
        }

        // The setter takes only the alpha, so a colour tween running at the same time keeps its colour.
        static TweenerCore<Color, Color, ColorOptions> Alpha(UnityEngine.Object target, float duration,
            Func<Color> getter, Action<Color> setter, float endAlpha)
        {
            return DOTween.Add(new TweenerCore<Color, Color, ColorOptions>(target, duration, getter,
                c => { Color now = getter(); now.a = c.a; setter(now); },
                new Color(0f, 0f, 0f, endAlpha),
                (s, e, rel, t) => new Color(s.r, s.g, s.b, rel ? s.a + e.a * t : Lerp(s.a, e.a, t))));
        }

        // Fast turns each axis the short way to the end angle; FastBeyond360 turns by the whole
        // difference between the end angle and the start angle (read in -180..180), e.g. -360 from 0
        // is one full turn. Relative turns by the angles given.
        static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rotation(Transform target, float duration,
            Func<Quaternion> getter, Action<Quaternion> setter, Vector3 endValue, RotateMode mode)
        {
            return DOTween.Add(new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target, duration, getter, setter, endValue,
                (s, e, rel, t) =>
                {
                    Vector3 from = s.eulerAngles;
                    from = new Vector3(Signed(from.x), Signed(from.y), Signed(from.z));
                    Vector3 change = rel ? e : e - from;
                    if (!rel && mode == RotateMode.Fast)
                    {
                        change = new Vector3(Signed(change.x), Signed(change.y), Signed(change.z));
                    }
                    return Quaternion.Euler(from + change * t);
                }));
        }

        // An angle as -180 (excluded) .. 180.
        static float Signed(float angle)
        {
            angle %= 360f;
            if (angle > 180f) angle -= 360f;
            if (angle <= -180f) angle += 360f;
            return angle;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        // loops -1: endless.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t.started || t.owner != null) return t;
            t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t.started || t.owner != null) return t;
            t.delay = delay;
            return t;
        }

        // The end value is taken as a change from the start value.
        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (t.started) return t;
            t.isRelative = true;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // After everything already in the sequence.
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t, s.duration);
            return s;
        }

        // At the same time as the tween appended or joined last.
        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Add(t, s.LastStart);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            t.DoKill(complete);
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (!t.killed) t.playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (!t.killed) t.playing = false;
            return t;
        }

        // Back to the start values, then plays again.
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            t.DoRestart(includeDelay, changeDelayTo);
        }

        public static bool IsPlaying(this Tween t)
        {
            return !t.killed && t.playing;
        }
    }
}
