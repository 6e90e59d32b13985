/*
 * Shows the collected markers for one tier on the result board. Each time the cell manager reveals
 * a value equal to m_Type, the next result object is switched on with its glow sprite; a manager
 * reset hides them all again. Start expects the manager instance to exist already.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.HoneyGold
{
    public class HoneyGoldJackpotResult : MonoBehaviour
    {
        [SerializeField]
        private int m_Type;
        [VisibleOnly, SerializeField]
        private int m_CurrentIndex = 0;

        public GameObject[] ResultObjects;
        [VisibleOnly, SerializeField]
        private Sprite m_ResultCombSprite;
        public Sprite ResultCompGlowSprite;

        void Awake()
        {
            Sprite temp = ResultObjects[0].GetComponent<UnityEngine.UI.Image>().sprite;
            // Made from the first object's starting sprite; ChangeResultSprite compares textures
            // against it to tell the base state from the glow.
            m_ResultCombSprite = Sprite.Create(temp.texture, temp.rect, temp.pivot);
        }
    
        // Start is called before the first frame update
        void Start()
        {
            HoneyGoldJackpotCellManager.Instance.Events.OnPresenting.AddListener(Present);
            HoneyGoldJackpotCellManager.Instance.Events.OnResetManager.AddListener(ResetResult);
        }

        public void Present(int WinningType)
        {
            if(WinningType != m_Type)
            {
                return;
            }

            ChangeResultSprite(ResultObjects[m_CurrentIndex]);
            ResultObjects[m_CurrentIndex].SetActive(true);
            m_CurrentIndex++;
        }

        public void ResetResult()
        {
            foreach(var obj in ResultObjects)
            {
                obj.SetActive(false);
                obj.GetComponent<UnityEngine.UI.Image>().sprite = m_ResultCombSprite;
            }

            m_CurrentIndex = 0;
        }

        public void ChangeResultSprite(GameObject Obj)
        {
            Sprite temp = Obj.GetComponent<UnityEngine.UI.Image>().sprite;
            // After ResetResult every object holds the base sprite, so a reveal switches it to the
            // glow sprite; an object already using a different texture goes back to the base
            // sprite.
            Obj.GetComponent<UnityEngine.UI.Image>().sprite = (m_ResultCombSprite.texture == temp.texture) ? ResultCompGlowSprite : m_ResultCombSprite ;
        }
    }
}
