// Stand-in for Coffee UIEffect (mob-sakai): effect components on uGUI graphics that keep their settings; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
    public enum EffectMode { None = 0, Grayscale = 1, Sepia = 2, Nega = 3, Pixel = 4 }

    [RequireComponent(typeof(Graphic))]
    public abstract class BaseMeshEffect : MonoBehaviour
    {
        Graphic graphic;

        public Graphic targetGraphic
        {
            get
            {
                if (graphic == null) graphic = GetComponent<Graphic>();
                return graphic;
            }
        }
    }

    public class UIEffect : BaseMeshEffect
    {
        [SerializeField, Range(0f, 1f)] float m_EffectFactor = 1f;
        [SerializeField] EffectMode m_EffectMode = EffectMode.Grayscale;

        public float effectFactor
        {
            get { return m_EffectFactor; }
            // Only stores the clamped value; the setter in UIEffect also marks the effect dirty,
            // so the graphic is redrawn with the new factor.
            set { m_EffectFactor = Mathf.Clamp01(value); }
        }

        public EffectMode effectMode { get { return m_EffectMode; } set { m_EffectMode = value; } }
    }

    public class UIShiny : BaseMeshEffect
    {
        [SerializeField, Range(0f, 1f)] float m_EffectFactor;
        [SerializeField, Range(0f, 1f)] float m_Width = 0.25f;

        public float effectFactor { get { return m_EffectFactor; } set { m_EffectFactor = Mathf.Clamp01(value); } }
        public float width { get { return m_Width; } set { m_Width = Mathf.Clamp01(value); } }
    }

    public class UIShadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
        public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; } }
    }
}
