/*
 * Moves targetGO three units right over one second on each button release, starting from wherever
 * it currently is.
 */
using ValbeTia.SlotMachine.Game;
using ValbeTia.Utils;
using UnityEngine;

public class Evlevio_Controller_T1 : MonoBehaviour
{
    public GameObject targetGO;
    public tk2dUIItem button;

    void Start()
    {
        button.OnUp += () => { MoveOnClick(); };
    }

    private void MoveOnClick()
    {
        LeanTween.move(targetGO, targetGO.transform.position + new Vector3(3, 0, 0), 1);
    }
}
