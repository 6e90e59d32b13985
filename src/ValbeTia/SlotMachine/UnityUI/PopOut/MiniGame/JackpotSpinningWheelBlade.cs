/*
 * Wheel segment that holds its parent wheel body and jackpot type, and each frame writes into its
 * text the signed angle between its up direction and world up.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame
{
    public class JackpotSpinningWheelBlade : MonoBehaviour
    {
        [Header("Blade Properties")]
        public JackpotSpinningWheelBody SpinWheelBodyParent;
        [UnityEngine.UI.Extensions.VisibleOnly]
        public bool bChoosen;
        /// <summary>
        /// Stays -1 until the inspector or the wheel body's SpawnBlade sets it.
        /// </summary>
        public int JackpotType = -1;
        public Text TempText;
        private Quaternion DefaultRot;

        private void Awake()
        {
            if(TempText == null)
            {
                // Falls back to the first active Text found on this object or its children.
                TempText = GetComponentInChildren<Text>();
            }

            DefaultRot = Quaternion.Euler(Vector3.zero);
        }

        private void Update()
        {
            if(TempText != null)
            {
                Vector3 CurRot = transform.rotation * Vector3.up;
                // SignedAngle gives degrees in -180..180; for example, a blade turned 90 degrees
                // counterclockwise has up (-1,0), and the angle to (0,1) is -90.
                float angle = Vector2.SignedAngle(CurRot, DefaultRot * Vector3.up);
                TempText.text = angle.ToString();
            }
        }

        /// <summary>
        /// Hook that the wheel body calls after it sets SpinWheelBodyParent and registers the
        /// blade.
        /// </summary>
        public virtual void PostInit() { }
    }
}
