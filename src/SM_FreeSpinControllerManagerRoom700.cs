/*
 * Room-specific free-spin controller that replaces the V2 layout with its own positions and scales
 * for each screen aspect ratio, and sets the stop button's sprite for the current language. V2's
 * Awake calls PlayScale when applyScale is set, so this layout is applied during Awake, before the
 * base Awake caches its state. ChangeLanguage chooses the stop sprite first, then hands the rest
 * of the localization to the base class.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;


public class SM_FreeSpinControllerManagerRoom700 : SM_FreeSpinControllerManagerV2 {

    public GameObject freeSpinBackground;

    /// <summary>
    /// Thresholds are tested from widest to narrowest, and the first match wins. An aspect of 1.78
    /// takes the first branch, 1.6 the third, 1.52 the fourth and 1.33 the default. Aspects from
    /// 1.67 up to 1.7 leave everything where the scene placed it. The side panels and the
    /// background change only their world X and keep their Y and Z. The press and stop buttons get
    /// a full local position instead.
    /// </summary>
    protected override void PlayScale() {

        float cameraAspect = Camera.main.aspect;

        // iPad pro
        if (cameraAspect >= 1.7f) {
            // Unlike the other branches, this one gives the left panel a uniform 0.3 scale and
            // leaves the background scale untouched.
            freeSpinLeft.transform.position = new Vector3(-1.412f, freeSpinLeft.transform.position.y, freeSpinLeft.transform.position.z);
            freeSpinLeft.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);

            freeSpinRight.transform.position = new Vector3(1.309f, freeSpinRight.transform.position.y,freeSpinRight.transform.position.z);
            freeSpinRight.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);

            // Local position, so this is relative to the button's parent rather than the world.
            freeSpinPressButton.transform.localPosition = new Vector3(1.56f, -0.88f, -3f);
            freeSpinPressButton.transform.localScale = new Vector3(1f, 1f, 1f);

            freeSpinBackground.transform.position = new Vector3(-0.105f, freeSpinBackground.transform.position.y, freeSpinBackground.transform.position.z);

            stopSpin.transform.localPosition = new Vector3(1.578f, -0.875f, -3f);

        }else if( cameraAspect >= 1.67f) {
            // 3 GS, IPhone 8
        }else if (cameraAspect >= 1.59f) {
            // iPhone 6+
            freeSpinLeft.transform.position = new Vector3(-1.297f, freeSpinLeft.transform.position.y, freeSpinLeft.transform.position.z);

            freeSpinRight.transform.position = new Vector3(1.171f, freeSpinRight.transform.position.y, freeSpinRight.transform.position.z);
            // X scale 0.32 against Y and Z of 0.3 stretches the right panel slightly in width. The
            // left panel keeps its scene scale in this branch.
            freeSpinRight.transform.localScale = new Vector3(0.32f, 0.3f, 0.3f);

            freeSpinPressButton.transform.localPosition = new Vector3(1.368f, -0.88f, -3f);
            freeSpinPressButton.transform.localScale = new Vector3(1f, 1f, 1f);

            freeSpinBackground.transform.position = new Vector3(-0.189f, freeSpinBackground.transform.position.y, freeSpinBackground.transform.position.z);
            freeSpinBackground.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

            stopSpin.transform.localPosition = new Vector3(1.392f, -0.875f, -3f);

        }else if (cameraAspect >= 1.50f) {
            // iPhone5 & 4
            freeSpinLeft.transform.position = new Vector3(-1.191f, freeSpinLeft.transform.position.y, freeSpinLeft.transform.position.z);

            freeSpinRight.transform.position = new Vector3(1.183f, freeSpinRight.transform.position.y, freeSpinRight.transform.position.z);
            freeSpinRight.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);

            freeSpinPressButton.transform.localPosition = new Vector3(1.319f, -0.88f, -3f);
            // The 0.9 X scale narrows the button for these shorter screens. The wider branches use
            // 1.
            freeSpinPressButton.transform.localScale = new Vector3(0.9f, 1f, 1f);

            freeSpinBackground.transform.position = new Vector3(-0.113f, freeSpinBackground.transform.position.y, freeSpinBackground.transform.position.z);
            freeSpinBackground.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

            stopSpin.transform.localPosition = new Vector3(1.331f, -0.875f, -3f);

        } else {
            // default
            freeSpinLeft.transform.position = new Vector3(-1.059f, freeSpinLeft.transform.position.y, freeSpinLeft.transform.position.z);
            // The default branch squashes both side panels to 0.22 in X while keeping 0.3 in Y and
            // Z.
            freeSpinLeft.transform.localScale = new Vector3(0.22f, 0.3f, 0.3f);

            freeSpinRight.transform.position = new Vector3(0.954f, freeSpinRight.transform.position.y, freeSpinRight.transform.position.z);
            freeSpinRight.transform.localScale = new Vector3(0.22f, 0.3f, 0.3f);

            freeSpinPressButton.transform.localPosition = new Vector3(1.115f, -0.88f, -3f);
            freeSpinPressButton.transform.localScale = new Vector3(0.9f, 1f, 1f);

            freeSpinBackground.transform.position = new Vector3(-0.096f, freeSpinBackground.transform.position.y,freeSpinBackground.transform.position.z);
            freeSpinBackground.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

            stopSpin.transform.localPosition = new Vector3(1.139f, -0.875f, -3f);

        }

    }

    /// <summary>
    /// The stop sprite is reached through a child named "StopButton". The base V2 ChangeLanguage,
    /// called afterwards, sets the same sprite again and also swaps the panel sprites and title
    /// texts.
    /// </summary>
    public override void ChangeLanguage(LanguageData data) {
      if(data.localeCode == LocaleCode.CN){
        stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite("StopBtn_CN");
      } else {
        stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite("StopBtn");
        }
        base.ChangeLanguage(data);
    }

}
