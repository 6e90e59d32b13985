// Project class (was missing): shared helpers of the games and lobby (reel sound-scheme and climax checks, delayed calls, tweens, array and JSON helpers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;

namespace ValbeTia.Utils
{
    public static class CommonFunction
    {
        #region Reel sound scheme and climax

        /// <summary>
        /// Zero-based reel indexes of a pattern, read from its name: R5_135 gives 0, 2, 4.
        /// </summary>
        public static int[] GetPatternReels(ReelPattern pattern)
        {
            string name = pattern.ToString();
            string digits = name.Substring(name.IndexOf('_') + 1);
            int[] reels = new int[digits.Length];

            for (int i = 0; i < digits.Length; i++)
            {
                reels[i] = digits[i] - '1';
            }

            return reels;
        }

        /// <summary>
        /// Whether the reel that just stopped plays the escalating sound for a counted symbol.
        /// reelIndex is zero-based; counter counts the pattern reels holding the symbol so far,
        /// this reel included. The counter never goes past required, so clip arrays indexed by
        /// counter - 1 need required entries. With checkRemainingReels the count must still be
        /// able to reach required on the pattern reels that have not stopped yet.
        /// </summary>
        public static bool CheckCanPlaySoundScheme(int reelIndex, int counter, int required, ReelPattern pattern, bool checkRemainingReels = true)
        {
            int[] reels = GetPatternReels(pattern);
            int position = Array.IndexOf(reels, reelIndex);

            if (position < 0 || counter <= 0 || counter > required)
            {
                return false;
            }

            if (checkRemainingReels)
            {
                int remainingReels = reels.Length - position - 1;
                return counter + remainingReels >= required;
            }

            return true;
        }

        /// <summary>
        /// Whether the next reel spins with the climax. nextReelIndex is the number of reels
        /// already stopped, which is the zero-based index of the next reel. The next reel must
        /// belong to the pattern and one more symbol must be enough to reach required; the
        /// pattern reels from the next one on then always leave required reachable, so
        /// checkRemainingReels changes nothing here.
        /// </summary>
        public static bool CheckCanDoClimax(int nextReelIndex, int counter, int required, ReelPattern pattern, bool checkRemainingReels = true)
        {
            int[] reels = GetPatternReels(pattern);
            int position = Array.IndexOf(reels, nextReelIndex);

            if (position < 0)
            {
                return false;
            }

            if (counter < required - 1)
            {
                return false;
            }

            if (checkRemainingReels)
            {
                int remainingReels = reels.Length - position;
                return counter + remainingReels >= required;
            }

            return true;
        }

        #endregion

        #region Delayed call

        /// <summary>
        /// Runs callback after delay seconds as a coroutine of mono, so it does not run if mono's
        /// object is disabled or destroyed first.
        /// </summary>
        public static Coroutine DelayCall(this MonoBehaviour mono, float delay, Action callback)
        {
            return mono.StartCoroutine(DelayCallRoutine(delay, callback));
        }

        private static IEnumerator DelayCallRoutine(float delay, Action callback)
        {
            yield return new WaitForSeconds(delay);

            if (callback != null)
            {
                callback();
            }
        }

        #endregion

        #region Tweens

        public static void SetAlpha(this Graphic graphic, float alpha)
        {
            Color color = graphic.color;
            color.a = alpha;
            graphic.color = color;
        }

        /// <summary>
        /// Fades a uGUI graphic (Image, RawImage, Text) from one alpha to another over
        /// timeInterval seconds, starting after delay.
        /// </summary>
        public static void TweenAlpha(this Graphic graphic, float from, float to, float timeInterval = 1f, float delay = 0f, Action onComplete = null, AnimationCurve easeCurve = null)
        {
            SetAlpha(graphic, from);
            StartTween(graphic.gameObject, timeInterval, delay, onComplete, easeCurve, (float t) =>
            {
                if (graphic != null)
                {
                    SetAlpha(graphic, Mathf.LerpUnclamped(from, to, t));
                }
            });
        }

        /// <summary>
        /// Fades a SpriteRenderer as a coroutine of host, since a renderer cannot run one itself.
        /// </summary>
        public static Coroutine TweenAlpha(MonoBehaviour host, SpriteRenderer renderer, float from, float to, float timeInterval = 1f, float delay = 0f, Action onComplete = null)
        {
            return host.StartCoroutine(TweenAlphaRoutine(renderer, from, to, timeInterval, delay, onComplete));
        }

        private static IEnumerator TweenAlphaRoutine(SpriteRenderer renderer, float from, float to, float timeInterval, float delay, Action onComplete)
        {
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }

            float elapsed = 0f;

            while (renderer != null && elapsed < timeInterval)
            {
                SetRendererAlpha(renderer, Mathf.Lerp(from, to, elapsed / timeInterval));
                yield return null;
                elapsed += Time.deltaTime;
            }

            if (renderer != null)
            {
                SetRendererAlpha(renderer, to);
            }

            if (onComplete != null)
            {
                onComplete();
            }
        }

        private static void SetRendererAlpha(SpriteRenderer renderer, float alpha)
        {
            Color color = renderer.color;
            color.a = alpha;
            renderer.color = color;
        }

        public static void TweenColor(this Graphic graphic, Color from, Color to, float timeInterval = 1f, float delay = 0f, Action onComplete = null, AnimationCurve easeCurve = null)
        {
            graphic.color = from;
            StartTween(graphic.gameObject, timeInterval, delay, onComplete, easeCurve, (float t) =>
            {
                if (graphic != null)
                {
                    graphic.color = Color.LerpUnclamped(from, to, t);
                }
            });
        }

        public static void TweenColor(this tk2dSprite sprite, Color from, Color to, float timeInterval = 1f, float delay = 0f, Action onComplete = null, AnimationCurve easeCurve = null)
        {
            sprite.color = from;
            StartTween(sprite.gameObject, timeInterval, delay, onComplete, easeCurve, (float t) =>
            {
                if (sprite != null)
                {
                    sprite.color = Color.LerpUnclamped(from, to, t);
                }
            });
        }

        /// <summary>
        /// Scales target on the given axes from one value to another; the other axes keep their
        /// scale.
        /// </summary>
        public static void TweenScale(GameObject target, Axis axis, float from, float to, float timeInterval = 1f, float delay = 0f, Action onComplete = null, AnimationCurve easeCurve = null)
        {
            StartTween(target, timeInterval, delay, onComplete, easeCurve, (float t) =>
            {
                if (target != null)
                {
                    float value = Mathf.LerpUnclamped(from, to, t);
                    Vector3 scale = target.transform.localScale;

                    if (axis == Axis.X || axis == Axis.XY || axis == Axis.XYZ)
                    {
                        scale.x = value;
                    }

                    if (axis == Axis.Y || axis == Axis.XY || axis == Axis.XYZ)
                    {
                        scale.y = value;
                    }

                    if (axis == Axis.Z || axis == Axis.XYZ)
                    {
                        scale.z = value;
                    }

                    target.transform.localScale = scale;
                }
            });
        }

        /// <summary>
        /// A 0 to 1 curve over 0 to 1 with the given start and end tangents; the default flat
        /// tangents ease in and out.
        /// </summary>
        public static AnimationCurve CreateAnimationCurve(float startTangent = 0f, float endTangent = 0f)
        {
            return new AnimationCurve(new Keyframe(0f, 0f, startTangent, startTangent), new Keyframe(1f, 1f, endTangent, endTangent));
        }

        /// <summary>
        /// Drives onUpdate with the tween progress 0..1 (through easeCurve when given).
        /// </summary>
        private static void StartTween(GameObject owner, float timeInterval, float delay, Action onComplete, AnimationCurve easeCurve, Action<float> onUpdate)
        {
            LTDescr tween = LeanTween.value(owner, 0f, 1f, timeInterval).setOnUpdate((float t) =>
            {
                onUpdate(easeCurve != null ? easeCurve.Evaluate(t) : t);
            });

            if (delay > 0f)
            {
                tween.setDelay(delay);
            }

            tween.setOnComplete(() =>
            {
                onUpdate(easeCurve != null ? easeCurve.Evaluate(1f) : 1f);

                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }

        #endregion

        #region Numbers

        /// <summary>
        /// Writes a number as TextMeshPro sprite tags, one per character, for texts whose sprite
        /// asset holds the digit images: 25 gives "&lt;sprite name=2&gt;&lt;sprite name=5&gt;".
        /// </summary>
        public static string TranslateNumberToText(this int number)
        {
            return ToSpriteTags(number.ToString(CultureInfo.InvariantCulture));
        }

        public static string TranslateNumberToText(this long number)
        {
            return ToSpriteTags(number.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Whole amounts show no decimals; others keep up to two.
        /// </summary>
        public static string TranslateNumberToText(double number)
        {
            return ToSpriteTags(number.ToString("0.##", CultureInfo.InvariantCulture));
        }

        private static string ToSpriteTags(string text)
        {
            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < text.Length; i++)
            {
                builder.Append("<sprite name=").Append(text[i]).Append('>');
            }

            return builder.ToString();
        }

        #endregion

        #region Arrays and collections

        /// <summary>
        /// Reverses every inner array and keeps the outer order: each reel's rows come out
        /// bottom-up. A null source or row stays null.
        /// </summary>
        public static T[][] ReverseArrayDirection<T>(T[][] source)
        {
            if (source == null)
            {
                return null;
            }

            T[][] result = new T[source.Length][];

            for (int i = 0; i < source.Length; i++)
            {
                if (source[i] == null)
                {
                    continue;
                }

                result[i] = new T[source[i].Length];

                for (int j = 0; j < source[i].Length; j++)
                {
                    result[i][j] = source[i][source[i].Length - 1 - j];
                }
            }

            return result;
        }

        /// <summary>
        /// Mirrors row indexes against maxIndex: with maxIndex 2, 0 becomes 2 and 2 becomes 0.
        /// </summary>
        public static int[] ReverseArrayIndex(int[] indexes, int maxIndex)
        {
            if (indexes == null)
            {
                return null;
            }

            int[] result = new int[indexes.Length];

            for (int i = 0; i < indexes.Length; i++)
            {
                result[i] = maxIndex - indexes[i];
            }

            return result;
        }

        /// <summary>
        /// Shuffles list in place (Fisher-Yates) and returns it. Uses random when given, else
        /// UnityEngine.Random.
        /// </summary>
        public static IList<T> Shuffle<T>(this IList<T> list, System.Random random = null)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = random != null ? random.Next(0, i + 1) : UnityEngine.Random.Range(0, i + 1);
                T temp = list[i];
                list[i] = list[j];
                list[j] = temp;
            }

            return list;
        }

        /// <summary>
        /// A random int in [min, max) that is not in excluded. When every value is excluded, any
        /// value in the range is returned.
        /// </summary>
        public static int RandomExclude(int min, int max, ICollection<int> excluded)
        {
            List<int> candidates = new List<int>();

            for (int i = min; i < max; i++)
            {
                if (excluded == null || !excluded.Contains(i))
                {
                    candidates.Add(i);
                }
            }

            if (candidates.Count == 0)
            {
                return UnityEngine.Random.Range(min, max);
            }

            return candidates[UnityEngine.Random.Range(0, candidates.Count)];
        }

        #endregion

        #region JSON

        /// <summary>
        /// Reads a JSON array of numbers or numeric strings, or one string of numbers separated by
        /// ',' or '|'. A missing node gives an empty array.
        /// </summary>
        public static int[] ReadStringArrayToInt(JSONNode node)
        {
            return Array.ConvertAll(ReadStringArray(node), item => (int)double.Parse(item, CultureInfo.InvariantCulture));
        }

        public static long[] ReadStringArrayToLong(JSONNode node)
        {
            return Array.ConvertAll(ReadStringArray(node), item => (long)double.Parse(item, CultureInfo.InvariantCulture));
        }

        private static string[] ReadStringArray(JSONNode node)
        {
            List<string> items = new List<string>();

            if (node == null)
            {
                return items.ToArray();
            }

            JSONArray array = node.AsArray;

            if (array != null && array.Count > 0)
            {
                for (int i = 0; i < array.Count; i++)
                {
                    AddItems(items, array[i].Value);
                }
            }
            else
            {
                AddItems(items, node.Value);
            }

            return items.ToArray();
        }

        private static void AddItems(List<string> items, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            string[] parts = text.Trim('[', ']', ' ').Split(',', '|');

            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim(' ', '"');

                if (part.Length > 0)
                {
                    items.Add(part);
                }
            }
        }

        #endregion
    }
}
