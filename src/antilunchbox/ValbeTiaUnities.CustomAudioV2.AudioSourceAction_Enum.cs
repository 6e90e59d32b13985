using UnityEngine;

namespace antilunchbox
{
  /// <summary>
  /// None is 0, the default meaning no action.
  /// </summary>
  public enum AudioSourceAction
  {
    None

  ,
    /// <summary>
    /// Play AudioClip by look up the component of the target GameObject.
    /// </summary>
    Play

  ,
    /// <summary>
    /// Play AudioClip with looping.
    /// </summary>
    PlayLoop

  ,
    /// <summary>
    /// Play AudioClip respecting the count limitation.
    /// </summary>
    PlayCapped

  ,
    /// <summary>
    /// Stop playing the AudioClip.
    /// </summary>
    Stop
  }
}
