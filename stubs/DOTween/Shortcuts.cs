// Stand-in for DOTween's shortcut extensions (DG.Tweening): tweens of transforms, rect transforms, graphics and materials.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.position, v => target.position = v, a => endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Axis(target, () => target.position, v => target.position = v, 1, endValue, duration);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration)
        {
            return DOTween.Axis(target, () => target.position, v => target.position = v, 2, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.localPosition, v => target.localPosition = v, a => endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) { return LocalAxis(target, 0, endValue, duration); }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) { return LocalAxis(target, 1, endValue, duration); }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration) { return LocalAxis(target, 2, endValue, duration); }

        private static Tweener LocalAxis(Transform target, int axis, float endValue, float duration)
        {
            return DOTween.Axis(target, () => target.localPosition, v => target.localPosition = v, axis, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Rotate(target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Rotate(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.localScale, v => target.localScale = v, a => endValue, duration);
        }

        // Moves to the end position while making numJumps arcs of the given height.
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            // This returns one Tweener that follows a fixed arc formula, whereas DOTween's DOJump
            // returns a Sequence. With numJumps 2 at p 0.25, f is 0.5 and the lift is jumpPower,
            // the top of the first arc.
            return DOTween.Custom(target, duration, () =>
            {
                var start = target.position;
                return p =>
                {
                    var f = p * numJumps % 1f;
                    target.position = start + (endValue - start) * p + Vector3.up * (jumpPower * 4 * f * (1 - f));
                };
            });
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            // snapping is not passed on, so values are never rounded. DOTween snaps the shaken
            // position to whole numbers when snapping is true.
            return Shake(target, duration, strength, vibrato, randomness, fadeOut, () => target.localPosition, v => target.localPosition = v);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            return Shake(target, duration, strength, vibrato, randomness, fadeOut, () => target.localEulerAngles, v => target.localEulerAngles = v);
        }

        // vibrato*duration offsets (random directions, or alternating ones without randomness), passed through and back to the start.
        private static Tweener Shake(Transform target, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut, Func<Vector3> get, Action<Vector3> set)
        {
            return DOTween.Custom(target, duration, () =>
            {
                var origin = get();
                int n = Math.Max(1, (int)(vibrato * duration));
                var points = new Vector3[n + 1];
                for (int i = 1; i < n; i++)
                {
                    // Any randomness above zero gives a fully random direction, whatever its size.
                    // In DOTween, randomness is an angle from 0 to 180 that limits how far each
                    // direction may turn.
                    var dir = randomness > 0 ? UnityEngine.Random.insideUnitSphere.normalized : Vector3.one * (i % 2 == 0 ? -1 : 1);
                    points[i] = Vector3.Scale(dir, strength) * (fadeOut ? 1f - (float)i / n : 1f);
                }
                return p =>
                {
                    var x = Mathf.Clamp01(p) * n;
                    int k = Math.Min((int)x, n - 1);
                    set(origin + points[k] + (points[k + 1] - points[k]) * (x - k));
                };
            });
        }

        // Out towards start+punch and back vibrato times, fading; the swings past the start are scaled by elasticity.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return DOTween.Custom(target, duration, () =>
            {
                var start = target.localScale;
                return p =>
                {
                    var s = (float)Math.Sin(Math.PI * p * (vibrato + 1)) * (1 - p);
                    target.localScale = start + punch * (s < 0 ? s * elasticity : s);
                };
            });
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.Make(target, () => target.anchoredPosition, v => target.anchoredPosition = v, a => endValue, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Axis(target, () => target.anchoredPosition, v => target.anchoredPosition = v, 0, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Axis(target, () => target.anchoredPosition, v => target.anchoredPosition = v, 1, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Material target, float endValue, string property, float duration)
        {
            return DOTween.Alpha(target, () => target.GetColor(property), c => target.SetColor(property, c), endValue, duration);
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return DOTween.Make(target, () => target.GetFloat(property), f => target.SetFloat(property, f), a => endValue, duration);
        }
    }
}
