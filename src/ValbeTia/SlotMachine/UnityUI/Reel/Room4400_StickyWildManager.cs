/*
 * Keeps the wild overlay objects for the reels, one per (reel, row) cell, as a scene-wide
 * singleton used by both Room4400 presenters. SpawnWildObject instantiates the prefab at a reel
 * cell's position unless that cell is taken, optionally with sound and an appear event.
 * DestroyAndRemoveAllObjects drops every entry. Symbols whose cell has an overlay can be
 * registered with CaptureSymbolListener, after which their state changes are forwarded as event
 * keys to that overlay until ClearSymbolListeners. Init must supply the reel objects before any
 * spawn.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Audio;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class Room4400_StickyWildManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy only while it still points at this instance.
        /// </summary>
        static Room4400_StickyWildManager s_Instace;
        public GameObject MainCanvas;
        public GameObject PrefabToSpawn;
        public SlotMachineAudioController AudioController;
        private Object m_Owner;
        private ReelObject[] m_ReelObjects;
        public ReelController reelController;
        /// <summary>
        /// Custom-format audio key played for every spawn that uses the appear animation.
        /// </summary>
        public string AudioKeyForWildAppear = "SymbolHit/WildAppear/OnlyOne:True";

        /// <summary>
        /// One overlay per cell, with x as reel index and y as row index. Spawning, listener
        /// capture and event forwarding all look up cells here.
        /// </summary>
        Dictionary<Vector2Int, GameObject> m_SpawnedObject = new Dictionary<Vector2Int, GameObject>();
        /// <summary>
        /// Symbols that got a callback, kept so ClearSymbolListeners can unregister each one.
        /// </summary>
        List<ReelObjectSymbol> m_listenedSymbolObject = new List<ReelObjectSymbol>();
        private void Awake()
        {
            InitSingleton();

            if (AudioController == null)
            {
                AudioController = FindObjectOfType<SlotMachineAudioController>();
            }
        }

        private void OnDestroy()
        {
            if (s_Instace == this)
            {
                s_Instace = null;
            }
        }

        public static Room4400_StickyWildManager Get()
        {
            return s_Instace;
        }

        public void Init(ReelObject[] ReelObjects)
        {
            m_ReelObjects = ReelObjects;
        }

        /// <summary>
        /// Returns without effect when the cell is taken or no prefab is set, so spawning (2,1)
        /// twice leaves one object.
        /// </summary>
        public void SpawnWildObject(int ReelIndex, int SymbolIndex, bool bWithAppearAnimation = true, string appearEventKey = "Appear")
        {
            Vector2Int SymbolPos = new Vector2Int(ReelIndex, SymbolIndex);
            if (!CanSpawnObject(ref SymbolPos))
            {
                return;
            }

            ReelObject pReelToSpawnOn = m_ReelObjects[ReelIndex];
            Vector3 SpawnLocation = pReelToSpawnOn.GetIndexGlobalPos(SymbolIndex);

            float SymbolHeight = pReelToSpawnOn.SymbolHeight;

            GameObject pExpandedWildObject = Instantiate(PrefabToSpawn);
            if (pExpandedWildObject)
            {
                // Parented under the canvas with its local transform kept, then moved to the
                // cell's world position and shifted 90 units toward negative z.
                pExpandedWildObject.transform.SetParent(MainCanvas.transform, worldPositionStays: false);
                pExpandedWildObject.transform.localScale = new Vector3(1, 1, 1);
                pExpandedWildObject.transform.position = SpawnLocation;
                pExpandedWildObject.transform.position -= new Vector3(0, 0, 90);

                // CanSpawnObject already ruled out an existing key, so Add cannot hit a duplicate.
                m_SpawnedObject.Add(SymbolPos, pExpandedWildObject);

                if (bWithAppearAnimation)
                {
                    AudioController.PlayAudioWithCustomFormat(AudioKeyForWildAppear);

                    ReelObjectSymbol pSymbolComponent = pExpandedWildObject.GetComponent<ReelObjectSymbol>();
                    pSymbolComponent.FireEvent(appearEventKey);
                }
            }
        }

        public void CaptureSymbolListener(ReelObjectSymbol targetSymbol)
        {
            // ResultIndex components are truncated to int to match the dictionary keys.
            Vector2Int SymbolPos = new Vector2Int((int)targetSymbol.ResultIndex.x, (int)targetSymbol.ResultIndex.y);

            if (m_SpawnedObject.ContainsKey(SymbolPos))
            {
                targetSymbol.RegisterCallback(HandleSymbolStateChange);
                m_listenedSymbolObject.Add(targetSymbol);
            }
        }

        public void ClearSymbolListeners()
        {
            for (int i = 0; i < m_listenedSymbolObject.Count; ++i)
            {
                m_listenedSymbolObject[i].UnRegisterCallback(HandleSymbolStateChange);
            }

            m_listenedSymbolObject.Clear();
        }


        /// <summary>
        /// Objects are destroyed after LifeSpan seconds, but the dictionary is cleared at once, so
        /// the same cells can take new overlays while old ones fade. Symbol listeners are not
        /// touched here.
        /// </summary>
        public void DestroyAndRemoveAllObjects(float LifeSpan = 0)
        {
            if (m_SpawnedObject == null || m_SpawnedObject.Count <= 0)
            {
                return;
            }

            foreach (KeyValuePair<Vector2Int, GameObject> kv in m_SpawnedObject)
            {
                Destroy(kv.Value, LifeSpan);
            }
            m_SpawnedObject.Clear();
        }

        public bool CanSpawnObject(ref Vector2Int SymbolPos)
        {
            bool bResult = true;
            bResult &= !(m_SpawnedObject.ContainsKey(SymbolPos));
            bResult &= PrefabToSpawn != null;
            return bResult;
        }

        #region Helper
        /// <summary>
        /// The newest instance wins: an earlier instance's whole GameObject is destroyed.
        /// </summary>
        void InitSingleton()
        {
            if (s_Instace != null)
            {
                Destroy(s_Instace.gameObject);
                s_Instace = null;
            }
            s_Instace = this;
        }

        /// <summary>
        /// The symbol state's name becomes the event key. A symbol whose overlay was removed after
        /// registration is ignored.
        /// </summary>
        void HandleSymbolStateChange(ReelObjectSymbol symbolObject, ReelSymbolState symbolState)
        {
            Vector2Int symbolPos = new Vector2Int((int)symbolObject.ResultIndex.x, (int)symbolObject.ResultIndex.y);
            if (!m_SpawnedObject.ContainsKey(symbolPos))
            {
                return;
            }

            var EventHandler = m_SpawnedObject[symbolPos].GetComponent<GenericUnityEventTriggerHandler>();
            EventHandler.TriggerEventWithKey(symbolState.ToString());
        }
        #endregion
    }
}
