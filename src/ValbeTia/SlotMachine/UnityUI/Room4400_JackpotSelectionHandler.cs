/*
 * Makes one enemy clickable in the jackpot selection. On each click the button forwards this
 * object and its enemy index to the selection manager's callback.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI
{
    public class Room4400_JackpotSelectionHandler : MonoBehaviour
    {
        private static int s_Index = -1;
        public GameObject Clickable;
        public Room4400_JackpotSelectionManager MyManager;

        private System.Action<GameObject, int> m_ManagerCallback;

        [VisibleOnly]
        [SerializeField]
        private int m_EnemyIndex = -1;

        [HideInInspector]
        public bool bInteactable = false;
        private void Awake()
        {
            // Indices follow Awake order and must match this handler's slot in AllSelectionHandler
            // and EntryBadPeople. The result manager also reads them as 0 = Woman and 1 = Man.
            m_EnemyIndex = s_Index = ++s_Index;

            if (Clickable == null)
            {
                // Without an assigned Clickable, the first child is used, and it must carry a
                // Button.
                Clickable = transform.GetChild(0).gameObject;
            }
            Clickable.GetComponent<Button>().onClick.AddListener(OnClickedOnEnemy);

            if (MyManager == null)
            {
                MyManager = FindObjectOfType<Room4400_JackpotSelectionManager>();
            }
            // The manager adds its handler to this field through ref; clicks made before that do
            // nothing.
            MyManager.RegisterOnClickedForEnemy(ref m_ManagerCallback);
        }

        private void OnDestroy()
        {
            s_Index = -1;
        }

        private void OnClickedOnEnemy()
        {
            if (m_ManagerCallback != null)
            {
                m_ManagerCallback(Clickable, m_EnemyIndex);
            }
        }

        public void EnableClickable(bool bShouldEnable)
        {
            Clickable.SetActive(bShouldEnable);
        }
    }
}
