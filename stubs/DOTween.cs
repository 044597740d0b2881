// Small working replacement of the DOTween library (DG.Tweening): tweens interpolate from the
// value at their start to the end value over their duration as Host plays frames, after any
// delay, with the ease set (OutQuad unless SetEase says otherwise).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { OutQuad, Linear, InBounce }

    public enum RotateMode { Fast }

    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();
        readonly float duration;
        readonly Func<Action<float>> begin;
        Action<float> apply;
        float delay, elapsed;
        Ease ease;
        Action onUpdate, onComplete;
        bool complete;

        // begin reads the start value when the tween starts and returns what sets each step.
        internal Tween(float duration, Func<Action<float>> begin)
        {
            this.duration = duration;
            this.begin = begin;
            running.Add(this);
        }

        public Tween SetDelay(float delay) { this.delay = delay; return this; }
        public Tween SetEase(Ease ease) { this.ease = ease; return this; }
        public Tween OnUpdate(Action action) { onUpdate = action; return this; }
        public Tween OnComplete(Action action) { onComplete = action; return this; }
        public CustomYieldInstruction WaitForCompletion() => new WaitUntil(() => complete);

        internal static void KillAll() => running.Clear();

        internal static void UpdateAll(float deltaTime)
        {
            foreach (Tween t in running.ToArray()) t.Update(deltaTime);
        }

        void Update(float deltaTime)
        {
            if (delay > 0)
            {
                delay -= deltaTime;
                if (delay > 0) return;
                deltaTime = -delay;
            }
            apply ??= begin();
            elapsed += deltaTime;
            // Frames of 0.02f add up a little short of whole seconds.
            float t = elapsed < duration - 1e-4f ? elapsed / duration : 1;
            apply(Evaluate(t));
            onUpdate?.Invoke();
            if (t < 1) return;
            complete = true;
            running.Remove(this);
            onComplete?.Invoke();
        }

        float Evaluate(float t) =>
            ease == Ease.Linear ? t : ease == Ease.InBounce ? 1 - OutBounce(1 - t) : t * (2 - t);

        static float OutBounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
            if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
            return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
        }
    }

    public static class ShortcutExtensions
    {
        static Tween To(Func<float> get, Action<float> set, float to, float duration) =>
            new Tween(duration, () => { float from = get(); return e => set(from + (to - from) * e); });

        static Tween To(Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration) =>
            new Tween(duration, () => { Vector3 from = get(); return e => set(from + (to - from) * e); });

        // The short way: each angle turns by its difference wrapped into [-180, 180].
        static Tween Turn(Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration) =>
            new Tween(duration, () =>
            {
                Vector3 from = get(), d = to - from;
                d = new Vector3(Wrap(d.x), Wrap(d.y), Wrap(d.z));
                return e => set(from + d * e);
            });

        static float Wrap(float angle)
        {
            angle %= 360;
            return angle > 180 ? angle - 360 : angle < -180 ? angle + 360 : angle;
        }

        /// <summary>
        /// snapping is ignored in this stub and in the two moves below; in DOTween, true rounds
        /// every value to a whole number.
        /// </summary>
        public static Tween DOMove(this Transform t, Vector3 to, float duration, bool snapping = false) =>
            To(() => t.position, v => t.position = v, to, duration);

        public static Tween DOLocalMove(this Transform t, Vector3 to, float duration, bool snapping = false) =>
            To(() => t.localPosition, v => t.localPosition = v, to, duration);

        public static Tween DOLocalMoveY(this Transform t, float to, float duration, bool snapping = false) =>
            To(() => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), to, duration);

        public static Tween DORotate(this Transform t, Vector3 to, float duration, RotateMode mode = RotateMode.Fast) =>
            Turn(() => t.eulerAngles, v => t.eulerAngles = v, to, duration);

        public static Tween DOLocalRotate(this Transform t, Vector3 to, float duration, RotateMode mode = RotateMode.Fast) =>
            Turn(() => t.localEulerAngles, v => t.localEulerAngles = v, to, duration);

        /// <summary>
        /// Tweens the Euler angles, each turned the short way, instead of following the quaternion
        /// path that DOTween takes. A turn about more than one axis can therefore pass through
        /// other orientations on the way.
        /// </summary>
        public static Tween DORotateQuaternion(this Transform t, Quaternion to, float duration) =>
            t.DORotate(to.eulerAngles, duration);

        public static Tween DOScale(this Transform t, Vector3 to, float duration) =>
            To(() => t.localScale, v => t.localScale = v, to, duration);

        public static Tween DOScale(this Transform t, float to, float duration) => t.DOScale(new Vector3(to, to, to), duration);

        public static Tween DOScaleY(this Transform t, float to, float duration) =>
            To(() => t.localScale.y, y => t.localScale = new Vector3(t.localScale.x, y, t.localScale.z), to, duration);

        public static Tween DOFillAmount(this Image image, float to, float duration) =>
            To(() => image.fillAmount, f => image.fillAmount = f, to, duration);

        public static Tween DOAnchorPosY(this RectTransform t, float to, float duration, bool snapping = false) =>
            To(() => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), to, duration);
    }
}
