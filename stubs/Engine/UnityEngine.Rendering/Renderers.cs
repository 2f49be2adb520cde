// Stand-in for the Unity engine's renderers (UnityEngine, CoreModule): Renderer and SpriteRenderer. Nothing is drawn; a
// sprite renderer's bounds come from its sprite (or its size in sliced and tiled modes) and its transform.
namespace UnityEngine
{
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }

    public partial class Renderer
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material sharedMaterial { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] SpriteDrawMode m_DrawMode;
        [SerializeField] Vector2 m_Size = Vector2.one;
        [SerializeField] bool m_FlipX;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
        public SpriteMaskInteraction maskInteraction { get; set; }

        /// <summary>Setting a sprite in simple mode takes the sprite's size.</summary>
        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; if (m_DrawMode == SpriteDrawMode.Simple && value != null) m_Size = value.bounds.size; }
        }

        public SpriteDrawMode drawMode { get { return m_DrawMode; } set { m_DrawMode = value; } }

        /// <summary>The size drawn: the sprite's in simple mode, the set size in sliced and tiled modes.</summary>
        public Vector2 size
        {
            get { return m_DrawMode == SpriteDrawMode.Simple && m_Sprite != null ? (Vector2)m_Sprite.bounds.size : m_Size; }
            set { m_Size = value; }
        }

        /// <summary>The world box around the drawn rectangle (through the transform's position, rotation and scale).</summary>
        public override Bounds bounds
        {
            get
            {
                if (m_Sprite == null) return new Bounds(transform.position, Vector3.zero);
                var local = m_Sprite.bounds;
                if (m_DrawMode != SpriteDrawMode.Simple) local.size = new Vector3(m_Size.x, m_Size.y, 0);
                var min = local.min; var max = local.max;
                var box = new Bounds(transform.TransformPoint(min), Vector3.zero);
                box.Encapsulate(transform.TransformPoint(new Vector3(min.x, max.y, 0)));
                box.Encapsulate(transform.TransformPoint(new Vector3(max.x, min.y, 0)));
                box.Encapsulate(transform.TransformPoint(new Vector3(max.x, max.y, 0)));
                return box;
            }
        }
    }
}
