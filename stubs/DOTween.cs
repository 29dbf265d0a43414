// Stand-in for DOTween (DG.Tweening), written from the game's calls: tweens move their value each
// engine frame (Fixed ones in the fixed step, independent ones on unscaled time) and call OnComplete once.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad }

    public enum UpdateType { Normal, Fixed }

    public enum RotateMode { Fast }

    public class Tween
    {
        internal static List<Tween> tweens = new List<Tween>();

        UnityEngine.Object target;
        bool hasTarget;
        Action start;
        Action<float> apply;
        float duration, delay, elapsed;
        bool started, fixedUpdate, independent;
        Ease ease = Ease.OutQuad;
        Action onComplete;

        internal Tween(UnityEngine.Object target, float duration, Action start, Action<float> apply)
        {
            this.target = target;
            hasTarget = (object)target != null;
            this.duration = duration;
            this.start = start;
            this.apply = apply;
            tweens.Add(this);
        }

        public Tween SetEase(Ease ease) { this.ease = ease; return this; }
        /// <summary>
        /// This overload sets only the independence flag. In DOTween, SetUpdate(bool) also puts the
        /// tween back on the default, normal update, which this stub leaves as it was.
        /// </summary>
        public Tween SetUpdate(bool isIndependentUpdate) { independent = isIndependentUpdate; return this; }
        public Tween SetUpdate(UpdateType updateType) { fixedUpdate = updateType == UpdateType.Fixed; return this; }
        public Tween SetDelay(float delay) { this.delay = delay; return this; }
        public Tween OnComplete(Action action) { onComplete = action; return this; }

        internal static void StepAll(bool fixedStep)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.fixedUpdate == fixedStep)
                {
                    t.Step(t.independent ? Time.unscaledDeltaTime : Time.deltaTime);
                }
            }
        }

        void Step(float dt)
        {
            if (hasTarget && target == null)
            {
                tweens.Remove(this);
                return;
            }
            delay -= dt;
            if (delay > 0)
            {
                return;
            }
            if (!started)
            {
                started = true;
                if (start != null)
                {
                    start();
                }
            }
            elapsed += dt;
            float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
            if (apply != null)
            {
                apply(ease == Ease.Linear ? t : t * (2 - t));
            }
            if (t >= 1 && tweens.Remove(this) && onComplete != null)
            {
                onComplete();
            }
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, Action callback, bool ignoreTimeScale = true)
        {
            return new Tween(null, delay, null, null).SetUpdate(ignoreTimeScale).OnComplete(callback);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform transform, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tween(transform, duration, () => from = transform.position, t => transform.position = Vector3.Lerp(from, endValue, t));
        }

        public static Tween DORotate(this Transform transform, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return RotateTo(transform, () => Quaternion.Euler(endValue), duration);
        }

        public static Tween DOLookAt(this Transform transform, Vector3 towards, float duration)
        {
            return RotateTo(transform, () => Quaternion.LookRotation(towards - transform.position), duration);
        }

        static Tween RotateTo(Transform transform, Func<Quaternion> end, float duration)
        {
            Quaternion from = Quaternion.identity, to = Quaternion.identity;
            return new Tween(transform, duration, () => { from = transform.rotation; to = end(); }, t => transform.rotation = Quaternion.Slerp(from, to, t));
        }

        public static Tween DOFade(this Image image, float endValue, float duration)
        {
            float from = 0;
            return new Tween(image, duration, () => from = image.color.a, t =>
            {
                Color c = image.color;
                c.a = Mathf.Lerp(from, endValue, t);
                image.color = c;
            });
        }
    }
}
