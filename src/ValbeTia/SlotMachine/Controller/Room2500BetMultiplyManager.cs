/*
 * Switches the bet value among the buttons' preset amounts and refuses changes during a spin,
 * check or respin. The selected button is shown with its Click sprite. OnEnable attaches one
 * stored click delegate per button, and OnDisable detaches those same delegates.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room2500BetMultiplyManager : SM_BetMultiplyManager
    {
        public GameObject[] multiplyBtnObj;

        string[] multiplyBtnSpriteName = { "BetValue1", "BetValue2", "BetValue3" };

        Room2500AudioManager audioManager;

        System.Action[] clickHandlers;

        public override void Awake()
        {
            base.Awake();
            audioManager = FindObjectOfType<Room2500AudioManager>();
        }

        protected override void Start()
        {
            base.Start();
            UpdateButtonState();
        }

        /// <summary>
        /// index must be valid for multiplyAmount and betvalueSfx. Choosing the current value does
        /// nothing and plays no sound.
        /// </summary>
        public void GameMultiply(int index)
        {
            if (multiplyAmount[index] == spinManager.slotdata.betValue)
                return;
            if (spinManager.inSpinning || spinManager.inChecking || spinManager.inRespin)
                return;
            audioManager.PlayMultiSfx(audioManager.betvalueSfx[index], audioManager.asMultiSource, false);
            spinManager.slotdata.betValue = multiplyAmount[index];
            UpdateButtonState();
            spinManager.CalTotalBet();
        }

        protected override void OnEnable()
        {
            // The delegates are kept so OnDisable can remove exactly the instances added here;
            // villainNum copies i so each closure keeps its own index and not the loop's final
            // value.
            clickHandlers = new System.Action[multiplyBtnObj.Length];
            for (int i = 0; i < multiplyBtnObj.Length; ++i)
            {
                var villainNum = i;
                clickHandlers[i] = () =>
                {
                    GameMultiply(villainNum);
                };
                multiplyBtnObj[i].GetComponent<tk2dUIItem>().OnClick += clickHandlers[i];
            }
        }

        protected override void OnDisable()
        {
            if (clickHandlers == null)
                return;
            for (int i = 0; i < clickHandlers.Length; ++i)
            {
                multiplyBtnObj[i].GetComponent<tk2dUIItem>().OnClick -= clickHandlers[i];
            }
        }

        /// <summary>
        /// multiplyBtnObj must not be longer than the three sprite names or multiplyAmount. If
        /// betValue equals multiplyAmount[1], button 1 gets BetValue2Click and the others keep
        /// their plain sprite.
        /// </summary>
        public void UpdateButtonState()
        {
            for (int i = 0; i < multiplyBtnObj.Length; ++i)
            {
                string spriteName = multiplyBtnSpriteName[i];
                if (multiplyAmount[i] == spinManager.slotdata.betValue)
                {
                    spriteName += "Click";
                }
                multiplyBtnObj[i].GetComponent<tk2dSprite>().SetSprite(spriteName);
            }
        }
    }
}
