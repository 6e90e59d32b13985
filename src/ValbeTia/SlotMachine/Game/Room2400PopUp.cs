/*
 * Room-specific popup manager layered on PopUpManagerV1. It hides the free-spin popup by shrinking
 * its pop-out object to zero, clearing the shared background sprite and moving the popup's
 * grandparent 10 units along x, and showing it reverses these steps. Enter, exit and bonus popups
 * tween the same background sprite's alpha. Language handling swaps tk2d sprite names between CN
 * and default variants, then fills counts from spinManager depending on which mode flag is set.
 * The collect button's click is wired to PressFreeSpinButton while the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
public class Room2400PopUp: PopUpManagerV1
{
    /// <summary>
    /// popOutObject must have a grandparent transform, because show and hide move that transform.
    /// </summary>
    public GameObject cloudListEnter, cloudListExit, popUpBackground, popOutObject,
            youWinGO, freeSpinGO, congratzGO;

    public tk2dTextMesh freeSpinWinAmount;

    public tk2dTextMesh titleFreeSpinNumber;
    public EasyFontTextMesh titleFreeSpinCount;

    public AudioClip freespinPopUpSfx;

    // Language Specific
    public GameObject englishObject, chineseObject;

    public GameObject popUpCollectBtn;

    protected override void OnEnable()
    {
        base.OnEnable();

        // Subscribed in OnEnable and removed in OnDisable, so repeated enable cycles do not stack
        // handlers.
        if(popUpCollectBtn != null)
            popUpCollectBtn.GetComponent<tk2dUIItem>().OnClick += PressFreeSpinButton;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if(popUpCollectBtn != null)
            popUpCollectBtn.GetComponent<tk2dUIItem>().OnClick -= PressFreeSpinButton;
    }

    protected override void Awake()
    {
        // The hidden state is set before base.Awake runs.
        freeSpinPopUp.transform.localPosition = new Vector3(0, 0, -2.5f);
        popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0);
        popOutObject.transform.localScale = Vector3.zero;
        // The grandparent is moved to x 10 instead of being deactivated; ShowFreeSpinPopup moves
        // it back to the origin.
        popOutObject.transform.parent.parent.localPosition = new Vector3(10, 0, 0);

        base.Awake ();
    }

    protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0, bool exitMode = false)
    {
        if (isShow)
        {
            // Background music stops before the popup sound plays.
            audioMixerManager.StopAudioSourceBGM();

            if (freespinPopUpSfx != null)
                audioMixerManager.PlayMultiSfx(freespinPopUpSfx, audioMixerManager.asMultiSource, false);

            // The background fades from 0 to half opacity over 0.5s while the panel scales from 0
            // to 1.
            LeanTween.value(popUpBackground, 0, 0.5f, 0.5f).setOnUpdate((float t) => {
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color (1, 1, 1, t);
            });

            LeanTween.scale(popOutObject, Vector3.one, 0.5f);
            // The grandparent snaps back to the origin so the popup is in place while it scales
            // up.
            popOutObject.transform.parent.parent.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            // Hiding is instant, with no tween.
            popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0);
            popOutObject.transform.localScale = Vector3.zero;
            popOutObject.transform.parent.parent.localPosition = new Vector3(10, 0, 0);
        }
    }

    protected override void ShowBonusPopup(bool isShow = true, float delay = 0, bool exitMode = false)
    {
        if (isShow)
        {
            LeanTween.value(popUpBackground, 0, 0.5f, 0.5f).setOnUpdate((float t) => {
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color (1, 1, 1, t);
            });
        }
        else
        {
            // Fades alpha from 1 to 0 over 0.3s, then calls SM_PlayControllerManager.Show(true).
            LeanTween.value(popUpBackground, 1, 0, 0.3f).setOnUpdate((float t) => {
                popUpBackground.GetComponent<SpriteRenderer>().color = new Color (1, 1, 1, t);
            });

            SM_PlayControllerManager.Show(true);
        }
    }

    protected override void HandleLanguage(LanguageData data)
    {
        // CN gets the _CN sprite variants; every other locale gets the default names.
        if(data.localeCode == LocaleCode.CN)
        {
            youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin_CN");
            popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue_CN");
            freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin_CN");
            congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation_CN");
            popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect_CN");
        }
        else
        {
            youWinGO.GetComponent<tk2dSprite>().SetSprite("youwin");
            popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue");
            freeSpinGO.GetComponent<tk2dSprite>().SetSprite("freespin");
            congratzGO.GetComponent<tk2dSprite>().SetSprite("congratulation");
            popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect");
        }

        // The mode flags are checked in order and only the first true one is handled. Enter shows
        // the entry cloud set and the remaining spin count; exit shows the exit cloud set and the
        // coins won in free spins.
        if (spinManager.enterFreeSpinMode)
        {
            cloudListEnter.transform.localScale = Vector3.one;
            cloudListExit.transform.localScale = Vector3.zero;

            // The title moves left when entering and back to x 0 when exiting.
            youWinGO.transform.localPosition = new Vector3(-0.3079f, 0.11f, youWinGO.transform.localPosition.z);

            if (titleFreeSpinNumber != null)
            {
                titleFreeSpinNumber.text = spinManager.slotdata.FreeSpinRemains.ToString ();
            }

            if (titleFreeSpinCount != null)
            {
                titleFreeSpinCount.Text = data.room600FreeSpinCountWon;
            }
        }
        else if (spinManager.exitFreeSpinMode)
        {
            cloudListExit.transform.localScale = Vector3.one;
            cloudListEnter.transform.localScale = Vector3.zero;

            youWinGO.transform.localPosition = new Vector3(0, 0.11f, youWinGO.transform.localPosition.z);

            if (freeSpinWinAmount != null)
            {
                // The format groups thousands and keeps at least one digit. Under a comma-grouping
                // culture, 1234567 shows as "1,234,567" and 0 as "0".
                freeSpinWinAmount.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }
        }
        else if (spinManager.exitBonusMode)
        {
			// Bonus exit shows the spin's total win in the same grouped format.
			long amount = spinManager.slotdata.totalWin;

			if (textBonus != null)
                textBonus.GetComponent<tk2dTextMesh>().text = amount.ToString("###,###,###,##0");
        }

        // Continue titles are updated whatever the mode.
        for (int i = 0; i < titleContinue.Length; i++)
        {
            if (titleContinue[i] != null)
            {
                titleContinue[i].GetComponent<EasyFontTextMesh>().Text = data.titleContinue;
            }
        }
    }

    protected override void PlayEnterFeaturesSFX()
    {
        audioMixerManager.PlaySfx(audioMixerManager.clip.enterFreeSpinSfx, null, true);
    }

    public override void PressFreeSpinButton()
    {
        // When entering free spins, the popup is reset to its hidden state before the base
        // handling runs.
        if(spinManager.enterFreeSpinMode)
        {
            popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1,1,1,0);
            popOutObject.transform.localScale = Vector3.zero;
            popOutObject.transform.parent.parent.localPosition = new Vector3(10, 0, 0);
        }

        base.PressFreeSpinButton();
    }

    /// <summary>
    /// Coroutine helper that waits the given seconds and then runs the callback; it must be started
    /// with StartCoroutine.
    /// </summary>
    IEnumerator delayfunc(float time, Action oncomplete)
    {
        yield return new WaitForSeconds(time);
        oncomplete();
    }

    public override void ChangeLanguage (LanguageData data)
    {
        base.ChangeLanguage (data);

        // Only EN and CN toggle the language objects; other locales leave them as they are.
        switch (data.localeCode) {
        case LocaleCode.EN:
            chineseObject.SetActive (false);
            englishObject.SetActive (true);
            break;
        case LocaleCode.CN:
            englishObject.SetActive (false);
            chineseObject.SetActive (true);
            break;
        }
    }
}
}
