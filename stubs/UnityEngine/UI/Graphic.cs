// Stand-in for UnityEngine.UI's Graphic and MaskableGraphic (draw nothing; colour is stored).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's Graphic also requires a CanvasRenderer; this stub does not.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        Color _color = Color.white;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
