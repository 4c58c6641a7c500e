// Stand-in for DOTween's extension classes (settings, control, Transform shortcuts, the UI module); null or killed tweens pass through.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t != null && t.active) t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.active && !t.started) t.delay = t.delayLeft = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active) t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            return t.SetLoops(loops, t == null ? LoopType.Restart : t.loopType);
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || !t.active || t.started || t.isSequenced) return t;
            t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onUpdate = action;
            return t;
        }

        // Starts from the given value (applied at once) and goes to the current one.
        public static T From<T>(this T t) where T : Tweener
        {
            if (t != null && t.active && !t.started) t.ChangeToFrom();
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (CanAdd(s, t)) s.Insert(s.duration, t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (CanAdd(s, t)) s.Insert(s.lastInsertTime, t);
            return s;
        }

        static bool CanAdd(Sequence s, Tween t)
        {
            if (s == null || !s.active || s.started) return false;
            if (t != null && t.active && !t.isSequenced && t != s) return true;
            Debug.LogWarning("DOTween: can't add an inactive, nested or null tween to a Sequence");
            return false;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.isSequenced) t.isPlaying = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.isSequenced) t.isPlaying = false;
            return t;
        }

        // complete=true jumps to the end first, firing OnComplete.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.isSequenced) return;
            if (complete && !t.isComplete && t.loops >= 0)
            {
                t.Goto(t.FullDuration);
                t.autoKill = true;
                DOTween.Finish(t);
            }
            DOTween.Kill(t);
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp3(Vector3 a, Vector3 b, float e) { return a + (b - a) * e; }
        internal static float Lerp1(float a, float b, float e) { return a + (b - a) * e; }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector3>(target, () => target.position, v => target.position = v, Lerp3, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<float>(target, () => target.position.x,
                x => { Vector3 p = target.position; p.x = x; target.position = p; }, Lerp1, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<float>(target, () => target.position.y,
                y => { Vector3 p = target.position; p.y = y; target.position = p; }, Lerp1, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<float>(target, () => target.localPosition.y,
                y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, Lerp1, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v, Lerp3, endValue, duration);
        }

        // LocalAxisAdd adds endValue (euler degrees) to the rotation the tween starts from.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode != RotateMode.LocalAxisAdd)
                return new ValueTweener<Vector3>(target, () => target.eulerAngles, v => target.eulerAngles = v, Lerp3, endValue, duration);
            Quaternion q0 = Quaternion.identity;
            return new ValueTweener<Vector3>(target, () => { q0 = target.rotation; return Vector3.zero; },
                v => target.rotation = q0 * Quaternion.Euler(v),
                Lerp3, endValue, duration);
        }
    }

    // DOTween's UI module (Modules/DOTweenModuleUI.cs in a Unity project).
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.color.a,
                a => { Color c = target.color; c.a = a; target.color = c; }, ShortcutExtensions.Lerp1, endValue, duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v,
                (a, b, e) => a + (b - a) * e, endValue, duration);
        }
    }
}
