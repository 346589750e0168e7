// Stand-in for DOTween's UI module (DG.Tweening.DOTweenModuleUI): RectTransform, CanvasGroup,
// Image and Text tweens.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        /// <summary>
        /// DOTween's UI shortcuts take an optional snapping flag that rounds values to whole
        /// numbers; the ones in this stub have none and never round.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 start = Vector2.zero;
            return TweenManager.Add(new Tweener(), target, duration, () => start = target.anchoredPosition, p => target.anchoredPosition = start + (endValue - start) * p);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            float start = 0f;
            return TweenManager.Add(new Tweener(), target, duration, () => start = target.anchoredPosition.x,
                p => target.anchoredPosition = new Vector2(start + (endValue - start) * p, target.anchoredPosition.y));
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            float start = 0f;
            return TweenManager.Add(new Tweener(), target, duration, () => start = target.anchoredPosition.y,
                p => target.anchoredPosition = new Vector2(target.anchoredPosition.x, start + (endValue - start) * p));
        }

        /// <summary>
        /// Moves to endValue in numJumps arcs of height jumpPower.
        /// </summary>
        public static Sequence DOJumpAnchorPos(this RectTransform target, Vector2 endValue, float jumpPower, int numJumps, float duration)
        {
            Vector2 start = Vector2.zero;
            int jumps = numJumps < 1 ? 1 : numJumps;
            return TweenManager.Add(new Sequence(), target, duration, () => start = target.anchoredPosition, p =>
            {
                float f = p * jumps - (int)(p * jumps);
                target.anchoredPosition = start + (endValue - start) * p + new Vector2(0f, 4f * jumpPower * f * (1f - f));
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = 0f;
            return TweenManager.Add(new Tweener(), target, duration, () => start = target.alpha, p => target.alpha = start + (endValue - start) * p);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Fade(target, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return Fade(target, endValue, duration);
        }

        private static Tweener Fade(Graphic target, float endValue, float duration)
        {
            float start = 0f;
            return TweenManager.Add(new Tweener(), target, duration, () => start = target.color.a, p =>
            {
                Color c = target.color;
                c.a = start + (endValue - start) * p;
                target.color = c;
            });
        }
    }
}
