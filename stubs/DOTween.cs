// Replacement for DOTween, which the registry does not serve: the tweens that the game calls,
// moving a transform's y linearly, advanced every frame by the engine stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear }

    public class Tween
    {
        internal static readonly List<Tween> running = new();
        internal readonly Transform target;
        readonly Action<float> set;
        readonly float from, to, duration;
        float elapsed;
        Action onComplete;

        static Tween() => Application.onBeforeRender += () => { foreach (var t in running.ToList()) t.Step(); };

        internal Tween(Transform target, float from, float to, float duration, Action<float> set)
        {
            (this.target, this.from, this.to, this.duration, this.set) = (target, from, to, duration, set);
            running.Add(this);
        }

        /// <summary>
        /// Ignores the ease and moves every tween linearly, unlike DOTween, which eases by default
        /// (OutQuad) and applies the ease set here.
        /// </summary>
        public Tween SetEase(Ease ease) => this;
        public Tween OnComplete(Action action) { onComplete = action; return this; }

        void Step()
        {
            elapsed = Math.Min(elapsed + Time.deltaTime, duration);
            set(from + (to - from) * elapsed / duration);
            if (elapsed < duration) return;
            running.Remove(this);
            onComplete?.Invoke();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMoveY(this Transform t, float y, float duration) =>
            new(t, t.position.y, y, duration, v => t.position = new Vector2(t.position.x, v));

        public static Tween DOLocalMoveY(this Transform t, float y, float duration) =>
            new(t, t.localPosition.y, y, duration, v => t.localPosition = new Vector2(t.localPosition.x, v));

        public static int DOKill(this Transform t) => Tween.running.RemoveAll(tween => tween.target == t);
    }
}
