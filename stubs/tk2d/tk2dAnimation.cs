// Stand-in for 2D Toolkit (tk2d) sprite animation: clips played frame by frame at their fps with completion and frame events.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame
{
    public tk2dSpriteCollectionData spriteCollection;
    public int spriteId;
    public bool triggerEvent;
    public string eventInfo = "";
    public int eventInt;
    public float eventFloat;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, LoopSection, Once, PingPong, RandomFrame, RandomLoop, Single }

    public string name = "";
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30f;
    public int loopStart;
    public WrapMode wrapMode = WrapMode.Once;

    public tk2dSpriteAnimationClip() { }

    public tk2dSpriteAnimationClip(tk2dSpriteAnimationClip source)
    {
        name = source.name;
        frames = source.frames;
        fps = source.fps;
        loopStart = source.loopStart;
        wrapMode = source.wrapMode;
    }

    public bool Empty { get { return name.Length == 0 || frames == null || frames.Length == 0; } }

    public tk2dSpriteAnimationFrame GetFrame(int frame) { return frames[frame]; }
}

// An animation library. Its clips are art and missing here: a clip asked for by name that it lacks is added blank (no frames).
public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        int id = GetClipIdByName(name);
        return id < 0 ? null : clips[id];
    }

    public tk2dSpriteAnimationClip GetClipById(int id)
    {
        if (clips == null || id < 0 || id >= clips.Length) return null;
        return clips[id];
    }

    public int GetClipIdByName(string name)
    {
        if (clips == null) return -1;
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i] != null && clips[i].name == name) return i;
        }
        return -1;
    }

    internal tk2dSpriteAnimationClip AddBlank(string name)
    {
        List<tk2dSpriteAnimationClip> list = new List<tk2dSpriteAnimationClip>(clips ?? new tk2dSpriteAnimationClip[0]);
        tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip { name = name };
        list.Add(clip);
        clips = list.ToArray();
        return clip;
    }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    // Set from code; an animator given none makes its own blank library.
    tk2dSpriteAnimation library;
    [SerializeField] int defaultClipId;
    public bool playAutomatically;

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

    tk2dSpriteAnimationClip currentClip;
    float clipTime;
    float clipFps = -1f;
    int previousFrame = -1;
    bool playing;
    bool paused;
    tk2dBaseSprite sprite;

    public tk2dSpriteAnimation Library { get { return library; } set { library = value; } }
    public int DefaultClipId { get { return defaultClipId; } set { defaultClipId = value; } }
    public tk2dSpriteAnimationClip DefaultClip { get { return library == null ? null : library.GetClipById(defaultClipId); } }
    public tk2dSpriteAnimationClip CurrentClip { get { return currentClip; } }
    public bool Playing { get { return playing; } }
    public bool Paused { get { return paused; } }
    public float ClipTimeSeconds { get { return clipFps > 0f ? clipTime / clipFps : 0f; } }
    public float ClipFps { get { return clipFps; } set { clipFps = value; } }
    public int CurrentFrame { get { return Mathf.Max(0, previousFrame); } }

    public tk2dBaseSprite Sprite
    {
        get
        {
            if (sprite == null)
            {
                sprite = GetComponent<tk2dBaseSprite>();
                if (sprite == null) sprite = gameObject.AddComponent<tk2dSprite>();
            }
            return sprite;
        }
    }

    void Start()
    {
        if (playAutomatically && !playing) Play(DefaultClip);
    }

    public bool IsPlaying(string name) { return playing && currentClip != null && currentClip.name == name; }
    public bool IsPlaying(tk2dSpriteAnimationClip clip) { return playing && currentClip != null && currentClip == clip; }

    public tk2dSpriteAnimationClip GetClipByName(string name)
    {
        return library == null ? null : library.GetClipByName(name);
    }

    tk2dSpriteAnimationClip ClipNamed(string name)
    {
        if (library == null)
        {
            library = gameObject.AddComponent<tk2dSpriteAnimation>();
        }
        tk2dSpriteAnimationClip clip = library.GetClipByName(name);
        if (clip == null) clip = library.AddBlank(name);
        return clip;
    }

    public void Play() { Play(currentClip ?? DefaultClip ?? ClipNamed("")); }
    public void Play(string name) { Play(ClipNamed(name)); }
    public void Play(tk2dSpriteAnimationClip clip) { Play(clip, 0f, -1f); }
    public void Play(tk2dSpriteAnimationClip clip, float clipStartTime, float overrideFps)
    {
        if (clip == null) return;
        currentClip = clip;
        clipFps = overrideFps > 0f ? overrideFps : clip.fps;
        clipTime = clipStartTime * clipFps;
        previousFrame = -1;
        playing = true;
        paused = false;
        if (!clip.Empty) SetFrameInternal(FrameAt(clipTime));
    }

    public void PlayFrom(string name, float clipStartTime) { tk2dSpriteAnimationClip c = ClipNamed(name); Play(c, clipStartTime, -1f); }
    public void PlayFromFrame(int frame) { PlayFromFrame(currentClip ?? DefaultClip ?? ClipNamed(""), frame); }
    public void PlayFromFrame(string name, int frame) { PlayFromFrame(ClipNamed(name), frame); }
    public void PlayFromFrame(tk2dSpriteAnimationClip clip, int frame)
    {
        if (clip == null) return;
        float fps = clip.fps > 0f ? clip.fps : 1f;
        Play(clip, frame / fps, -1f);
    }

    public void Stop() { playing = false; }

    public void StopAndResetFrame()
    {
        if (currentClip != null && !currentClip.Empty) SetFrameInternal(0);
        playing = false;
        clipTime = 0f;
    }

    public void Pause() { paused = true; }
    public void Resume() { paused = false; }

    public void SetFrame(int frame)
    {
        if (currentClip == null || currentClip.Empty) return;
        clipTime = Mathf.Clamp(frame, 0, currentClip.frames.Length - 1);
        SetFrameInternal((int)clipTime);
    }

    int FrameAt(float t)
    {
        int n = currentClip.frames.Length;
        int f = (int)t;
        switch (currentClip.wrapMode)
        {
            case tk2dSpriteAnimationClip.WrapMode.Loop:
            // RandomLoop steps through the frames in order here, as Loop does, and RandomFrame
            // plays once in order, where 2D Toolkit picks frames at random for these modes.
            case tk2dSpriteAnimationClip.WrapMode.RandomLoop:
                return f % n;
            case tk2dSpriteAnimationClip.WrapMode.LoopSection:
                {
                    int ls = Mathf.Clamp(currentClip.loopStart, 0, n - 1);
                    if (f < ls) return f;
                    return ls + (f - ls) % (n - ls);
                }
            case tk2dSpriteAnimationClip.WrapMode.PingPong:
                {
                    if (n < 2) return 0;
                    int period = n * 2 - 2;
                    int p = f % period;
                    return p < n ? p : period - p;
                }
            default:
                return Mathf.Min(f, n - 1);
        }
    }

    void SetFrameInternal(int frame)
    {
        if (frame == previousFrame) return;
        previousFrame = frame;
        tk2dSpriteAnimationFrame fr = currentClip.frames[frame];
        if (fr == null) return;
        Sprite.SetSprite(fr.spriteCollection, fr.spriteId);
        if (fr.triggerEvent && AnimationEventTriggered != null) AnimationEventTriggered(this, currentClip, frame);
    }

    void Update()
    {
        UpdateAnimation(Time.deltaTime);
    }

    public void UpdateAnimation(float deltaTime)
    {
        if (!playing || paused || currentClip == null) return;
        tk2dSpriteAnimationClip clip = currentClip;
        if (clip.Empty || clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single)
        {
            // A blank or single-frame clip completes at once.
            if (!clip.Empty) SetFrameInternal(0);
            Complete(clip);
            return;
        }
        clipTime += deltaTime * clipFps;
        int n = clip.frames.Length;
        bool once = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once || clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.RandomFrame;
        if (once && clipTime >= n)
        {
            SetFrameInternal(n - 1);
            Complete(clip);
            return;
        }
        SetFrameInternal(FrameAt(clipTime));
    }

    void Complete(tk2dSpriteAnimationClip clip)
    {
        playing = false;
        if (AnimationCompleted != null) AnimationCompleted(this, clip);
    }
}
