// Stand-in for DOTween's ShortcutExtensions (DG.Tweening): Transform tweens and DOKill.
// Rotations tween localEulerAngles.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return MoveX(target, endValue, duration, false);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return MoveX(target, endValue, duration, true);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return TweenManager.Add(new Tweener(), target, duration, () => start = target.localScale, p => target.localScale = start + (endValue - start) * p);
        }

        /// <summary>
        /// DOTween's DORotate tweens the world rotation and only DOLocalRotate the local one; here
        /// both change localEulerAngles, so they differ when the parent is rotated.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Rotate(target, endValue, duration, RotateMode.Fast);
        }

        /// <summary>
        /// Stops the target's tweens where they are, without completing them.
        /// </summary>
        public static int DOKill(this Component target)
        {
            // DOTween's DOKill also takes a complete flag that sends the tweens to their end
            // values first; this stub has no such flag, so tweens always stop where they are.
            return TweenManager.Kill(target);
        }

        private static Tweener MoveX(Transform target, float endValue, float duration, bool local)
        {
            float start = 0f;
            return TweenManager.Add(new Tweener(), target, duration, () => start = local ? target.localPosition.x : target.position.x, p =>
            {
                Vector3 pos = local ? target.localPosition : target.position;
                pos.x = start + (endValue - start) * p;
                if (local)
                {
                    target.localPosition = pos;
                }
                else
                {
                    target.position = pos;
                }
            });
        }

        private static Tweener Rotate(Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            Vector3 start = Vector3.zero;
            Vector3 delta = Vector3.zero;
            return TweenManager.Add(new Tweener(), target, duration, () =>
            {
                start = target.localEulerAngles;
                delta = endValue - start;
                if (mode == RotateMode.Fast)
                {
                    delta = new Vector3(Shortest(delta.x), Shortest(delta.y), Shortest(delta.z));
                }
            }, p => target.localEulerAngles = start + delta * p);
        }

        private static float Shortest(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
            {
                angle -= 360f;
            }
            else if (angle < -180f)
            {
                angle += 360f;
            }
            return angle;
        }
    }
}
