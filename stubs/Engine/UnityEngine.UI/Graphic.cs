// Stand-in for Unity UI (UnityEngine.UI, com.unity.ugui): Graphic, MaskableGraphic, Image and RawImage. Nothing is
// drawn: a graphic keeps its colour, sprite or texture, and is a raycast target for the event system.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        Material m_Material;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        internal bool raycastTarget => m_RaycastTarget;
        public RectTransform rectTransform => (RectTransform)transform;
        internal Canvas canvas => GetComponentInParent<Canvas>();
        public virtual Material materialForRendering => m_Material ?? (m_Material = new Material((Shader)null) { name = "Default UI Material" });
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }
}
