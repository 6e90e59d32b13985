/*
 * Confirm dialog for leaving the game: the confirm button runs ConfirmLeave, and cancel only hides
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;
namespace MinoDex.Fish9
{
public class Fish_LeaveView : MonoBehaviour
{
    [SerializeField]
    private GameObject confirmButton;
    [SerializeField]
    private GameObject cancelButton;


    private void Awake()
    {
        confirmButton.GetComponent<Button>().onClick.AddListener(ConfirmLeave);
        cancelButton.GetComponent<Button>().onClick.AddListener(Hide);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ConfirmLeave()
    {
        // FishDataManager.CleanUp runs before GameImpl.BackToOneS is called.
        FishDataManager fdm = FindObjectOfType<FishDataManager>();
        fdm.CleanUp();
        GameImpl gip = FindObjectOfType<GameImpl>();
        gip.BackToOneS();
    }

}
}
