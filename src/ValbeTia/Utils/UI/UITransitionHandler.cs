/*
 * Animates one UI or transform property between a configured start and end value. Awake selects
 * one of the serialized executors by transitionType, sets it up, and can snap it to the hidden
 * state or start showing. Show and Hide set a direction and restart a countdown. FixedUpdate
 * advances the countdown by Time.fixedDeltaTime, maps the elapsed fraction through the
 * AnimationCurve and passes the result to the executor's ApplyProgress. Each pass ends on exactly
 * curve(1) or curve(0), then either reverses for looping or stops and calls the completion
 * callback. The executor subclasses differ only in which property they interpolate.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Utils.UI
{
    public class UITransitionHandler : MonoBehaviour
    {
        [SerializeField]
        private TransitionType transitionType;
        [SerializeField]
        private float transitionDuration;
        [SerializeField]
        private AnimationCurve curve;
        [SerializeField]
        private bool loop;
        [SerializeField]
        private bool hideOnDefault;
        [SerializeField]
        private bool playOnAwake;

        /// <summary>
        /// Every executor is serialized, but only the one that Awake selects by transitionType is
        /// driven.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        public CanvasFadeTransitionExecutor canvasFadeTransitionExecutor;
        [SerializeField]
        [HideInInspector]
        public GraphicFadeTransitionExecutor graphicFadeTransitionExecutor;
        [SerializeField]
        [HideInInspector]
        public TransformScaleTransitionExecutor transformScaleTransitionExecutor;
        [SerializeField]
        [HideInInspector]
        public TransformMoveTransitionExecutor transformMoveTransitionExecutor;
        [SerializeField]
        [HideInInspector]
        public AnchoredMoveTransitionExecutor anchoredMoveTransitionExecutor;
        [SerializeField]
        [HideInInspector]
        public ColorFadeTransitionExecutor colorFadeTransitionExecutor;
        [SerializeField]
        [HideInInspector]
        public TransformRotateTransitionExecutor transformRotateTransitionExecutor;
        [SerializeField]
        [HideInInspector]
        public SpriteColorTransitionExecutor spriteColorTransitionExecutor;

        /// <summary>
        /// Chosen in Awake. StartTransit calls Awake again if it is still null, which covers Show
        /// or Hide being called before Awake ran.
        /// </summary>
        private TransitionExecutor transitionExecutor;

        /// <summary>
        /// Seconds left in the current pass; it counts down from transitionDuration to zero or
        /// below.
        /// </summary>
        private float remainingTime;

        /// <summary>
        /// True drives toward progress 1 (show), false toward 0 (hide). Toggle reads it, so it
        /// reflects the last requested direction rather than the current visual state.
        /// </summary>
        private bool foward;
        private bool transiting;
        private Action completedCallBack;

        public TransitionType CurrentTransitionType
        {
            get
            {
                return transitionType;
            }
        }

        public bool Transiting
        {
            get
            {
                return transiting;
            }
        }

        public void Awake()
        {
            switch (transitionType)
            {
                case TransitionType.CanvasFade:
                    transitionExecutor = canvasFadeTransitionExecutor;
                    break;

                case TransitionType.GraphicFade:
                    transitionExecutor = graphicFadeTransitionExecutor;
                    break;

                case TransitionType.TransformScale:
                    transitionExecutor = transformScaleTransitionExecutor;
                    break;

                case TransitionType.TransformMove:
                    transitionExecutor = transformMoveTransitionExecutor;
                    break;

                case TransitionType.AnchoredMove:
                    transitionExecutor = anchoredMoveTransitionExecutor;
                    break;

                case TransitionType.ColorFade:
                    transitionExecutor = colorFadeTransitionExecutor;
                    break;

                case TransitionType.TransformRotate:
                    transitionExecutor = transformRotateTransitionExecutor;
                    break;

                case TransitionType.SpriteColorTransition:
                    transitionExecutor = spriteColorTransitionExecutor;
                    break;
            }

            // This only logs. Execution continues to Setup, which throws NullReferenceException
            // when the executor is null.
            if(transitionExecutor == null)
            {
                Debug.LogError("invalid setup!");
            }

            transitionExecutor.Setup(this);

            if(hideOnDefault)
            {
                // Snaps to curve(0) so the target starts in its hidden state before any
                // transition.
                transitionExecutor.ApplyProgress(curve.Evaluate(0));
            }

            if(playOnAwake)
            {
                Show();
            }
        }

        /// <summary>
        /// With both overloads present, a call with no arguments binds to this one, which forwards
        /// to the callback overload with null.
        /// </summary>
        public void Show()
        {
            Show(null);
        }

        public void Show(Action completedCallBack = null)
        {
            foward = true;
            StartTransit(true, completedCallBack);
        }


        public void Toggle()
        {
            if(foward)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        public void Hide()
        {
            Hide(null);
        }

        public void Hide(Action completedCallBack = null)
        {
            foward = false;
            StartTransit(false, completedCallBack);
        }

        /// <summary>
        /// The method group Hide binds to the parameterless overload, because only that one matches
        /// Action. The object therefore shows and, once shown, hides with no further callback.
        /// </summary>
        public void DoCircle()
        {
            Show(Hide);
        }

        /// <summary>
        /// Leaves the property at its current intermediate value. The stored callback is not
        /// invoked and remains until the next StartTransit replaces it.
        /// </summary>
        public void Stop()
        {
            transiting = false;
        }

        /// <summary>
        /// Jumps straight to the end value for the current direction without invoking the
        /// completion callback.
        /// </summary>
        public void Skip()
        {
            transiting = false;
            int fowardValue = foward ? 1 : 0;
            transitionExecutor.ApplyProgress(curve.Evaluate(fowardValue));
        }

        /// <summary>
        /// Unlike Skip, Reset and ResetToShow tolerate a null executor and then only clear the
        /// transiting flag.
        /// </summary>
        public void Reset()
        {
            transiting = false;
            if (transitionExecutor != null)
            {
                transitionExecutor.ApplyProgress(curve.Evaluate(0));
            }
        }

        public void ResetToShow()
        {
            transiting = false;
            if (transitionExecutor != null)
            {
                transitionExecutor.ApplyProgress(curve.Evaluate(1));
            }
        }

        public bool IsInTransiting()
        {
            return transiting;
        }

        public void SetDuration(float value)
        {
            transitionDuration = value;
        }

        /// <summary>
        /// These values matter only when transitionType is TransformMove, since only then is this
        /// executor driven.
        /// </summary>
        public void ModifyTransformMove(Vector3 startPos, Vector3 endPos)
        {
            if(transformMoveTransitionExecutor != null)
            {
                transformMoveTransitionExecutor.startPos = startPos;
                transformMoveTransitionExecutor.endPos = endPos;
            }
        }

        /// <summary>
        /// Copies the type, the curve, the duration and the source's executor fields for its own
        /// type. transitionExecutor is picked only in Awake (or lazily in StartTransit), so a
        /// changed transitionType takes effect only if no executor has been chosen yet.
        /// </summary>
        public void ApplyProperties(UITransitionHandler source)
        {
            transitionType = source.transitionType;

            switch(source.CurrentTransitionType)
            {
                case TransitionType.AnchoredMove:
                    anchoredMoveTransitionExecutor.startPos = source.anchoredMoveTransitionExecutor.startPos;
                    anchoredMoveTransitionExecutor.endPos = source.anchoredMoveTransitionExecutor.endPos;
                    anchoredMoveTransitionExecutor.rectTransform = source.anchoredMoveTransitionExecutor.rectTransform;
                    break;

                case TransitionType.CanvasFade:
                    canvasFadeTransitionExecutor.canvasGroup = source.canvasFadeTransitionExecutor.canvasGroup;
                    canvasFadeTransitionExecutor.startAlpha = source.canvasFadeTransitionExecutor.startAlpha;
                    canvasFadeTransitionExecutor.endAlpha = source.canvasFadeTransitionExecutor.endAlpha;
                    break;

                case TransitionType.ColorFade:
                    colorFadeTransitionExecutor.graphic = source.colorFadeTransitionExecutor.graphic;
                    colorFadeTransitionExecutor.startColor = source.colorFadeTransitionExecutor.startColor;
                    colorFadeTransitionExecutor.endColor = source.colorFadeTransitionExecutor.endColor;
                    break;

                case TransitionType.GraphicFade:
                    graphicFadeTransitionExecutor.graphic = source.graphicFadeTransitionExecutor.graphic;
                    graphicFadeTransitionExecutor.startAlpha = source.graphicFadeTransitionExecutor.startAlpha;
                    graphicFadeTransitionExecutor.endAlpha = source.graphicFadeTransitionExecutor.endAlpha;
                    break;

                case TransitionType.TransformMove:
                    transformMoveTransitionExecutor.transfom = source.transformMoveTransitionExecutor.transfom;
                    transformMoveTransitionExecutor.startPos = source.transformMoveTransitionExecutor.startPos;
                    transformMoveTransitionExecutor.endPos = source.transformMoveTransitionExecutor.endPos;
                    transformMoveTransitionExecutor.affectAxis = source.transformMoveTransitionExecutor.affectAxis;
                    break;

                case TransitionType.TransformRotate:
                    transformRotateTransitionExecutor.transform = source.transformRotateTransitionExecutor.transform;
                    transformRotateTransitionExecutor.startEuler = source.transformRotateTransitionExecutor.startEuler;
                    transformRotateTransitionExecutor.endEuler = source.transformRotateTransitionExecutor.endEuler;
                    break;

                case TransitionType.TransformScale:
                    transformScaleTransitionExecutor.transfom = source.transformScaleTransitionExecutor.transfom;
                    transformScaleTransitionExecutor.startSize = source.transformScaleTransitionExecutor.startSize;
                    transformScaleTransitionExecutor.endSize = source.transformScaleTransitionExecutor.endSize;
                    break;
                case TransitionType.SpriteColorTransition:
                    spriteColorTransitionExecutor.spriteRenderer = source.spriteColorTransitionExecutor.spriteRenderer;
                    spriteColorTransitionExecutor.startColor = source.spriteColorTransitionExecutor.startColor;
                    spriteColorTransitionExecutor.endColor = source.spriteColorTransitionExecutor.endColor;
                    break;
            }

            curve = source.curve;
            transitionDuration = source.transitionDuration;
        }

        /// <summary>
        /// The foward parameter shadows the field of the same name; the field is written explicitly
        /// below.
        /// </summary>
        private void StartTransit(bool foward, Action completedCallBack = null)
        {
            if(transitionExecutor == null)
            {
                Awake();
            }

            this.completedCallBack = completedCallBack;

            remainingTime = transitionDuration;

            transiting = true;

            this.foward = foward;

            // Calling FixedUpdate directly applies the starting value immediately instead of
            // waiting for the next physics step. With a duration of 0, the transition completes
            // and the callback runs before Show or Hide returns.
            FixedUpdate();
        }

        private void FixedUpdate()
        {
            if (transiting)
            {
                // Applies the exact end value before completing so that the final state lands on 0
                // or 1.
                if (remainingTime <= 0)
                {
                    remainingTime = 0;
                    // With no time remaining, progress is 1 when moving forward and 0 when
                    // moving back.
                    transitionExecutor.ApplyProgress(curve.Evaluate(foward ? 1 : 0));

                    if(loop)
                    {
                        // In loop mode the completion callback is discarded at the first end and
                        // never invoked.
                        completedCallBack = null;
                        foward = !foward;
                        // One step is subtracted because the end value was just applied on this
                        // step. With duration 1 and a step of 0.02, the reversed pass starts at
                        // 0.98 remaining, so the end value is not repeated.
                        remainingTime = transitionDuration - Time.fixedDeltaTime;
                    }
                    else
                    {
                        transiting = false;
                        if (completedCallBack != null)
                        {
                            completedCallBack();
                        }
                        completedCallBack = null;
                    }
                }
                else
                {
                    // The fraction is elapsed/duration going forward and remaining/duration going
                    // back. With duration 0.5 and 0.4 remaining, forward gives curve(0.2) and
                    // backward gives curve(0.8). The value is applied before the decrement, so the
                    // first call applies curve(0) forward or curve(1) backward.
                    transitionExecutor.ApplyProgress(curve.Evaluate((foward ? transitionDuration - remainingTime : remainingTime) / transitionDuration));
                    remainingTime -= Time.fixedDeltaTime;
                }
            }
        }

        /// <summary>
        /// Base for the per-property executors. Setup stores the owning component and then runs the
        /// subclass setup. ApplyProgress receives the curve output, which may lie outside 0..1.
        /// </summary>
        public abstract class TransitionExecutor
        {
            protected MonoBehaviour monoAuthority;

            public void Setup(MonoBehaviour monoAuthority)
            {
                this.monoAuthority = monoAuthority;
                ExecuteSetup();
            }

            protected abstract void ExecuteSetup();

            public abstract void ApplyProgress(float progress);
        }

        [Serializable]
        public class GraphicFadeTransitionExecutor : TransitionExecutor
        {
            [SerializeField]
            public float startAlpha;
            [SerializeField]
            public float  endAlpha;
            [SerializeField]
            public Graphic graphic;

            private CanvasRenderer canvasRenderer;

            protected override void ExecuteSetup()
            {
                canvasRenderer = graphic.GetComponent<CanvasRenderer>();
            }

            public override void ApplyProgress(float progress)
            {
                // Mathf.Lerp clamps progress to 0..1, so curve overshoot has no effect on alpha,
                // unlike the LerpUnclamped executors.
                canvasRenderer.SetAlpha(Mathf.Lerp(startAlpha, endAlpha, progress));
            }
        }

        [Serializable]
        public class CanvasFadeTransitionExecutor : TransitionExecutor
        {
            [SerializeField]
            public float startAlpha;
            [SerializeField]
            public float endAlpha;
            [SerializeField]
            public CanvasGroup canvasGroup;

            private CanvasRenderer canvasRenderer;

            protected override void ExecuteSetup()
            {
                if (canvasGroup == null)
                {
                    Debug.LogError(string.Format("on {0} -> UITransitionHandler, canvasGroup is missing!", monoAuthority.gameObject.name));
                }
            }

            public override void ApplyProgress(float progress)
            {
                // Clamped like the graphic fade: progress 1.3 yields endAlpha.
                canvasGroup.alpha = Mathf.Lerp(startAlpha, endAlpha, progress);
            }
        }

        [Serializable]
        public class TransformScaleTransitionExecutor : TransitionExecutor
        {
            [SerializeField]
            public Vector3 startSize;
            [SerializeField]
            public Vector3 endSize;
            [SerializeField]
            public Transform transfom;

            protected override void ExecuteSetup()
            {

            }

            public override void ApplyProgress(float progress)
            {
                // LerpUnclamped lets curve values beyond 0..1 overshoot. With sizes 0 to 1, a
                // progress of 1.2 gives a scale of 1.2.
                transfom.localScale = Vector3.LerpUnclamped(startSize, endSize, progress);
            }
        }

        [Serializable]
        public class TransformMoveTransitionExecutor : TransitionExecutor
        {
            [SerializeField]
            public Vector3 startPos;
            [SerializeField]
            public Vector3 endPos;
            [SerializeField]
            public Transform transfom;
            [SerializeField]
            public Vector3 affectAxis = Vector3.one;

            protected override void ExecuteSetup()
            {

            }

            public override void ApplyProgress(float progress)
            {
                Vector3 targetPosition = Vector3.LerpUnclamped(startPos, endPos, progress);
                // An axis whose affectAxis component is 0 keeps its current local coordinate, and
                // any nonzero component takes the tweened one; affectAxis (1,0,1) moves only x and
                // z.
                transfom.localPosition = new Vector3(affectAxis.x == 0 ? transfom.localPosition.x : targetPosition.x, affectAxis.y == 0 ? transfom.localPosition.y : targetPosition.y, affectAxis.z == 0 ? transfom.localPosition.z : targetPosition.z);
            }
        }

        [Serializable]
        public class AnchoredMoveTransitionExecutor : TransitionExecutor
        {
            [SerializeField]
            public Vector3 startPos;
            [SerializeField]
            public Vector3 endPos;
            [SerializeField]
            public RectTransform rectTransform;

            protected override void ExecuteSetup()
            {

            }

            public override void ApplyProgress(float progress)
            {
                // Assigning to the Vector2 anchoredPosition drops the interpolated z component.
                rectTransform.anchoredPosition = Vector3.LerpUnclamped(startPos, endPos, progress);
            }
        }

        [Serializable]
        public class ColorFadeTransitionExecutor : TransitionExecutor
        {
            [SerializeField]
            public Color startColor;
            [SerializeField]
            public Color endColor;
            [SerializeField]
            public Graphic graphic;

            protected override void ExecuteSetup()
            {
               
            }

            public override void ApplyProgress(float progress)
            {
                graphic.color = Color.LerpUnclamped(startColor, endColor, progress);
            }
        }

        [Serializable]
        public class TransformRotateTransitionExecutor : TransitionExecutor
        {
            [SerializeField]
            public Vector3 startEuler;
            [SerializeField]
            public Vector3 endEuler;
            [SerializeField]
            public Transform transform;

            protected override void ExecuteSetup()
            {
               
            }

            public override void ApplyProgress(float progress)
            {
                transform.localEulerAngles = Vector3.LerpUnclamped(startEuler, endEuler, progress);
            }
        }

        [Serializable]
        public class SpriteColorTransitionExecutor : TransitionExecutor
        {
            [SerializeField]
            public Color startColor;
            [SerializeField]
            public Color endColor;
            [SerializeField]
            public SpriteRenderer spriteRenderer;

            protected override void ExecuteSetup()
            {

            }

            public override void ApplyProgress(float progress)
            {
                spriteRenderer.color = Color.LerpUnclamped(startColor, endColor, progress);
            }
        }

        /// <summary>
        /// Unity serializes enum fields as their integer values, so reordering these members
        /// changes what existing serialized components select.
        /// </summary>
        public enum TransitionType
        {
            GraphicFade,
            CanvasFade,
            TransformScale,
            TransformMove,
            AnchoredMove,
            ColorFade,
            TransformRotate,
            SpriteColorTransition
        }
    }
}
