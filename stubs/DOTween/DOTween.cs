// Stand-in for DOTween (DG.Tweening): the tween manager, its settings and the shortcut extensions.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        internal static T Add<T>(T t) where T : Tween
        {
            if (runner == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
            return t;
        }

        internal static void Safe(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: a tween callback threw: " + e);
            }
        }

        public static Sequence Sequence() => Add(new Sequence());

        /// <summary>
        /// Only tweens whose target is this exact object are matched, whereas DOTween also matches
        /// ids set with SetId, which this stub has no way to assign.
        /// </summary>
        public static int Kill(object target, bool complete = false)
        {
            int count = 0;
            foreach (var t in tweens.ToArray())
            {
                if ((object)t.target == target && t.active)
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }
    }

    class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            foreach (var t in DOTween.tweens.ToArray())
            {
                if (!t.active)
                {
                    continue;
                }
                if (t.TargetGone)
                {
                    t.Kill();
                    continue;
                }
                if (!t.playing)
                {
                    continue;
                }
                try
                {
                    t.Goto(t.position + Time.deltaTime * t.timeScale);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween threw and was killed: " + e);
                    t.Kill();
                }
                if (t.completed)
                {
                    t.Kill();
                }
            }
        }

        void OnDestroy()
        {
            DOTween.tweens.Clear();
        }
    }

    public static class DOVirtual
    {
        /// <summary>
        /// ignoreTimeScale is ignored here, so the delay runs on Time.deltaTime and slows or stops
        /// with Time.timeScale; DOTween by default times delayed calls independently of the time
        /// scale.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
            => DOTween.Sequence().AppendInterval(delay).OnComplete(callback);
    }

    public static class TweenExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.playing = true;
            return t;
        }

        public static bool IsPlaying(this Tween t) => t.active && t.playing;

        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.active)
            {
                return;
            }
            if (complete && t.loops >= 0)
            {
                t.Goto(t.FullDuration);
            }
            t.active = false;
            DOTween.tweens.Remove(t);
        }
    }

    public static class ShortcutExtensions
    {
        const string Upper = "ABCDEFGHIJKLMNOPQRSTUVWXYZ", Lower = "abcdefghijklmnopqrstuvwxyz", Digits = "0123456789";
        static readonly System.Random random = new System.Random(1);

        static Tweener Make(UnityEngine.Object target, float duration, Func<Action<float>> setup)
            => DOTween.Add(new Tweener(target, duration, setup));

        static float L(float a, float b, float p) => a + (b - a) * p;

        static Vector3 L(Vector3 a, Vector3 b, float p, bool snap = false) => Snap(a + (b - a) * p, snap);

        static Vector3 Snap(Vector3 v, bool snap) => snap ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;

        static float S(float v, bool snap) => snap ? MathF.Round(v) : v;

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => Make(t, duration, () =>
            {
                Vector3 from = t.localPosition;
                return p => t.localPosition = L(from, endValue, p, snapping);
            });

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => Make(t, duration, () =>
            {
                float from = t.localPosition.x;
                return p =>
                {
                    Vector3 v = t.localPosition;
                    v.x = S(L(from, endValue, p), snapping);
                    t.localPosition = v;
                };
            });

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => Make(t, duration, () =>
            {
                float from = t.localPosition.y;
                return p =>
                {
                    Vector3 v = t.localPosition;
                    v.y = S(L(from, endValue, p), snapping);
                    t.localPosition = v;
                };
            });

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => Make(t, duration, () =>
            {
                Vector3 from = t.localScale;
                return p => t.localScale = L(from, endValue, p);
            });

        public static Tweener DOScale(this Transform t, float endValue, float duration)
            => t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
            => Make(t, duration, () =>
            {
                float from = t.localScale.y;
                return p =>
                {
                    Vector3 v = t.localScale;
                    v.y = L(from, endValue, p);
                    t.localScale = v;
                };
            });

        /// <summary>
        /// There is no RotateMode parameter here, and rotation always slerps along the shortest
        /// path to the Euler end rotation, as DOTween's default Fast mode does.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
            => Make(t, duration, () =>
            {
                Quaternion from = t.rotation, to = Quaternion.Euler(endValue);
                return p => t.rotation = Quaternion.SlerpUnclamped(from, to, p);
            });

        /// <summary>
        /// randomness is ignored: each offset is a random direction scaled by strength and drawn
        /// from a generator with a fixed seed, and the position jumps between offsets instead of
        /// moving smoothly, whereas DOTween uses randomness to vary the shake's direction.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
            => Make(t, duration, () =>
            {
                Vector3 from = t.position;
                var offsets = new Vector3[Math.Max(1, (int)(vibrato * duration))];
                for (int i = 0; i < offsets.Length; i++)
                {
                    float a = (float)(random.NextDouble() * Math.PI * 2), b = (float)(random.NextDouble() * Math.PI - Math.PI / 2);
                    offsets[i] = new Vector3(MathF.Cos(a) * MathF.Cos(b), MathF.Sin(b), MathF.Sin(a) * MathF.Cos(b)) * strength;
                }
                return p =>
                {
                    int i = Math.Min((int)(p * offsets.Length), offsets.Length - 1);
                    t.position = p >= 1 ? from : Snap(from + offsets[i] * (fadeOut ? 1 - p : 1), snapping);
                };
            }).SetEase(Ease.Linear);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => Make(target, duration, () =>
            {
                float from = target.alpha;
                return p => target.alpha = L(from, endValue, p);
            });

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => Make(target, duration, () =>
            {
                float from = target.color.a;
                return p =>
                {
                    Color c = target.color;
                    c.a = L(from, endValue, p);
                    target.color = c;
                };
            });

        /// <summary>
        /// richTextEnabled is ignored, so rich text tags are revealed character by character like
        /// any other text, unlike DOTween, which keeps such tags intact when the flag is true.
        /// </summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true,
            ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
            => Make(target, duration, () =>
            {
                string from = target.text ?? "";
                string chars = scrambleMode switch
                {
                    ScrambleMode.All => Upper + Lower + Digits,
                    ScrambleMode.Uppercase => Upper,
                    ScrambleMode.Lowercase => Lower,
                    ScrambleMode.Numerals => Digits,
                    ScrambleMode.Custom => scrambleChars,
                    _ => null
                };
                return p =>
                {
                    int n = Math.Clamp((int)Math.Round(endValue.Length * p), 0, endValue.Length);
                    var sb = new StringBuilder(endValue, 0, n, Math.Max(endValue.Length, from.Length));
                    if (n < endValue.Length && !string.IsNullOrEmpty(chars))
                    {
                        for (int i = n; i < endValue.Length; i++)
                        {
                            sb.Append(chars[random.Next(chars.Length)]);
                        }
                    }
                    else if (n < endValue.Length && from.Length > n)
                    {
                        sb.Append(from, n, from.Length - n);
                    }
                    target.text = sb.ToString();
                };
            });

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => Make(target, duration, () =>
            {
                Vector2 from = target.sizeDelta;
                return p => target.sizeDelta = new Vector2(S(L(from.x, endValue.x, p), snapping), S(L(from.y, endValue.y, p), snapping));
            });

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
