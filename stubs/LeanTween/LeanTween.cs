// Stand-in for LeanTween (Dented Pixel): tweens advanced once a frame by a hidden LeanTween object, with ease types, loops, delays, ids and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart,
    easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc,
    easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, easeSpring, easeShake, punch, once, clamp, pingPong, animationCurve
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween instance;
    static GameObject tweenEmpty;
    static int counter;
    static int frameUpdated = -1;

    public static void init() { init(400); }

    /// <summary>
    /// The maxSimultaneousTweens argument is ignored in this stub, and the tween list grows without
    /// limit. LeanTween instead uses the argument to size a fixed pool of tweens and logs an error
    /// once the pool runs out.
    /// </summary>
    public static void init(int maxSimultaneousTweens)
    {
        if (instance == null)
        {
            tweenEmpty = new GameObject("~LeanTween");
            instance = tweenEmpty.AddComponent<LeanTween>();
            DontDestroyOnLoad(tweenEmpty);
            frameUpdated = -1;
        }
    }

    void Update()
    {
        if (frameUpdated == Time.frameCount) return;
        frameUpdated = Time.frameCount;
        update(Time.deltaTime);
    }

    // Advances every tween by dt seconds.
    public static void update(float dt)
    {
        LTDescr[] current = tweens.ToArray();
        foreach (LTDescr t in current)
        {
            if (t.removed) continue;
            if (t.TargetGone())
            {
                Remove(t);
                continue;
            }
            bool finished;
            // This stub catches an exception thrown by a tween or one of its callbacks, logs it
            // and ends only that tween. LeanTween does not catch it, so the exception leaves its
            // update loop.
            try
            {
                finished = t.Advance(dt);
            }
            catch (Exception e)
            {
                Debug.LogError("LeanTween callback failed: " + e);
                finished = true;
            }
            if (finished) Remove(t);
        }
    }

    static void Remove(LTDescr t)
    {
        t.removed = true;
        tweens.Remove(t);
    }

    static LTDescr Add(GameObject target, TweenAction action, float time)
    {
        init();
        if (target == null) target = tweenEmpty;
        LTDescr d = new LTDescr();
        counter++;
        d.uniqueId = counter;
        d.gameObject = target;
        d.trans = target.transform;
        d.action = action;
        d.time = time;
        tweens.Add(d);
        return d;
    }

    // ---- moves ----
    public static LTDescr move(GameObject gameObject, Vector3 to, float time) { LTDescr d = Add(gameObject, TweenAction.MOVE, time); d.to = to; return d; }
    public static LTDescr move(GameObject gameObject, Vector2 to, float time) { return move(gameObject, new Vector3(to.x, to.y, gameObject.transform.position.z), time); }
    public static LTDescr move(GameObject gameObject, Transform to, float time) { LTDescr d = Add(gameObject, TweenAction.MOVE_TO_TRANSFORM, time); d.toTrans = to; return d; }
    /// <summary>
    /// In this stub a point array is run as a Catmull-Rom spline, the same path moveSpline uses.
    /// LeanTween's move with a Vector3[] instead follows a bezier path, reading the points in
    /// groups of four.
    /// </summary>
    public static LTDescr move(GameObject gameObject, Vector3[] path, float time) { return moveSpline(gameObject, path, time); }
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) { LTDescr d = Add(rectTrans.gameObject, TweenAction.CANVAS_MOVE, time); d.to = to; return d; }
    public static LTDescr moveX(GameObject gameObject, float to, float time) { LTDescr d = Add(gameObject, TweenAction.MOVE_X, time); d.to = new Vector3(to, 0f, 0f); return d; }
    public static LTDescr moveY(GameObject gameObject, float to, float time) { LTDescr d = Add(gameObject, TweenAction.MOVE_Y, time); d.to = new Vector3(to, 0f, 0f); return d; }
    public static LTDescr moveZ(GameObject gameObject, float to, float time) { LTDescr d = Add(gameObject, TweenAction.MOVE_Z, time); d.to = new Vector3(to, 0f, 0f); return d; }
    public static LTDescr moveX(RectTransform rectTrans, float to, float time) { LTDescr d = Add(rectTrans.gameObject, TweenAction.CANVAS_MOVE_X, time); d.to = new Vector3(to, 0f, 0f); return d; }
    public static LTDescr moveY(RectTransform rectTrans, float to, float time) { LTDescr d = Add(rectTrans.gameObject, TweenAction.CANVAS_MOVE_Y, time); d.to = new Vector3(to, 0f, 0f); return d; }
    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) { LTDescr d = Add(gameObject, TweenAction.MOVE_LOCAL, time); d.to = to; return d; }
    /// <summary>
    /// As with move above, this stub uses a local Catmull-Rom spline. LeanTween's moveLocal with a
    /// Vector3[] instead follows a local bezier path.
    /// </summary>
    public static LTDescr moveLocal(GameObject gameObject, Vector3[] path, float time) { LTDescr d = moveSpline(gameObject, path, time); d.action = TweenAction.MOVE_SPLINE_LOCAL; return d; }
    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) { LTDescr d = Add(gameObject, TweenAction.MOVE_LOCAL_X, time); d.to = new Vector3(to, 0f, 0f); return d; }
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) { LTDescr d = Add(gameObject, TweenAction.MOVE_LOCAL_Y, time); d.to = new Vector3(to, 0f, 0f); return d; }
    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time) { LTDescr d = Add(gameObject, TweenAction.MOVE_LOCAL_Z, time); d.to = new Vector3(to, 0f, 0f); return d; }
    public static LTDescr moveSpline(GameObject gameObject, Vector3[] path, float time) { return moveSpline(gameObject, new LTSpline(path), time); }
    public static LTDescr moveSpline(GameObject gameObject, LTSpline spline, float time) { LTDescr d = Add(gameObject, TweenAction.MOVE_SPLINE, time); d.spline = spline; return d; }
    public static LTDescr moveSplineLocal(GameObject gameObject, Vector3[] path, float time) { LTDescr d = Add(gameObject, TweenAction.MOVE_SPLINE_LOCAL, time); d.spline = new LTSpline(path); return d; }

    // ---- scales ----
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) { LTDescr d = Add(gameObject, TweenAction.SCALE, time); d.to = to; return d; }
    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) { return scale(rectTrans.gameObject, to, time); }
    public static LTDescr scaleX(GameObject gameObject, float to, float time) { LTDescr d = Add(gameObject, TweenAction.SCALE_X, time); d.to = new Vector3(to, 0f, 0f); return d; }
    public static LTDescr scaleY(GameObject gameObject, float to, float time) { LTDescr d = Add(gameObject, TweenAction.SCALE_Y, time); d.to = new Vector3(to, 0f, 0f); return d; }
    public static LTDescr scaleZ(GameObject gameObject, float to, float time) { LTDescr d = Add(gameObject, TweenAction.SCALE_Z, time); d.to = new Vector3(to, 0f, 0f); return d; }

    // ---- alphas ----
    public static LTDescr alpha(GameObject gameObject, float to, float time) { LTDescr d = Add(gameObject, TweenAction.ALPHA, time); d.to = new Vector3(to, 0f, 0f); return d; }
    public static LTDescr alpha(RectTransform rectTrans, float to, float time) { LTDescr d = Add(rectTrans.gameObject, TweenAction.CANVAS_ALPHA, time); d.to = new Vector3(to, 0f, 0f); return d; }
    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time) { LTDescr d = Add(canvasGroup.gameObject, TweenAction.CANVASGROUP_ALPHA, time); d.canvasGroup = canvasGroup; d.to = new Vector3(to, 0f, 0f); return d; }

    // ---- rotations ----
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time) { LTDescr d = Add(gameObject, TweenAction.ROTATE, time); d.to = to; return d; }
    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time) { LTDescr d = Add(gameObject, TweenAction.ROTATE_LOCAL, time); d.to = to; return d; }
    public static LTDescr rotateX(GameObject gameObject, float to, float time) { LTDescr d = Add(gameObject, TweenAction.ROTATE_X, time); d.to = new Vector3(to, 0f, 0f); return d; }
    public static LTDescr rotateY(GameObject gameObject, float to, float time) { LTDescr d = Add(gameObject, TweenAction.ROTATE_Y, time); d.to = new Vector3(to, 0f, 0f); return d; }
    public static LTDescr rotateZ(GameObject gameObject, float to, float time) { LTDescr d = Add(gameObject, TweenAction.ROTATE_Z, time); d.to = new Vector3(to, 0f, 0f); return d; }
    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time) { LTDescr d = Add(gameObject, TweenAction.ROTATE_AROUND, time); d.axis = axis; d.to = new Vector3(add, 0f, 0f); return d; }
    public static LTDescr rotateAround(RectTransform rectTrans, Vector3 axis, float add, float time) { return rotateAround(rectTrans.gameObject, axis, add, time); }
    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time) { LTDescr d = Add(gameObject, TweenAction.ROTATE_AROUND_LOCAL, time); d.axis = axis; d.to = new Vector3(add, 0f, 0f); return d; }

    // ---- values ----
    public static LTDescr value(float from, float to, float time) { return value(null, from, to, time); }
    public static LTDescr value(GameObject gameObject, float from, float to, float time) { LTDescr d = Add(gameObject, TweenAction.VALUE3, time); d.from = new Vector3(from, 0f, 0f); d.to = new Vector3(to, 0f, 0f); d.hasFrom = true; return d; }
    public static LTDescr value(GameObject gameObject, Vector2 from, Vector2 to, float time) { LTDescr d = Add(gameObject, TweenAction.VALUE3, time); d.from = new Vector3(from.x, from.y, 0f); d.to = new Vector3(to.x, to.y, 0f); d.hasFrom = true; return d; }
    public static LTDescr value(GameObject gameObject, Vector3 from, Vector3 to, float time) { LTDescr d = Add(gameObject, TweenAction.VALUE3, time); d.from = from; d.to = to; d.hasFrom = true; return d; }
    public static LTDescr value(GameObject gameObject, Color from, Color to, float time) { LTDescr d = Add(gameObject, TweenAction.CALLBACK_COLOR, time); d.fromColor = from; d.toColor = to; d.hasFrom = true; return d; }
    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) { return value(gameObject, from, to, time).setOnUpdate(callOnUpdate); }
    public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time) { return value(gameObject, from, to, time).setOnUpdate(callOnUpdate); }
    public static LTDescr value(GameObject gameObject, Action<Vector2> callOnUpdate, Vector2 from, Vector2 to, float time) { return value(gameObject, from, to, time).setOnUpdate(callOnUpdate); }
    public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time) { return value(gameObject, from, to, time).setOnUpdate(callOnUpdate); }

    // ---- calls ----
    public static LTDescr delayedCall(float delayTime, Action callback) { return delayedCall(null, delayTime, callback); }
    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback) { LTDescr d = Add(gameObject, TweenAction.CALLBACK, delayTime); d.setOnComplete(callback); return d; }

    // ---- cancel / query ----
    public static void cancel(GameObject gameObject) { cancel(gameObject, false); }

    public static void cancel(GameObject gameObject, bool callOnComplete)
    {
        if (gameObject == null) return;
        foreach (LTDescr t in tweens.ToArray())
        {
            if (!t.removed && (object)t.gameObject == (object)gameObject) Cancel(t, callOnComplete);
        }
    }

    /// <summary>
    /// This stub ignores the gameObject argument and cancels by id alone. LeanTween cancels only
    /// when the tween with that id belongs to the given object, or when its target is already gone.
    /// </summary>
    public static void cancel(GameObject gameObject, int uniqueId) { cancel(uniqueId, false); }
    public static void cancel(GameObject gameObject, int uniqueId, bool callOnComplete) { cancel(uniqueId, callOnComplete); }
    public static void cancel(RectTransform rectTrans) { if (rectTrans != null) cancel(rectTrans.gameObject, false); }
    public static void cancel(int uniqueId) { cancel(uniqueId, false); }

    public static void cancel(int uniqueId, bool callOnComplete)
    {
        LTDescr t = descr(uniqueId);
        if (t != null) Cancel(t, callOnComplete);
    }

    static void Cancel(LTDescr t, bool callOnComplete)
    {
        Remove(t);
        if (callOnComplete) t.CallOnComplete();
    }

    public static void cancelAll() { cancelAll(false); }

    public static void cancelAll(bool callComplete)
    {
        foreach (LTDescr t in tweens.ToArray()) Cancel(t, callComplete);
    }

    public static LTDescr descr(int uniqueId)
    {
        if (uniqueId == 0) return null;
        foreach (LTDescr t in tweens)
        {
            if (t.uniqueId == uniqueId && !t.removed) return t;
        }
        return null;
    }

    public static bool isTweening(GameObject gameObject)
    {
        if (gameObject == null) return false;
        foreach (LTDescr t in tweens)
        {
            if (!t.removed && (object)t.gameObject == (object)gameObject) return true;
        }
        return false;
    }

    public static bool isTweening(RectTransform rectTrans) { return rectTrans != null && isTweening(rectTrans.gameObject); }
    public static bool isTweening(int uniqueId) { return descr(uniqueId) != null; }

    // ---- easing (ratio in, eased ratio out) ----
    public static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return -t * (t - 2f);
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeOutCubic: { float u = t - 1f; return u * u * u + 1f; }
            case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
            case LeanTweenType.easeInQuart: return t * t * t * t;
            case LeanTweenType.easeOutQuart: { float u = t - 1f; return 1f - u * u * u * u; }
            case LeanTweenType.easeInOutQuart: { if (t < 0.5f) return 8f * t * t * t * t; float u = t - 1f; return 1f - 8f * u * u * u * u; }
            case LeanTweenType.easeInQuint: return t * t * t * t * t;
            case LeanTweenType.easeOutQuint: { float u = t - 1f; return u * u * u * u * u + 1f; }
            case LeanTweenType.easeInOutQuint: { if (t < 0.5f) return 16f * t * t * t * t * t; float u = t - 1f; return 1f + 16f * u * u * u * u * u; }
            case LeanTweenType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case LeanTweenType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case LeanTweenType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
            case LeanTweenType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case LeanTweenType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case LeanTweenType.easeInOutExpo:
                if (t <= 0f) return 0f;
                if (t >= 1f) return 1f;
                return t < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * t + 10f);
            case LeanTweenType.easeInCirc: return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
            case LeanTweenType.easeOutCirc: { float u = t - 1f; return Mathf.Sqrt(Mathf.Max(0f, 1f - u * u)); }
            case LeanTweenType.easeInOutCirc:
                return t < 0.5f ? 0.5f * (1f - Mathf.Sqrt(Mathf.Max(0f, 1f - 4f * t * t))) : 0.5f * (Mathf.Sqrt(Mathf.Max(0f, 1f - (2f * t - 2f) * (2f * t - 2f))) + 1f);
            case LeanTweenType.easeInBounce: return 1f - BounceOut(1f - t);
            case LeanTweenType.easeOutBounce: return BounceOut(t);
            case LeanTweenType.easeInOutBounce: return t < 0.5f ? 0.5f * (1f - BounceOut(1f - 2f * t)) : 0.5f * BounceOut(2f * t - 1f) + 0.5f;
            case LeanTweenType.easeInBack: { const float s = 1.70158f; return t * t * ((s + 1f) * t - s); }
            case LeanTweenType.easeOutBack: { const float s = 1.70158f; float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
            case LeanTweenType.easeInOutBack:
                {
                    const float s = 1.70158f * 1.525f;
                    float u = t * 2f;
                    if (u < 1f) return 0.5f * (u * u * ((s + 1f) * u - s));
                    u -= 2f;
                    return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
                }
            case LeanTweenType.easeInElastic:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                return -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * (2f * Mathf.PI) / 0.3f);
            case LeanTweenType.easeOutElastic:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * (2f * Mathf.PI) / 0.3f) + 1f;
            case LeanTweenType.easeInOutElastic:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                if (t < 0.5f) return -0.5f * Mathf.Pow(2f, 20f * t - 10f) * Mathf.Sin((20f * t - 11.125f) * (2f * Mathf.PI) / 4.5f);
                return Mathf.Pow(2f, -20f * t + 10f) * Mathf.Sin((20f * t - 11.125f) * (2f * Mathf.PI) / 4.5f) * 0.5f + 1f;
            case LeanTweenType.easeSpring:
                {
                    float v = Mathf.Clamp01(t);
                    return (Mathf.Sin(v * Mathf.PI * (0.2f + 2.5f * v * v * v)) * Mathf.Pow(1f - v, 2.2f) + v) * (1f + (1.2f * (1f - v)));
                }
            // This stub computes punch and easeShake from closed formulas. LeanTween plays them
            // from fixed keyframed AnimationCurves, so the exact swing heights and timings differ
            // from it.
            case LeanTweenType.punch:
                // Out to the target quickly, then damped swings back to the start.
                return t >= 1f ? 0f : Mathf.Sin(t * Mathf.PI * 4.45f) * Mathf.Pow(1f - t, 2f) * 1.27f;
            case LeanTweenType.easeShake:
                // Damped shake around the start: a few swings towards the target and away.
                return t >= 1f ? 0f : Mathf.Sin(t * Mathf.PI * 6f) * (1f - t);
            default:
                return t;
        }
    }

    static float BounceOut(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}

public enum TweenAction
{
    MOVE, MOVE_TO_TRANSFORM, MOVE_X, MOVE_Y, MOVE_Z, MOVE_LOCAL, MOVE_LOCAL_X, MOVE_LOCAL_Y, MOVE_LOCAL_Z, CANVAS_MOVE, CANVAS_MOVE_X, CANVAS_MOVE_Y,
    MOVE_SPLINE, MOVE_SPLINE_LOCAL, SCALE, SCALE_X, SCALE_Y, SCALE_Z, ALPHA, CANVAS_ALPHA, CANVASGROUP_ALPHA,
    ROTATE, ROTATE_LOCAL, ROTATE_X, ROTATE_Y, ROTATE_Z, ROTATE_AROUND, ROTATE_AROUND_LOCAL, VALUE3, CALLBACK_COLOR, CALLBACK
}

public class LTDescr
{
    public int uniqueId;
    public int id { get { return uniqueId; } }
    public GameObject gameObject;
    public Transform trans;
    public TweenAction action;
    public float time;
    public float delay;
    public float passed;
    public float direction = 1f;
    public LeanTweenType tweenType = LeanTweenType.linear;
    public LeanTweenType loopType = LeanTweenType.once;
    public int loopCount;
    public Vector3 from;
    public Vector3 to;
    public Vector3 axis;
    public Color fromColor;
    public Color toColor;
    public bool hasFrom;
    public bool orientToPath2d;
    public LTSpline spline;
    public Transform toTrans;
    public CanvasGroup canvasGroup;
    public AnimationCurve animationCurve;

    internal bool removed;
    bool started;
    Quaternion origRotation;

    Action onComplete;
    Action<float> onUpdateFloat;
    Action<Vector2> onUpdateVector2;
    Action<Vector3> onUpdateVector3;
    Action<Color> onUpdateColor;

    internal bool TargetGone()
    {
        return gameObject == null || trans == null;
    }

    // One frame: returns true when the tween is done.
    internal bool Advance(float dt)
    {
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return false;
            dt = -delay;
            delay = 0f;
        }
        if (!started)
        {
            started = true;
            Init();
        }
        passed += dt;
        float duration = time > 0f ? time : 0f;
        bool passDone = passed >= duration;
        float ratio = duration > 0f ? Mathf.Clamp01(passed / duration) : 1f;
        if (direction < 0f) ratio = 1f - ratio;
        Apply(ratio);
        if (!passDone) return false;

        if (loopType == LeanTweenType.once || loopCount == 0 || loopCount == 1)
        {
            if (loopCount == 1) loopCount = 0;
            CallOnComplete();
            return true;
        }
        if (loopCount > 0) loopCount--;
        if (action == TweenAction.CALLBACK) CallOnComplete();
        if (removed) return false;
        if (loopType == LeanTweenType.pingPong) direction = -direction;
        passed = duration > 0f ? passed - duration : 0f;
        if (passed > duration) passed = 0f;
        return false;
    }

    void Init()
    {
        Transform t = trans;
        switch (action)
        {
            case TweenAction.MOVE: from = t.position; break;
            case TweenAction.MOVE_TO_TRANSFORM: from = t.position; break;
            case TweenAction.MOVE_X: from = new Vector3(t.position.x, 0f, 0f); break;
            case TweenAction.MOVE_Y: from = new Vector3(t.position.y, 0f, 0f); break;
            case TweenAction.MOVE_Z: from = new Vector3(t.position.z, 0f, 0f); break;
            case TweenAction.MOVE_LOCAL: from = t.localPosition; break;
            case TweenAction.MOVE_LOCAL_X: from = new Vector3(t.localPosition.x, 0f, 0f); break;
            case TweenAction.MOVE_LOCAL_Y: from = new Vector3(t.localPosition.y, 0f, 0f); break;
            case TweenAction.MOVE_LOCAL_Z: from = new Vector3(t.localPosition.z, 0f, 0f); break;
            case TweenAction.CANVAS_MOVE: { Vector2 p = Rect().anchoredPosition; from = new Vector3(p.x, p.y, t.localPosition.z); break; }
            case TweenAction.CANVAS_MOVE_X: from = new Vector3(Rect().anchoredPosition.x, 0f, 0f); break;
            case TweenAction.CANVAS_MOVE_Y: from = new Vector3(Rect().anchoredPosition.y, 0f, 0f); break;
            case TweenAction.SCALE: from = t.localScale; break;
            case TweenAction.SCALE_X: from = new Vector3(t.localScale.x, 0f, 0f); break;
            case TweenAction.SCALE_Y: from = new Vector3(t.localScale.y, 0f, 0f); break;
            case TweenAction.SCALE_Z: from = new Vector3(t.localScale.z, 0f, 0f); break;
            case TweenAction.ALPHA: from = new Vector3(ReadAlpha(), 0f, 0f); break;
            case TweenAction.CANVAS_ALPHA: { Graphic g = gameObject.GetComponent<Graphic>(); from = new Vector3(g != null ? g.color.a : 1f, 0f, 0f); break; }
            case TweenAction.CANVASGROUP_ALPHA: from = new Vector3(canvasGroup != null ? canvasGroup.alpha : 1f, 0f, 0f); break;
            case TweenAction.ROTATE: from = t.eulerAngles; to = NearAngles(from, to); break;
            case TweenAction.ROTATE_LOCAL: from = t.localEulerAngles; to = NearAngles(from, to); break;
            case TweenAction.ROTATE_X: from = new Vector3(t.eulerAngles.x, 0f, 0f); to.x = NearAngle(from.x, to.x); break;
            case TweenAction.ROTATE_Y: from = new Vector3(t.eulerAngles.y, 0f, 0f); to.x = NearAngle(from.x, to.x); break;
            case TweenAction.ROTATE_Z: from = new Vector3(t.eulerAngles.z, 0f, 0f); to.x = NearAngle(from.x, to.x); break;
            case TweenAction.ROTATE_AROUND: origRotation = t.rotation; from = Vector3.zero; break;
            case TweenAction.ROTATE_AROUND_LOCAL: origRotation = t.localRotation; from = Vector3.zero; break;
        }
    }

    static float NearAngle(float from, float to)
    {
        float diff = to - from;
        while (diff > 180f) { to -= 360f; diff -= 360f; }
        while (diff < -180f) { to += 360f; diff += 360f; }
        return to;
    }

    static Vector3 NearAngles(Vector3 from, Vector3 to)
    {
        return new Vector3(NearAngle(from.x, to.x), NearAngle(from.y, to.y), NearAngle(from.z, to.z));
    }

    RectTransform Rect()
    {
        return trans as RectTransform ?? gameObject.GetComponent<RectTransform>();
    }

    float Eased(float ratio)
    {
        if (tweenType == LeanTweenType.animationCurve && animationCurve != null) return animationCurve.Evaluate(ratio);
        return LeanTween.Ease(tweenType, ratio);
    }

    void Apply(float ratio)
    {
        Transform t = trans;
        float e = Eased(ratio);
        Vector3 v = from + (to - from) * e;
        float f = v.x;
        switch (action)
        {
            case TweenAction.MOVE: t.position = v; break;
            case TweenAction.MOVE_TO_TRANSFORM: if (toTrans != null) { to = toTrans.position; t.position = from + (to - from) * e; } break;
            case TweenAction.MOVE_X: { Vector3 p = t.position; p.x = f; t.position = p; break; }
            case TweenAction.MOVE_Y: { Vector3 p = t.position; p.y = f; t.position = p; break; }
            case TweenAction.MOVE_Z: { Vector3 p = t.position; p.z = f; t.position = p; break; }
            case TweenAction.MOVE_LOCAL: t.localPosition = v; break;
            case TweenAction.MOVE_LOCAL_X: { Vector3 p = t.localPosition; p.x = f; t.localPosition = p; break; }
            case TweenAction.MOVE_LOCAL_Y: { Vector3 p = t.localPosition; p.y = f; t.localPosition = p; break; }
            case TweenAction.MOVE_LOCAL_Z: { Vector3 p = t.localPosition; p.z = f; t.localPosition = p; break; }
            case TweenAction.CANVAS_MOVE: { RectTransform r = Rect(); if (r != null) r.anchoredPosition = new Vector2(v.x, v.y); break; }
            case TweenAction.CANVAS_MOVE_X: { RectTransform r = Rect(); if (r != null) { Vector2 p = r.anchoredPosition; p.x = f; r.anchoredPosition = p; } break; }
            case TweenAction.CANVAS_MOVE_Y: { RectTransform r = Rect(); if (r != null) { Vector2 p = r.anchoredPosition; p.y = f; r.anchoredPosition = p; } break; }
            case TweenAction.MOVE_SPLINE:
            case TweenAction.MOVE_SPLINE_LOCAL:
                {
                    if (spline == null) break;
                    Vector3 p = spline.point(e);
                    if (orientToPath2d)
                    {
                        Vector3 cur = action == TweenAction.MOVE_SPLINE ? t.position : t.localPosition;
                        Vector3 dir = p - cur;
                        if (dir.x != 0f || dir.y != 0f)
                        {
                            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                            t.eulerAngles = new Vector3(0f, 0f, angle);
                        }
                    }
                    if (action == TweenAction.MOVE_SPLINE) t.position = p; else t.localPosition = p;
                    break;
                }
            case TweenAction.SCALE: t.localScale = v; break;
            case TweenAction.SCALE_X: { Vector3 s = t.localScale; s.x = f; t.localScale = s; break; }
            case TweenAction.SCALE_Y: { Vector3 s = t.localScale; s.y = f; t.localScale = s; break; }
            case TweenAction.SCALE_Z: { Vector3 s = t.localScale; s.z = f; t.localScale = s; break; }
            case TweenAction.ALPHA: WriteAlpha(f); break;
            case TweenAction.CANVAS_ALPHA: { Graphic g = gameObject.GetComponent<Graphic>(); if (g != null) { Color c = g.color; c.a = f; g.color = c; } break; }
            case TweenAction.CANVASGROUP_ALPHA: if (canvasGroup != null) canvasGroup.alpha = f; break;
            case TweenAction.ROTATE: t.eulerAngles = v; break;
            case TweenAction.ROTATE_LOCAL: t.localEulerAngles = v; break;
            case TweenAction.ROTATE_X: { Vector3 a = t.eulerAngles; a.x = f; t.eulerAngles = a; break; }
            case TweenAction.ROTATE_Y: { Vector3 a = t.eulerAngles; a.y = f; t.eulerAngles = a; break; }
            case TweenAction.ROTATE_Z: { Vector3 a = t.eulerAngles; a.z = f; t.eulerAngles = a; break; }
            case TweenAction.ROTATE_AROUND: t.rotation = Quaternion.AngleAxis(f, axis) * origRotation; break;
            case TweenAction.ROTATE_AROUND_LOCAL: t.localRotation = origRotation * Quaternion.AngleAxis(f, axis); break;
            case TweenAction.CALLBACK_COLOR:
                {
                    Color c = new Color(fromColor.r + (toColor.r - fromColor.r) * e, fromColor.g + (toColor.g - fromColor.g) * e,
                        fromColor.b + (toColor.b - fromColor.b) * e, fromColor.a + (toColor.a - fromColor.a) * e);
                    if (onUpdateColor != null) onUpdateColor(c);
                    return;
                }
            case TweenAction.CALLBACK: return;
        }
        if (onUpdateFloat != null) onUpdateFloat(f);
        if (onUpdateVector2 != null) onUpdateVector2(new Vector2(v.x, v.y));
        if (onUpdateVector3 != null) onUpdateVector3(v);
    }

    float ReadAlpha()
    {
        SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
        if (sr != null) return sr.color.a;
        Renderer r = gameObject.GetComponent<Renderer>();
        if (r != null && r.material != null) return r.material.color.a;
        return 1f;
    }

    void WriteAlpha(float a)
    {
        SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            Color c = sr.color; c.a = a; sr.color = c;
            return;
        }
        foreach (Renderer r in gameObject.GetComponentsInChildren<Renderer>())
        {
            if (r.material == null) continue;
            Color c = r.material.color; c.a = a; r.material.color = c;
        }
    }

    internal void CallOnComplete()
    {
        if (onComplete != null) onComplete();
    }

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnComplete(Action<object> onComplete, object onCompleteParam) { this.onComplete = () => onComplete(onCompleteParam); return this; }

    public LTDescr setOnUpdate(Action<float> onUpdate) { onUpdateFloat = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Vector2> onUpdate) { onUpdateVector2 = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Vector3> onUpdate) { onUpdateVector3 = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Color> onUpdate) { onUpdateColor = onUpdate; return this; }

    public LTDescr setEase(LeanTweenType easeType) { tweenType = easeType; return this; }
    public LTDescr setEase(AnimationCurve easeCurve) { animationCurve = easeCurve; tweenType = LeanTweenType.animationCurve; return this; }
    public LTDescr setEaseInCubic() { return setEase(LeanTweenType.easeInCubic); }
    public LTDescr setEaseOutCubic() { return setEase(LeanTweenType.easeOutCubic); }
    public LTDescr setEaseInOutCubic() { return setEase(LeanTweenType.easeInOutCubic); }
    public LTDescr setEaseInBack() { return setEase(LeanTweenType.easeInBack); }
    public LTDescr setEaseOutBack() { return setEase(LeanTweenType.easeOutBack); }
    public LTDescr setEaseInOutBack() { return setEase(LeanTweenType.easeInOutBack); }
    public LTDescr setEaseOutBounce() { return setEase(LeanTweenType.easeOutBounce); }

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setTime(float time) { this.time = time; return this; }
    public LTDescr setOrientToPath2d(bool doesOrient2d) { orientToPath2d = doesOrient2d; return this; }

    public LTDescr setLoopPingPong() { loopType = LeanTweenType.pingPong; loopCount = loopCount == 0 ? -1 : loopCount; return this; }
    public LTDescr setLoopPingPong(int loops) { loopType = LeanTweenType.pingPong; loopCount = loops == -1 ? loops : loops * 2; return this; }
    public LTDescr setLoopClamp() { loopType = LeanTweenType.clamp; if (loopCount == 0) loopCount = -1; return this; }
    public LTDescr setLoopClamp(int loops) { loopType = LeanTweenType.clamp; loopCount = loops; return this; }
    public LTDescr setLoopCount(int loopCount) { loopType = LeanTweenType.clamp; this.loopCount = loopCount; return this; }
    public LTDescr setRepeat(int repeat)
    {
        loopCount = repeat;
        if ((repeat > 1 && loopType == LeanTweenType.once) || (repeat < 0 && loopType == LeanTweenType.once)) loopType = LeanTweenType.clamp;
        return this;
    }
}

// A Catmull-Rom path through the given points; the first and last points are control points only, as in LeanTween.
public class LTSpline
{
    public Vector3[] pts;
    public float distance;
    float[] lengths;

    public LTSpline(params Vector3[] pts)
    {
        this.pts = pts ?? new Vector3[0];
        int segments = Math.Max(0, this.pts.Length - 3);
        lengths = new float[segments];
        distance = 0f;
        for (int i = 0; i < segments; i++)
        {
            float len = 0f;
            Vector3 prev = Segment(i, 0f);
            for (int s = 1; s <= 10; s++)
            {
                Vector3 p = Segment(i, s / 10f);
                len += (p - prev).magnitude;
                prev = p;
            }
            lengths[i] = len;
            distance += len;
        }
    }

    Vector3 Segment(int i, float u)
    {
        Vector3 a = pts[i], b = pts[i + 1], c = pts[i + 2], d = pts[i + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }

    // Position at ratio 0..1 of the path's length.
    public Vector3 point(float ratio)
    {
        if (pts.Length == 0) return Vector3.zero;
        // With fewer than four points this stub builds no segments and always answers pts[1], or
        // pts[0] for one point, or zero for none. LeanTween instead logs an error in the
        // constructor that a spline needs four or more points.
        if (lengths.Length == 0) return pts[Math.Min(1, pts.Length - 1)];
        float want = Mathf.Clamp01(ratio) * distance;
        for (int i = 0; i < lengths.Length; i++)
        {
            if (want <= lengths[i] || i == lengths.Length - 1)
            {
                float u = lengths[i] > 0f ? Mathf.Clamp01(want / lengths[i]) : 1f;
                return Segment(i, u);
            }
            want -= lengths[i];
        }
        return pts[pts.Length - 2];
    }

    public void place(Transform transform, float ratio) { transform.position = point(ratio); }

    // Draws the path in the editor; no editor here.
    public void gizmoDraw(float t = -1f) { }
}

public static class LeanTweenExt
{
    public static LTDescr LeanAlpha(this GameObject gameObject, float to, float time) { return LeanTween.alpha(gameObject, to, time); }
    public static LTDescr LeanAlpha(this RectTransform rectTransform, float to, float time) { return LeanTween.alpha(rectTransform, to, time); }
    public static LTDescr LeanAlpha(this CanvasGroup canvas, float to, float time) { return LeanTween.alphaCanvas(canvas, to, time); }
    public static LTDescr LeanMoveLocalX(this GameObject gameObject, float to, float time) { return LeanTween.moveLocalX(gameObject, to, time); }
    public static LTDescr LeanMoveLocalX(this Transform transform, float to, float time) { return LeanTween.moveLocalX(transform.gameObject, to, time); }
    public static LTDescr LeanMoveY(this GameObject gameObject, float to, float time) { return LeanTween.moveY(gameObject, to, time); }
    public static LTDescr LeanMoveY(this Transform transform, float to, float time) { return LeanTween.moveY(transform.gameObject, to, time); }
    public static LTDescr LeanScale(this GameObject gameObject, Vector3 to, float time) { return LeanTween.scale(gameObject, to, time); }
    public static LTDescr LeanScale(this Transform transform, Vector3 to, float time) { return LeanTween.scale(transform.gameObject, to, time); }
    public static void LeanSetLocalPosZ(this Transform transform, float val) { transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, val); }
}
