/*
 * Lets an object report use of a sprite collection and rebuild itself.
 */
using UnityEngine;
using tk2dRuntime;

namespace tk2dRuntime
{
    public interface ISpriteCollectionForceBuild
    {
        bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
        void ForceBuild();
    }
}
