/*
 * Sets the result avatar by switching among three child objects. A dealer shows only the dealer
 * object. Otherwise, the loaded texture is shown when one is given.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Portrait_ResultPlayerAvatar : MonoBehaviour
    {
        [SerializeField] private GameObject dealerAvatarContent;
        [SerializeField] private GameObject defaultAvatarContent;
        [SerializeField] private GameObject loadAvatarContent;

        [SerializeField] private RawImage loadAvatarObj;

        public void InsertPlayerInfo(bool isDealer, Texture avatarTex)
        {
            if (isDealer)
            {
                dealerAvatarContent.SetActive(true);
                defaultAvatarContent.SetActive(false);
                loadAvatarContent.SetActive(false);
            }
            else
            {
                dealerAvatarContent.SetActive(false);
                defaultAvatarContent.SetActive(true);
                loadAvatarContent.SetActive(false);

                // A null texture leaves the default placeholder visible, and loadAvatarObj keeps
                // whatever texture it had before.
                if (avatarTex != null)
                {
                    defaultAvatarContent.SetActive(false);
                    loadAvatarContent.SetActive(true);
                    loadAvatarObj.texture = avatarTex;
                }
            }
        }
    }
}
