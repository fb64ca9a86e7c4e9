// Stand-in for UnityEngine.UI's LayoutElement (no layout: sizes are stored).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        [SerializeField]
        float _minWidth = -1f;
        [SerializeField]
        float _minHeight = -1f;

        /// <summary>
        /// Unity's property also has a setter.
        /// </summary>
        public virtual float minWidth
        {
            get { return _minWidth; }
        }

        public virtual float minHeight
        {
            get { return _minHeight; }
        }
    }
}
