using UnityEngine;

namespace antilunchbox
{
  /// <summary>
  /// Implicit values: OnStart is 0; Unity stores these as numbers, so reordering changes saved
  /// choices in scenes.
  /// </summary>
  public enum AudioSourceStandardEvent
  {
    /// <summary>
    /// Applicable mostly for non image-based assets, play an AudioClip when this entity starts.
    /// </summary>
    OnStart,

    /// <summary>
    /// Applicable only for image-based assets, play an AudioClip when this entity is rendered in any camera view.
    /// </summary>
    OnVisible,

    /// <summary>
    /// Applicable only for image-based assets, play an AudioClip when this entity is not rendered in any camera view.
    /// </summary>
    OnInvisible,

    /// <summary>
    /// Requires the use of 3D colliders attached to the entity. Play an AudioClip when the main collider collides with others.
    /// </summary>
    OnCollisionEnter,

    /// <summary>
    /// Requires the use of 3D colliders attached to the entity. Play an AudioClip when the main collider stops colliding with others.
    /// </summary>
    OnCollisionExit,

    /// <summary>
    /// Requires the use of triggerable 3D colliders attached to the entity. Play an AudioClip when the main collider collides with others.
    /// </summary>
    OnTriggerEnter,

    /// <summary>
    /// Requires the use of triggerable 3D colliders attached to the entity. Play an AudioClip when the main collider stops colliding with others.
    /// </summary>
    OnTriggerExit,

    /// <summary>
    /// Play an AudioClip when the player hovers the cursor on the entity. Only works with 3D entities.
    /// </summary>
    OnMouseEnter,

    /// <summary>
    /// Play an AudioClip when the player left clicks the entity. Only works with 3D entities.
    /// </summary>
    OnMouseClick,

    /// <summary>
    /// Play an AudioClip when the GameObject to an enabled state is changed.
    /// </summary>
    OnEnable,

    /// <summary>
    /// Play an AudioClip when the GameObject to a disabled state is changed.
    /// </summary>
    OnDisable,

    /// <summary>
    /// Play an AudioClip when the 2D entity collides with another 2D entity.
    /// </summary>
    OnCollisionEnter2D,

    /// <summary>
    /// Play an AudioClip when the 2D entity stops colliding with another 2D entity.
    /// </summary>
    OnCollisionExit2D,

    /// <summary>
    /// Play an AudioClip when the trigger or the non trigger collider of the 2D entity collides with another 2D entity.
    /// </summary>
    OnTriggerEnter2D,

    /// <summary>
    /// Play an AudioClip when the trigger or the non trigger collider of the 2D entity stops colliding with another 2D entity.
    /// </summary>
    OnTriggerExit2D,

    /// <summary>
    /// Play an AudioClip when the 3D particle entity collides with another 3D colliders.
    /// </summary>
    OnParticleCollision

  }
}
