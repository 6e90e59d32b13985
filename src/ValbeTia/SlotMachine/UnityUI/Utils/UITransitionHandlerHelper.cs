/*
 * Applies numbered transition setups to the UITransitionHandler on the same object. Execute looks
 * up the HelperProperties at an index and dispatches on its transition type. Only TransformMove is
 * handled: its startPos and endPos strings are parsed into vectors and passed to
 * ModifyTransformMove. Every other type logs that it is not implemented.
 * SetTransformMoveToDestination moves from the object's current local position to a given point.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// attached to transition handler gameobject
    /// </summary>
    public class UITransitionHandlerHelper : MonoBehaviour
    {
        [SerializeField]
        UITransitionHandler transitionComponent;

        [SerializeField]
        HelperProperties[] helperPropertieses;

        void Awake()
        {
            // Falls back to a UITransitionHandler on the same GameObject when none is assigned in
            // the inspector.
            if (transitionComponent == null)
            {
                transitionComponent = GetComponent<UITransitionHandler>();
            }

            if(transitionComponent == null)
            {
                Debug.LogError("on "+ gameObject.name + " -> UITransitionHandlerHelper, transitionComponent is missing!");
                return;
            }
        }

        public void Execute(int propertiesIndex)
        {
            // An index equal to or beyond the array length, or a null array, is logged and
            // ignored.
            if ( helperPropertieses == null || helperPropertieses.Length <= propertiesIndex)
            {
                Debug.LogError("on " + gameObject.name + " -> UITransitionHandlerHeler, unable to find properties that matched the properties index!");
                return;
            }

            var properties = GetProperties(propertiesIndex);
            // Only the TransformMove case returns after handling; every other case falls through
            // to the not-implemented log below.
            switch (properties.transitionType)
            {
                case UITransitionHandler.TransitionType.ColorFade:
                    break;
                case UITransitionHandler.TransitionType.GraphicFade:
                    break;
                // None: not a member of the tree's enum
                    break;
                // Rotate: not a member of the tree's enum
                    break;
                case UITransitionHandler.TransitionType.TransformScale:
                    break;
                case UITransitionHandler.TransitionType.SpriteColorTransition:
                    break;
                case UITransitionHandler.TransitionType.TransformMove:
                    {
                        TransformMoveHandling(properties.propertieses);
                    }
                    return;
                case UITransitionHandler.TransitionType.TransformRotate:
                    break;
                default:
                    break;
            }

            Debug.LogError("Target transition type: " + properties.transitionType + " handler methods is not yet implemented ");
        }

        /// <summary>
        /// The move starts from the current localPosition, so repeated calls chain from wherever
        /// the object is now.
        /// </summary>
        public void SetTransformMoveToDestination(Vector3 destination)
        {
            transitionComponent.ModifyTransformMove(this.transform.localPosition, destination);
        }

        HelperProperties GetProperties(int index)
        {
            return helperPropertieses [index];
        }

        /// <summary>
        /// Expects exactly three comma-separated numbers. For example, "1.0, 2.0, 3.0" gives (1, 2,
        /// 3); spaces around each number are accepted. Any other count logs and returns
        /// Vector3.zero.
        /// </summary>
        Vector3 ParseVector3(string data)
        {
            var components = data.Split(',');

            if(components.Length != 3)
            {
                Debug.LogError("ParseVector3 received valid value!");
                return Vector3.zero;
            }

            // float.Parse uses the invariant culture and throws on text it cannot read, such as a
            // trailing "f".
            return new Vector3(float.Parse(components[0], CultureInfo.InvariantCulture), float.Parse(components[1], CultureInfo.InvariantCulture), float.Parse(components[2], CultureInfo.InvariantCulture));
        }

        void TransformMoveHandling(HelperProperties.Properties[] propertieses)
        {
            // Requires exactly two entries, in order, keyed startPos then endPos; otherwise the
            // setup is rejected with a log.
            if (propertieses.Length != 2 ||
                propertieses[0].key != "startPos" ||
                propertieses[1].key != "endPos"  
                )
            {
                Debug.LogError("Invalid format for TransformMoveHandling, sample of correct format : [{\"startPos\":\"1.0f, 2.0f, 3.0f\"},{\"endPos\":\"3.0f, 2.0f, 1.0f\"}]");
                return;
            }

            transitionComponent.ModifyTransformMove(ParseVector3(propertieses[0].value), ParseVector3(propertieses[1].value));
        }

        /// <summary>
        /// One inspector entry per Execute index: a transition type plus key/value strings for that
        /// type's parameters.
        /// </summary>
        [System.Serializable]
        public class HelperProperties
        {
            public UITransitionHandler.TransitionType transitionType;
            public Properties[] propertieses;

            [System.Serializable]
            public class Properties
            {
                public string key;
                public string value;
            }
        }
    }
}
