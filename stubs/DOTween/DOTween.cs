// Stand-in for DOTween (DG.Tweening): tweens of scale, position and colour that really interpolate
// over their duration, driven by the stand-in player's frames, with loops, Yoyo, eases, Pause,
// Restart, Kill and OnComplete. A tween whose target is destroyed is killed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum LoopType { Restart, Yoyo }
    public enum Ease { OutQuad, OutBounce }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal Action<float> apply;
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool paused, killed;

        public void Kill() { killed = true; }
        public void Pause() { paused = true; }
        public void Restart()
        {
            elapsed = 0;
            paused = false;
            apply(0);
        }

        internal void Update(float dt)
        {
            if (target == null) killed = true;
            if (killed || paused) return;
            elapsed += dt;
            if (loops >= 0 && elapsed >= duration * loops)
            {
                apply(Eased(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1));
                killed = true;
                if (onComplete != null) onComplete();
                return;
            }
            int loop = (int)(elapsed / duration);
            float t = elapsed / duration - loop;
            apply(Eased(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t));
        }

        float Eased(float t)
        {
            if (ease == Ease.OutQuad) return t * (2 - t);
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
            if (t < 2.5 / d) return n * (t -= 2.25f / d) * t + 0.9375f;
            return n * (t -= 2.625f / d) * t + 0.984375f;
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener To(UnityEngine.Object target, float duration, Action<float> apply)
        {
            var tweener = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(tweener);
            return tweener;
        }

        internal static void Update(float dt)
        {
            foreach (var tween in tweens.ToArray()) tween.Update(dt);
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween.loops = loops;
            tween.loopType = loopType;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            var from = target.localScale;
            return DOTween.To(target, duration, t => target.localScale = Vector3.Lerp(from, Vector3.one * endValue, t));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var from = target.position;
            return DOTween.To(target, duration, t => target.position = Vector3.Lerp(from, endValue, t));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            var from = target.position;
            return DOTween.To(target, duration, t => target.position = new Vector3(from.x + (endValue - from.x) * t, target.position.y, target.position.z));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            var from = target.position;
            return DOTween.To(target, duration, t => target.position = new Vector3(target.position.x, from.y + (endValue - from.y) * t, target.position.z));
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            var from = target.color;
            return DOTween.To(target, duration, t => target.color = Color.Lerp(from, endValue, t));
        }
    }
}
