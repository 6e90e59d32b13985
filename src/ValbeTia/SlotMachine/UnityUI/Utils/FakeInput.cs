/*
 * Fakes repeated touches by driving a TouchInputCaster on a fixed interval, and can pick which
 * bound point to use at random with weighted odds. Init gives the caster the transforms of the
 * configured points and builds a cumulative probability table. After initDelay seconds,
 * StartPreCast calls the caster's Setup once, and only then does Update start counting time and
 * calling Execute. The random table holds one slot fewer than there are points, and point 0 takes
 * whatever probability is left over.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class FakeInput : MonoBehaviour
    {
        [SerializeField] private TouchInputCaster touchInputCaster;
        [SerializeField] private float initDelay = 2f;
        [SerializeField] private float castInterval;
        [SerializeField] private bool randomize;
        [SerializeField] private CastPointProperties[] castPointReferences;


        [System.Serializable]
        public class CastPointProperties
        {
            public GameObject castPointReference;
            public float probabilityStrength = 1f;
        }

        private float[] randomCasterStrengthList;
        private float intervalCounter;
        private bool inited;

        /// <summary>
        /// Init runs at once, but the caster's Setup waits initDelay seconds through Invoke;
        /// cancelling first removes any call already pending, so two are never queued.
        /// </summary>
        private void Awake()
        {
            Init();
            CancelInvoke("StartPreCast");
            Invoke("StartPreCast", initDelay);
        }

        private void Init()
        {
            Transform[] temTransformArray = new Transform[castPointReferences.Length];
            for (int i = 0; i < temTransformArray.Length; i++)
            {
                temTransformArray[i] = castPointReferences[i].castPointReference.transform;
            }
            touchInputCaster.bindedTransforms = temTransformArray;


            //setup random
            float[] temProbabilityStrengthArray = new float[castPointReferences.Length];
            float temProbabilityCounter = 0f;
            for (int i = 0; i < castPointReferences.Length; i++)
            {
                temProbabilityStrengthArray[i] =  castPointReferences[i].probabilityStrength;
                temProbabilityCounter += temProbabilityStrengthArray[i];
            }

            //n-1 because the 0th cast slot would be a leftover of the 1th slot
            randomCasterStrengthList = new float[castPointReferences.Length - 1];
            for (int i = 1; i < castPointReferences.Length; i++)
            {
                int temTargetIndex = randomCasterStrengthList.Length - i;                
                float temPreviousValue = i == 1 ? 0 : randomCasterStrengthList[temTargetIndex + 1];

                randomCasterStrengthList[temTargetIndex] = temPreviousValue + temProbabilityStrengthArray[temTargetIndex + 1] / temProbabilityCounter;                

            }
        }

        /// <summary>
        /// The inited flag limits Setup to one call and also gates Update, so nothing is cast
        /// before this runs.
        /// </summary>
        private void StartPreCast()
        {
            if (inited == true) return;

            touchInputCaster.Setup();

            intervalCounter = 0f;
            inited = true;
        }

        private void Update()
        {
            if (!inited) return;

            intervalCounter += Time.deltaTime;

            // The counter resets to zero instead of subtracting the interval, so time left over
            // from a frame that overshoots is dropped.
            if(intervalCounter >= castInterval)
            {
                intervalCounter = 0;


                if (randomize)
                {
                    touchInputCaster.Execute(GetRandomedIndex());
                } else
                {
                    touchInputCaster.Execute();
                }

            }
        }

        /// <summary>
        /// Scans the table from the last slot down and takes the first slot whose value the roll
        /// doesn't exceed. With the table [0.75, 0.5], a roll of 0.4 gives index 2, 0.6 gives index
        /// 1, and 0.9 passes every slot and falls back to index 0, the leftover share of 0.25.
        /// </summary>
        private int GetRandomedIndex()
        {
            float random = Random.Range(0f, 1f);
            int temIndex = 0;

            for (int i = randomCasterStrengthList.Length - 1; i >= 0; i--)
            {
                if (random <= randomCasterStrengthList[i])
                {                    
                    //+1 because n-1
                    temIndex = i + 1;
                    break;
                }
            }
            
            return temIndex;
        }
    }

}
