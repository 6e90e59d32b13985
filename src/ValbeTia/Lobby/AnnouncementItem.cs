/*
 * An empty MonoBehaviour component with no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;
using ValbeTia.Lobby.Model;

namespace ValbeTia.Lobby {
    public class AnnouncementItem : MonoBehaviour {

    }
}
