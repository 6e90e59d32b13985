/*
 * Exposes Inspector hooks: calling Reset or HighLight raises the matching UnityEvent, and enabling
 * or disabling the object raises onEnable or onDisable.
 */
using UnityEngine.Events;
using UnityEngine;

namespace ValbeTia.MiniGames {
  public class ResultBallTaiXiu : MonoBehaviour {
    [SerializeField]
    public UnityEvent onHighLight;
    [SerializeField]
    public UnityEvent onReset;
    [SerializeField]
    public UnityEvent onEnable;
    [SerializeField]
    public UnityEvent onDisable;

    public void Reset() {
      onReset.Invoke();
    }

    public void HighLight() {
      onHighLight.Invoke();
    }

    void OnEnable() {
      onEnable.Invoke();
    }

    void OnDisable() {
      onDisable.Invoke();
    }
  }
}
