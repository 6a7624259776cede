// Stand-in for MoreMountains Tools (MoreMountains.Tools): the MMFade canvas group fade coroutine.
using System.Collections;
using UnityEngine;

namespace MoreMountains.Tools
{
    public static class MMFade
    {
        public static IEnumerator FadeCanvasGroup(CanvasGroup target, float duration, float targetAlpha, bool unscaled = true)
        {
            float from = target.alpha;
            for (float t = 0; t < 1; t += (unscaled ? Time.unscaledDeltaTime : Time.deltaTime) / duration)
            {
                if (target == null)
                {
                    yield break;
                }
                target.alpha = from + (targetAlpha - from) * t;
                yield return null;
            }
            target.alpha = targetAlpha;
        }
    }
}
