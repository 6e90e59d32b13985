/*
 * Shows and hides the paytable panel by toggling its own GameObject, with the exit button wired in
 * Awake to hide it.
 */
using UnityEngine;
using UnityEngine.UI;
namespace MinoDex.Fish9
{
public class Fish_PaytableView : MonoBehaviour
{
    [SerializeField]
    private GameObject exitButton;

    private void Awake()
    {
        exitButton.GetComponent<Button>().onClick.AddListener(HidePaytable);
    }

    public void ShowPaytable()
    {
        gameObject.SetActive(true);
    }

    public void HidePaytable()
    {
        gameObject.SetActive(false);
    }
}
}
