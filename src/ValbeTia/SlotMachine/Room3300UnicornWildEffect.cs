/*
 * Finds gold and silver unicorn symbols in the queued spin result and plays an effect that flies
 * from one gold unicorn to each silver one in turn, converting each symbol as the effect lands.
 * Start caches the managers and one reel manager per reel, so it must run before
 * GetGoldAndExtraUnicorn or PlayWildEffect is used. The caller passes a gold symbol and the silver
 * list into PlayWildEffect, which runs a coroutine on this component and invokes the optional
 * callback after every silver symbol has been visited.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room3300UnicornWildEffect : MonoBehaviour
    {
        #region public variable
        [Space(15)] public GameObject particlePrefab;
        public Vector3 StartPosition;
        [Space(10)] public float travelSpeed = 2f;
        public float minTravelTime = 0.3f;
        public float bounceWaitTime = 0.5f;
        public float swingDistance = 0.5f;
        #endregion
        #region private variable
        AnimationCurve forwardCurve;
        AnimationCurve swingCurve;
        Room3300SpinManager spinManager;
        SlotMachineCore slotMachine;
        Room3300AudioManager audioManager;
        ReelManagerV3[] reelManager;
        #endregion

        #region class method
        void Start()
        {
            spinManager = FindObjectOfType<Room3300SpinManager>();
            slotMachine = FindObjectOfType<SlotMachineCore>();
            audioManager = FindObjectOfType<Room3300AudioManager>();

            reelManager = new ReelManagerV3[spinManager.slotReelsObject.Length];
            for (int r = 0; r < reelManager.Length; r++)
            {
                reelManager[r] = spinManager.slotReelsObject[r].GetComponent<ReelManagerV3>();
            }

            forwardCurve = CommonFunction.CreateAnimationCurve(0f, 0f);
            // The swing curve rises from 0 to 1 at half the trip and falls back to 0 at the end,
            // so the trail bows sideways midway and rejoins the straight path on arrival.
            swingCurve = new AnimationCurve();
            swingCurve.AddKey(new Keyframe(0f, 0f, 4f, 4f));
            swingCurve.AddKey(new Keyframe(0.5f, 1f, 0f, 0f));
            swingCurve.AddKey(new Keyframe(1f, 0f, -4f, 4f));
        }

        /// <summary>
        /// Check and get gold unicorn and silver unicorn from current result.
        /// </summary>
        public bool GetGoldAndExtraUnicorn(out List<SlotIconManager> goldUnicormList, out List<SlotIconManager> silverUnicornList)
        {
            var goldUnicorns = new List<SlotIconManager>();
            var silverUnicorns = new List<SlotIconManager>();
            bool containsGoldUnicorn = false;            

            // Every row of every reel is scanned, and row r is read from the bottom for both the
            // code and the symbol, so each list entry is the symbol at the matched cell; both
            // lists come back empty, not null, when nothing matches.
            foreach (var reel in reelManager)
            {
                for (int r = 0; r < slotMachine.Rows(); r++)
                {
                    int code = reel.GetQueuedIconResultFromBottom(r);
                    if (code == (int)Symbol.GoldUnicorn)
                    {
                        goldUnicorns.Add(reel.GetSymbol(r));
                        containsGoldUnicorn = true;
                    }
                    else if (code == (int)Symbol.SilverUnicorn)
                    {
                        silverUnicorns.Add(reel.GetSymbol(r));
                    }
                }
            }

            goldUnicormList = goldUnicorns;
            silverUnicornList = silverUnicorns;

            return containsGoldUnicorn;
        }

        public void PlayWildEffect(SlotIconManager goldSymbol, List<SlotIconManager> silverSymbol, System.Action onFinishAction = null)
        {
            StartCoroutine(PlayWildEffectEnumerator(goldSymbol, silverSymbol, onFinishAction));
        }

        System.Collections.IEnumerator PlayWildEffectEnumerator(SlotIconManager goldSymbol, List<SlotIconManager> silverSymbol, System.Action onFinishAction = null)
        {
            goldSymbol.AnimateIcon();
            CommonFunction.DelayCall(this, 2f, () => { goldSymbol.StopAnimateIcon(); });            
            audioManager.PlaySymbolSfx(5);

            yield return new WaitForSeconds(0.8f);

            //Spawn effect
            var effect = Instantiate(particlePrefab);
            var trailObject = effect.transform.GetChild(0).gameObject;
            var shineObject = trailObject.transform.GetChild(0).gameObject;
            // Parenting to the gold symbol without keeping world position makes StartPosition an
            // offset from that symbol; reparenting to this object while keeping world position
            // leaves the effect there but stops it following the symbol.
            effect.transform.SetParent(goldSymbol.transform, false);
            effect.transform.localScale = Vector3.one;
            effect.transform.localPosition = StartPosition;
            effect.transform.SetParent(gameObject.transform, true);
            effect.transform.localRotation = Quaternion.identity;
            var particle = effect.transform.GetComponentInChildren<ParticleSystem>();

            yield return new WaitForEndOfFrame();

            for (int i = 0; i < silverSymbol.Count; i++)
            {
                float timer = 0;
                Vector3 targetPosition = new Vector3(silverSymbol[i].transform.position.x, silverSymbol[i].transform.position.y, effect.transform.position.z);
                Vector3 startPosition = effect.transform.position;

                // Travel time is distance over travelSpeed with a floor of minTravelTime: with
                // travelSpeed 2, a 0.4 unit hop gives 0.2 s and is raised to 0.3 s, while a 2 unit
                // hop takes 1 s.
                float travelTime = (targetPosition - startPosition).magnitude / travelSpeed;
                // The int overload of Random.Range excludes the upper bound, so this picks 0 or 1
                // and the trail bows left or right at random.
                float swingDirection = Random.Range(0, 2) == 0 ? -1 : 1;

                if (travelTime < minTravelTime) travelTime = minTravelTime;

                particle.Play();
                // The shine is detached while the effect rotates and reattached afterwards,
                // keeping world transforms, so it does not turn with the trail.
                shineObject.transform.SetParent(gameObject.transform, true);

                //Calculate rotation
                Vector2 forwardVector = targetPosition - startPosition;
                // Vector2.Angle is unsigned, so the sign of y sets the direction: a target
                // straight below gives 90 degrees, which becomes -90.
                effect.transform.localRotation = Quaternion.Euler(0f, 0f, Vector2.Angle(Vector2.right, forwardVector) * (forwardVector.y > 0 ? 1f : -1f));

                shineObject.transform.SetParent(trailObject.transform, true);

                if (i != 0)
                {
                    audioManager.PlaySfx(audioManager.lightShotOutSfx, null);
                }                

                //Traveling until time is up
                while (timer < travelTime)
                {
                    //Add round time
                    timer += Time.deltaTime;

                    //Change position
                    effect.transform.position = startPosition + (targetPosition - startPosition) * forwardCurve.Evaluate(timer / travelTime);
                    // The trail is a child of the rotated effect, so its local y offset is
                    // sideways to the flight path.
                    trailObject.transform.localPosition = new Vector3(0, swingDirection * swingDistance * swingCurve.Evaluate(timer / travelTime), 0);

                    yield return new WaitForEndOfFrame();
                }

                // The last frame can stop short of the curve's end or pass it, so the effect is
                // snapped onto the target; the next trip then starts from here, which chains the
                // flight from one silver symbol to the next.
                effect.transform.position = targetPosition;
                trailObject.transform.localPosition = Vector3.zero;
                particle.Stop();

                //Enabled wild
                TransformWildSymbol(silverSymbol[i]);

                yield return new WaitForSeconds(bounceWaitTime);
            }

            // The fade is not awaited: the callback below runs at once and the object is destroyed
            // five seconds later. With an empty silver list the effect is still spawned, faded and
            // destroyed without moving.
            CommonFunction.TweenAlpha(this, effect.GetComponentInChildren<SpriteRenderer>(), 1, 0, bounceWaitTime);

            Destroy(effect, 5f);

            if (onFinishAction != null)
                onFinishAction();
        }

        void TransformWildSymbol(SlotIconManager symbolManager)
        {
            CommonFunction.TweenScale(symbolManager.GetSymbolObject(), Axis.XY, 0f, 1f, 0.5f, 1.5f);
            CommonFunction.TweenScale(symbolManager.GetSymbolObject(), Axis.XY, 1f, 0f, 0.5f, 1f);
            CommonFunction.DelayCall(symbolManager, 1.5f, () =>
            {
                symbolManager.Icon = (int)Symbol.SilverUnicorn;
            });

            // The symbol needs a direct child named WildEffect; switching it off and on restarts
            // it from the beginning, and it is hidden again after 2 s.
            var wildEffect = symbolManager.transform.Find("WildEffect").gameObject;
            wildEffect.SetActive(false);
            wildEffect.SetActive(true);
            CommonFunction.DelayCall(symbolManager, 2f, () =>
            {
                wildEffect.SetActive(false);
            });

            audioManager.PlaySfx(audioManager.transformWildSfx, null);
        }        
        #endregion
    }
}
