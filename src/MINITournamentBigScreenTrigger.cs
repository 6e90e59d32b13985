using UnityEngine;
using BriveMex;

public class MINITournamentBigScreenTrigger : MonoBehaviour
{
    #region Assignments
    #endregion Assignments

    #region Private variables
    #endregion Private variables

    #region Inherited Methods

    private void Start()
    {
#if UNITY_EDITOR && DEVELOPMENT
        // Set trigger active object only in E2E build
        gameObject.SetActive(false);
#endif

    }

    private void Update()
    {

    }

    #endregion Inherited Methods
}
