/*
 * Plays a map-to-battle sequence built from nested LeanTween completion callbacks. Clicking one of
 * three buttons moves mascot1 to that button, then fades in the battle panel showing the matching
 * enemy sprite. Next it hides the button, moves mascot1 up to the enemy, spawns a bang effect and
 * wobbles the mascot. After 1.5 s it fades the panel out and destroys the effect. Each step only
 * starts from the completion of the one before it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Controller_EllaTia_T5 : MonoBehaviour
{

    public GameObject buttonPanel;
    public GameObject battlePanel;

    public GameObject[] buttonList;
    public Sprite[] enemyList;

    public GameObject mascot1;
    public GameObject mascot2;
    public GameObject bangEffect;

    // Use this for initialization
    void Start()
    {
        // buttonList and enemyList share the same index, so both need at least three entries.
        buttonList[0].GetComponent<Button>().onClick.AddListener(delegate
        {
            ButtonClick(0);
        });
        buttonList[1].GetComponent<Button>().onClick.AddListener(delegate
        {
            ButtonClick(1);
        });
        buttonList[2].GetComponent<Button>().onClick.AddListener(delegate
        {
            ButtonClick(2);
        });
    }

    void ButtonClick(int buttonNumber)
    {
        LeanTween.move(mascot1, buttonList[buttonNumber].GetComponent<RectTransform>().position, 1.0f).setOnComplete(() =>
        {
            battlePanel.SetActive(true);
            mascot2.GetComponent<Image>().sprite = enemyList[buttonNumber];
            // battlePanel needs a CanvasGroup; its alpha rises from 0 to 1 over one second.
            LeanTween.value(battlePanel, 0.0f, 1.0f, 1.0f).setOnUpdate(alphaValue =>
            {
                battlePanel.GetComponent<CanvasGroup>().alpha = alphaValue;
            }).setOnComplete(() =>
            {
                buttonList[buttonNumber].SetActive(false);
                Debug.Log(mascot2.GetComponent<RectTransform>().localPosition);
                // The mascot stops 100 units left of the enemy's local position rather than on top
                // of it.
                LeanTween.move(mascot1.GetComponent<RectTransform>(), mascot2.GetComponent<RectTransform>().localPosition - new Vector3(100.0f, 0f, 0f), 1.0f)
                .setOnComplete(() =>
                {
                    GameObject go = Instantiate(bangEffect, mascot1.transform.localPosition - new Vector3(50.0f, 0f, 0f), Quaternion.Euler(0f, 180f, 0f));
                    // After parenting, scale and local position are reset, so the effect ends up
                    // at local (50, 0, -30) on mascot1 regardless of where it was spawned.
                    go.transform.parent = mascot1.transform;
                    go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    go.transform.localPosition = new Vector3(50.0f, 0f, -30.0f);
                    
                    //another way of combine animation together.
                    LeanTween.rotateAroundLocal(mascot1, new Vector3(mascot1.transform.localRotation.x, mascot1.transform.localRotation.y, 10.0f), 30.0f, 0.1f).setLoopPingPong(1);

                    // The 1.5 s delay outlasts the 0.1 s wobble, so teardown starts after the
                    // mascot settles.
                    LeanTween.delayedCall(1.50f, () => {
                        EndBattle(go);
                    });
                    //this is a nested animation.
                });
            });


        });
    }

    void EndBattle(GameObject desParticle)
    {
        // The effect spawned in ButtonClick is destroyed first; then the panel fades from 1 to 0
        // and is deactivated.
        Destroy(desParticle);
        LeanTween.value(battlePanel, 1.0f, 0.0f, 1.0f).setOnUpdate(alphaValue =>
            {
                battlePanel.GetComponent<CanvasGroup>().alpha = alphaValue;
            }).setOnComplete(() =>
            {
                battlePanel.SetActive(false);
            });
    }
}
