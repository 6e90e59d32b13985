/*
 * Exposes arrays of audio sources and background music clips, set in the inspector, with no
 * methods of its own.
 */
using UnityEngine;

namespace BriveMex.Tournament {
    public class TournamentLobbySoundController : MonoBehaviour {
        [Header("Audio Source")]
        [SerializeField]
        AudioSource[] asMultiSource;
        [Header("Bgm")]
        [SerializeField]
        AudioClip[] clipBgm;
    }
}
