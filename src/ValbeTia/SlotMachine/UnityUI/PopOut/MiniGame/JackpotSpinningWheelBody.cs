/*
 * Spinning wheel that lays out blades for jackpot types and spins until a requested type reaches
 * the stopping point. Awake builds a map from type to blades, using either the existing child
 * blades or one spawned blade per segment that follows JackpotTypeSequence. BeginSpin stores the
 * winning type and moves the state from Idle to Spinning, which starts OnSpin. OnSpin turns whole
 * rounds plus the offset from GetAngleOffset, with speed shaped by m_SpinningCurve on each fixed
 * step, then sets FinishSpinning, which returns the state to Idle. m_SelectedTypeIndex carries the
 * sequence index at the stopping point from one spin to the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame
{
    public class JackpotSpinningWheelBody : MonoBehaviour
    {
        [Serializable]
        public class EventHolderClass
        {
            public UnityEvent OnBeginSpinEvent;
            public UnityEvent OnFinishSpinningEvent;
        }

        [Header("Spin Wheel Properties")]
        [BitMask]
        [SerializeField] private ESpinningWheelFlags m_SpinningWheelBitMask;
        #region BitMask
        /*
         * MainTopBit: Direction of Wheel To Move
         * 1: Clock Wise
         * 0: Counter Clock Wise
         * 
         * MainTopBit-1: Clue of Whether Preload Blade is Necessary
         * 1: Preload Blades
         * 0: Do Not Preload Blade
         * 
         * MainTopBit-2: Clue of Whether Spawned Prefab Blade is Needed
         * 1: Dont Allow Default Blade, Require Blade to be attached
         * 0: Allow Default Blade, Generate Own Blade
         */
        #endregion
        [SerializeField]
        private GameObject m_BladePrefab;
        /// <summary>
        /// When blades are preloaded this becomes the child blade count; otherwise that many blades
        /// are spawned, each turned a further 360/m_Segments degrees, and JackpotTypeSequence needs
        /// at least m_Segments entries.
        /// </summary>
        [SerializeField]
        private int m_Segments = 8;
        /// <summary>
        /// Sampled at progress 0..1 to scale the turn per step; a sampled value of zero turns
        /// nothing that step, so the curve must stay positive for the spin to end.
        /// </summary>
        public AnimationCurve m_SpinningCurve;
        private const float FullCircle = 360f;

        /// <summary>
        /// Entry i is the type of the blade on segment i; it is rebuilt from the children when
        /// blades are preloaded.
        /// </summary>
        [HideInInspector]
        public int[] JackpotTypeSequence;

        [Header("Debug Data")]
        [UnityEngine.UI.Extensions.VisibleOnly] [SerializeField] private ESpinningWheelState m_CurrentSpinningWheelState;
        [UnityEngine.UI.Extensions.VisibleOnly] [SerializeField] private int m_SelectedWinningType = -1; // Incoming Type, to Determine where the Wheel would End
        [UnityEngine.UI.Extensions.VisibleOnly] [SerializeField] private int m_SelectedTypeIndex; // Incoming Type, Calculated Index at the start
        [UnityEngine.UI.Extensions.VisibleOnly] [SerializeField] private int m_DeltaBetweenSegments; // Current Offset between m_SelectedTypeIndex with nearestTypeSegment.

        /// <summary>
        /// Keyed by jackpot type with blades in registration order, since several segments may
        /// share one type.
        /// </summary>
        private Dictionary<int, LinkedList<JackpotSpinningWheelBlade>> m_Blades;

        [Header("Spinning Wheel Events")]
        public EventHolderClass EventHolder;

        [Header("Spinning Properties")]
        public int AmountOfSpinRounds = 3;
        public float SpinningSpeed = 300.0f;
        public float DurationInSec = 10.0f;
        private float m_LastEvaluatedVal;

        private void Awake()
        {
            if(m_Blades == null)
            {
                m_Blades = new Dictionary<int, LinkedList<JackpotSpinningWheelBlade>>();
            }

            // Only logs; setup continues, and a spawn without a prefab would then fail.
            if(m_BladePrefab == null && (m_SpinningWheelBitMask & ESpinningWheelFlags.SWF_DontAllowDefaultBlade) != 0)
            {
                Debug.LogError("Please make sure Prefab is there with SWF_DontAllowDefaultBlade");
            }

            // Without a sequence, unless blades are preloaded, no blades are set up and the wheel cannot spin to a type.
            if((m_SpinningWheelBitMask & ESpinningWheelFlags.SWF_PreloadBlades) == 0 && (JackpotTypeSequence == null || JackpotTypeSequence.Length <= 0))
            {
                Debug.LogError("Please Insert some Jackpot Type Sequence");
                return;
            }

            // Index 0 is the blade with no extra rotation, taken as the starting stop position.
            m_SelectedTypeIndex = 0;
            SetupBlades();
        }

        private void ProcessPreLoadedBlades()
        {
            // Finds this object and its active children by default, in hierarchy order, and that
            // order becomes the sequence.
            JackpotSpinningWheelBlade[] PreLoadedBlades = GetComponentsInChildren<JackpotSpinningWheelBlade>();
            m_Segments = PreLoadedBlades.Length;
            JackpotTypeSequence = new int[m_Segments];

            int SpawnIndex = -1;
            foreach (JackpotSpinningWheelBlade Blade in PreLoadedBlades)
            {
                SpawnIndex++;

                // The first blade of a type creates its list; AddFirst on an empty list places it
                // just as AddLast would.
                if (m_Blades.ContainsKey(Blade.JackpotType))
                {
                    m_Blades[Blade.JackpotType].AddLast(Blade);
                }
                else
                {
                    m_Blades.Add(Blade.JackpotType, new LinkedList<JackpotSpinningWheelBlade>());
                    m_Blades[Blade.JackpotType].AddFirst(Blade);
                }

                Blade.SpinWheelBodyParent = this;
                Blade.PostInit();
                JackpotTypeSequence[SpawnIndex] = Blade.JackpotType;
            }
        }

        private GameObject SpawnBlade(int Index, bool bDefaultSpawn = false)
        {
            bool IsClockWise = (m_SpinningWheelBitMask & ESpinningWheelFlags.SWF_ClockWise) != 0;

            // For example, 8 segments give 45 degrees per segment.
            float SpawnRotateAmount = (FullCircle / m_Segments);

            // A default spawn adds a blade component to a new empty object; otherwise the prefab
            // must already carry a JackpotSpinningWheelBlade.
            GameObject BladeObj = bDefaultSpawn?new GameObject():Instantiate(m_BladePrefab);
            JackpotSpinningWheelBlade Blade = bDefaultSpawn? (JackpotSpinningWheelBlade)BladeObj.AddComponent(typeof(JackpotSpinningWheelBlade)): BladeObj.GetComponent<JackpotSpinningWheelBlade>();
            Blade.JackpotType = JackpotTypeSequence[Index];

            // Blade i sits i segments away in the spin direction; for example, with 8 segments,
            // index 3 clockwise is turned -135 degrees.
            float RotateAmount = (SpawnRotateAmount * Index) * (IsClockWise ? -1 : 1);
            BladeObj.transform.SetParent(transform);
            BladeObj.transform.localPosition = new Vector3(0, 0, 0);
            BladeObj.transform.localScale = Vector3.one;
            BladeObj.transform.Rotate(new Vector3(0, 0, RotateAmount));

            if (m_Blades.ContainsKey(Blade.JackpotType))
            {
                m_Blades[Blade.JackpotType].AddLast(Blade);
            }
            else
            {
                m_Blades.Add(Blade.JackpotType, new LinkedList<JackpotSpinningWheelBlade>());
                m_Blades[Blade.JackpotType].AddFirst(Blade);
            }

            Blade.SpinWheelBodyParent = this;
            Blade.PostInit();

            return BladeObj;
        }

        protected virtual IEnumerator OnSpin()
        {
            // Total turn is whole rounds plus the offset; for example, 3 rounds with a 90 degree
            // offset give 1170 degrees.
            float CurrentAmountOfRotation = FullCircle * AmountOfSpinRounds + GetAngleOffset();
            float AmountOfRotationToConsume = CurrentAmountOfRotation;
            float Alpha = 0f;
            float EvaluatedVal = 0f;
            bool bRotateClockWise = (m_SpinningWheelBitMask & ESpinningWheelFlags.SWF_ClockWise) != 0;

            while (CurrentAmountOfRotation > 0)
            {
                // Progress runs from 0 at the start to 1 as the remaining turn falls to zero.
                Alpha = Mathf.Clamp(1 - (CurrentAmountOfRotation / AmountOfRotationToConsume),0,1);
                EvaluatedVal = m_SpinningCurve.Evaluate(Alpha);

                // For example, a curve value of 1, speed 300 and fixedDeltaTime 0.02 turn 6
                // degrees this step, negated for clockwise.
                float ConsumeAmount = EvaluatedVal * SpinningSpeed * Time.fixedDeltaTime * (bRotateClockWise? -1:1);
                transform.Rotate(new Vector3(0, 0, ConsumeAmount));
                CurrentAmountOfRotation -= Mathf.Abs(ConsumeAmount);

                // Waiting for the fixed update keeps each step in line with the fixedDeltaTime
                // used above.
                yield return new WaitForFixedUpdate();
            }

            // The remaining amount is zero or negative here, so this turns back by the overshoot;
            // for example, -2 undoes 2 degrees and the wheel stops exactly on the total.
            transform.Rotate(new Vector3(0, 0, (CurrentAmountOfRotation) * (bRotateClockWise ? -1 : 1)));
            SetSpinningState(ESpinningWheelState.SWS_FinishSpinning);
        }

        protected virtual float GetAngleOffset()
        {
            int NewSelectedTypeIndex = m_SelectedTypeIndex;

            bool IsClockWise = (m_SpinningWheelBitMask & ESpinningWheelFlags.SWF_ClockWise) != 0;

            // Walks from the current index, one step per segment, against the layout direction
            // until the winning type is found; for example, with 8 segments clockwise, from 0 to a
            // match at 6 it goes 0, 7, 6, so the delta is 2 and the offset 90 degrees.
            for(int i = 0, Len = JackpotTypeSequence.Length; i < Len; ++i)
            {
                m_DeltaBetweenSegments = i;

                if (JackpotTypeSequence[NewSelectedTypeIndex] == m_SelectedWinningType)
                {
                    break;
                }

                int Index = (NewSelectedTypeIndex + (IsClockWise? -1: 1)) % JackpotTypeSequence.Length;
                // C# remainder keeps the sign of the dividend, so -1 % 8 is -1, which maps to 7.
                Index = Index < 0 ? JackpotTypeSequence.Length + Index : Index;
                NewSelectedTypeIndex = Index;
            }

            m_SelectedTypeIndex = NewSelectedTypeIndex;

            return (FullCircle / m_Segments) * m_DeltaBetweenSegments;
        }

        protected virtual void SetupBlades()
        {
            if ((m_SpinningWheelBitMask & ESpinningWheelFlags.SWF_PreloadBlades) != 0)
            {
                ProcessPreLoadedBlades();
            }
            else
            {
                if ((m_SpinningWheelBitMask & ESpinningWheelFlags.SWF_DontAllowDefaultBlade) != 0)
                {
                    for (int i = 0; i < m_Segments; ++i)
                    {
                        SpawnBlade(i, false);
                    }
                }
                else
                {
                    for (int i = 0; i < m_Segments; ++i)
                    {
                        SpawnBlade(i, true);
                    }
                }
            }
        }

        /// <summary>
        /// Empty hook left for subclasses to override.
        /// </summary>
        protected virtual void ChoosenNearestBlade()
        {
            
        }

        /// <summary>
        /// Called on the way to FinishSpinning, so the state is already Idle again when
        /// OnFinishSpinningEvent fires, and a listener can call BeginSpin at once.
        /// </summary>
        protected virtual void OnFinishSpinning()
        {
            SetSpinningState(ESpinningWheelState.SWS_Idle);
        }
        #region PUBLIC_FUNCTIONS
        /// <summary>
        /// A spin starts only from Idle; while spinning, the Spinning request equals the current
        /// state and is ignored, though the winning type is still overwritten.
        /// </summary>
        public void BeginSpin(int WinningType)
        {
            m_DeltaBetweenSegments = 0;
            m_SelectedWinningType = WinningType;
            SetSpinningState(ESpinningWheelState.SWS_Spinning);
        }

        public virtual void SetSpinningState(ESpinningWheelState NewState)
        {
            // Repeating the current state does nothing, which stops a second OnSpin from starting.
            if(NewState == m_CurrentSpinningWheelState)
            {
                return;
            }

            ESpinningWheelState LastState = m_CurrentSpinningWheelState;
            m_CurrentSpinningWheelState = NewState;

            if (LastState == ESpinningWheelState.SWS_Idle && m_CurrentSpinningWheelState == ESpinningWheelState.SWS_Spinning)
            {
                // Started by method name, so the overridable OnSpin runs.
                StartCoroutine("OnSpin");
                if (EventHolder.OnBeginSpinEvent != null)
                {
                    EventHolder.OnBeginSpinEvent.Invoke();
                }
            }
            else if (LastState == ESpinningWheelState.SWS_Spinning && m_CurrentSpinningWheelState == ESpinningWheelState.SWS_FinishSpinning)
            {
                OnFinishSpinning();
                if (EventHolder.OnFinishSpinningEvent != null)
                {
                    EventHolder.OnFinishSpinningEvent.Invoke();
                }
            }
        }

        /// <summary>
        /// After preloading this is the child blade count, not the serialized value.
        /// </summary>
        public int GetSegments()
        {
            return m_Segments;
        }
        #endregion
    }
}
