/*
 * Listens for total-bet changes while enabled and rewrites the bonusPay text as four lines. Each
 * line is the total bet times the matching multiplier entry, shortened with k or M once it reaches
 * 10000.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;

public class Room5300PayTable : MonoBehaviour
{
    public Text bonusPay;
    public float[] multiplier;

    [SerializeField]
    private double[] totalWinAmount;
    [SerializeField]
    private string[] amountTxt;

    private void OnEnable()
    {
        SlotMachineEvent.OnTotalBetChange += Recalculate;
    }

    private void OnDisable()
    {
        SlotMachineEvent.OnTotalBetChange -= Recalculate;
    }

    public void Recalculate(double totalBet)
    {
        StringBuilder sb = new StringBuilder();

        totalWinAmount = new double[4];
        amountTxt = new string[4] { string.Empty , string.Empty , string.Empty , string.Empty };

        for(int i = 0; i < 4; i++)
        {
                // multiplier needs at least four entries. For example, a bet of 50 times a
                // multiplier of 400 gives 20000, which the next branch turns into 20k.
                totalWinAmount[i] = totalBet * multiplier[i];

                if (totalWinAmount[i] < 10000)
                {
                    amountTxt[i] = totalWinAmount[i].ToString();
                }
                else if(totalWinAmount[i] >= 10000 && totalWinAmount[i] < 1000000)
                {
                    // For example, 250000 / 1000 shows as 250k. A value of 1500000 falls through
                    // to the M branch and shows as 1.5M.
                    double formatedValue = totalWinAmount[i] / 1000;
                    amountTxt[i] = formatedValue.ToString() + "k";
                }
                else
                {
                    double formatedValue = totalWinAmount[i] / 1000000;
                    amountTxt[i] = formatedValue.ToString() + "M";
                }



            bonusPay.text = amountTxt[0] + "\n"+ amountTxt[1] + "\n" + amountTxt[2] + "\n" + amountTxt[3];
        }
    }
}
