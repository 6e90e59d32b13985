/*
 * Fades a UI canvas group out after a period with no button held and brings it back on the next
 * press. Shared PointerDown and PointerUp entries on every listed EventTrigger keep numButtonClick
 * as the number of presses in progress. Update runs the idle timer only while that count is zero.
 * topLayer is switched on once the UI has faded out and off when it is shown again.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoDex.Fish10
{
    public class HideUiController : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup uiGroup = null;

        [SerializeField]
        private EventTrigger[] button = null;

        [SerializeField]
        private GameObject topLayer = null;

        [SerializeField]
        private int numButtonClick;

        [SerializeField]
        private float hideTime = 5f;
        private float curTime = 0f;

        private void Start()
        {
            numButtonClick = 0;
            curTime = 0f;
            // 滑鼠按下後
            EventTrigger.Entry buttonDown = new EventTrigger.Entry();
            buttonDown.eventID = EventTriggerType.PointerDown;
            buttonDown.callback.AddListener((data) => { ButtonDown((PointerEventData)data); });
            // 滑鼠放開後
            EventTrigger.Entry buttonUp = new EventTrigger.Entry();
            buttonUp.eventID = EventTriggerType.PointerUp;
            buttonUp.callback.AddListener((data) => { ButtonUp((PointerEventData)data); });

            // The same two entries are added to each trigger, so any of the buttons counts toward
            // one shared press total.
            for (int i = 0; i < button.Length; i++)
            {
                button[i].triggers.Add(buttonDown);
                button[i].triggers.Add(buttonUp);
            }
        }

        private void Update()
        {
            if (numButtonClick <= 0)
            {
                curTime += Time.deltaTime;

                if (curTime >= hideTime)
                {
                    // The timer restarts whenever hideTime passes, even if no fade starts, so with
                    // hideTime 5 a group that is not near full opacity is checked again five
                    // seconds later rather than every frame.
                    curTime = 0f;
                    if (uiGroup.alpha >= 0.9f)
                    {
                        LeanTween.value(gameObject, 1f, 0f, 0.2f).setOnUpdate((float value) =>
                        {
                            uiGroup.alpha = value;
                        }).setOnComplete(() =>
                        {
                            topLayer.SetActive(true);
                        });
                    }
                }
            }
        }

        private void ButtonDown(PointerEventData data)
        {
            if (numButtonClick <= 0 && uiGroup.alpha <= 0f) 
            {
                LeanTween.value(gameObject, 0f, 1f, 0.2f).setOnUpdate((float value) =>
                {
                    uiGroup.alpha = value;
                }).setOnComplete(() =>
                {
                    topLayer.SetActive(false);
                });
            }
            else if (numButtonClick <= 0 && uiGroup.alpha < 1f)
            {
                // A partly faded group is snapped straight back to full opacity instead of being
                // tweened.
                uiGroup.alpha = 1f;
                topLayer.SetActive(false);
            }
            curTime = 0f;
            numButtonClick++;
        }

        private void ButtonUp(PointerEventData data)
        {
            numButtonClick--;
        }
    }
}
