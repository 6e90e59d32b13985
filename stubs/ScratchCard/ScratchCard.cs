// Stand-in for the Scratch Card asset (older, global-namespace version): ScratchCardManager and EraseProgress. Nothing is drawn;
// the card is scratched by clicks and drags on the EraseProgress object (a click erases a quarter, a drag step 2%), or by Erase(share).
using UnityEngine;
using UnityEngine.EventSystems;

public class EraseProgress : MonoBehaviour, IPointerClickHandler, IDragHandler
{
    public delegate void ProgressHandler(float progress);

    public event ProgressHandler OnProgress;
    public event ProgressHandler OnCompleted;

    float progress;
    bool completed;
    internal bool scratchEnabled = true;

    public float GetProgress() { return progress; }

    public void ResetProgress()
    {
        progress = 0f;
        completed = false;
    }

    // Erases a share (0..1) of the card's surface.
    public void Erase(float share)
    {
        if (!scratchEnabled || completed || share <= 0f) return;
        progress = Mathf.Clamp01(progress + share);
        if (OnProgress != null) OnProgress(progress);
        if (progress >= 1f && !completed)
        {
            completed = true;
            if (OnCompleted != null) OnCompleted(progress);
        }
    }

    public void OnPointerClick(PointerEventData eventData) { Erase(0.25f); }

    public void OnDrag(PointerEventData eventData) { Erase(0.02f); }
}

// The card's manager. Its card surface is the EraseProgress under it; when it has none (the scene is not here), the EraseProgress objects of the scene.
public class ScratchCardManager : MonoBehaviour
{
    EraseProgress[] Progresses
    {
        get
        {
            EraseProgress own = GetComponentInChildren<EraseProgress>(true);
            if (own != null) return new EraseProgress[] { own };
            return FindObjectsOfType<EraseProgress>();
        }
    }

    public void Reset()
    {
        foreach (EraseProgress p in Progresses) p.ResetProgress();
    }

    public void EnableScratch()
    {
        foreach (EraseProgress p in Progresses) p.scratchEnabled = true;
    }

    public void DisableScratch()
    {
        foreach (EraseProgress p in Progresses) p.scratchEnabled = false;
    }
}
