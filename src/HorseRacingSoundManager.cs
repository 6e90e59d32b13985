/*
 * Exposes the enabled sound manager through a static instance, which is cleared when the component
 * is disabled.
 */
using UnityEngine;



public class HorseRacingSoundManager : MonoBehaviour
{
    public static HorseRacingSoundManager instance;
    [SerializeField]
    public AudioClip betClip;
    private void OnEnable()
    {
        instance = this;
    }
    private void OnDisable()
    {
        instance = null;
    }
}
