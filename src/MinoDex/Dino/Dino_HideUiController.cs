using System.Security.Permissions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
#if UNITY_EDITOR
#endif
namespace MinoDex.Dino
{
   public class Dino_HideUiController : MonoBehaviour
   {
      [SerializeField]
      CanvasGroup uiGroup;

      [SerializeField]
      EventTrigger[] button;

      [SerializeField]
      GameObject topLayer;

      [SerializeField]
      int numButtonClick;

      [SerializeField]
      float hideTime = 5f;
      float curTime = 0f;
      // Use this for initialization
      void Start ()
      {
         numButtonClick = 0;
         curTime = 0f;


         EventTrigger.Entry entryUp = new EventTrigger.Entry();
         entryUp.eventID = EventTriggerType.PointerUp;
         entryUp.callback.AddListener((data) => { ButtonUp((PointerEventData)data); });

         EventTrigger.Entry entryDown = new EventTrigger.Entry();
         entryDown.eventID = EventTriggerType.PointerDown;
         entryDown.callback.AddListener((data) => { ButtonDown((PointerEventData)data); });

         for (int i = 0; i < button.Length; ++i)
         {
            button[i].triggers.Add(entryDown);
            button[i].triggers.Add(entryUp);
         }
      }
	
      // Update is called once per frame
      void Update () {
         if(numButtonClick <= 0)
         {
            curTime += Time.deltaTime;
            if(curTime >= hideTime)
            {
               curTime = 0;
               if (uiGroup.alpha >= 0.9f)
               {
                  LeanTween.value(this.gameObject, 1f, 0f, 0.2f).setOnUpdate((float value) =>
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

      void ButtonDown(PointerEventData data)
      {
         if (numButtonClick <= 0 && uiGroup.alpha <= 0)
         {
            LeanTween.value(this.gameObject, 0f, 1f, 0.2f).setOnUpdate((float value) =>
            {
               uiGroup.alpha = value;
            }).setOnComplete(() =>
            {
               topLayer.SetActive(false);
            });
         }else if(numButtonClick <= 0 && uiGroup.alpha < 1)
         {
            uiGroup.alpha = 1;
            topLayer.SetActive(false);
         }
         curTime = 0;
         numButtonClick++;
      }

      void ButtonUp(PointerEventData data)
      {
         numButtonClick--;
      }
   }
}
