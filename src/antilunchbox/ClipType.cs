using UnityEngine;

namespace antilunchbox
{
  /// <summary>
  /// AudioClip is 0, so a default clip type is a plain Unity clip.
  /// </summary>
  public enum ClipType
  {
    /// <summary>
    /// the clip is utilized as a standard Unity AudioClip
    /// </summary>
    AudioClip,

    /// <summary>
    /// the clip is identified by its unique name in SoundManager (legacy)
    /// </summary>
    ClipFromSoundManager,

    /// <summary>
    /// the clip is identified by its name and stored in a group (using tk2d FrameEvent filters)
    /// </summary>
    ClipFromGroup
  }
}
