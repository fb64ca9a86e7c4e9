// Stand-in for UnityEngine's Renderer (draws nothing; visibility is tested against the main camera's view).
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        bool _enabled = true;
        [SerializeField]
        Material _sharedMaterial;
        [SerializeField]
        int _sortingOrder;
        [System.NonSerialized]
        bool _materialInstanced;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        // Every renderer starts with its own copy of the default sprite material.
        public Material sharedMaterial
        {
            get
            {
                if (_sharedMaterial == null)
                {
                    _sharedMaterial = new Material("Sprites-Default");
                }
                return _sharedMaterial;
            }
            set
            {
                _sharedMaterial = value;
                _materialInstanced = false;
            }
        }

        // The first read makes a copy of the shared material for this renderer only, as Unity does.
        public Material material
        {
            get
            {
                if (!_materialInstanced || _sharedMaterial == null)
                {
                    var source = sharedMaterial;
                    _sharedMaterial = new Material(source);
                    _sharedMaterial.name = source.name + " (Instance)";
                    _materialInstanced = true;
                }
                return _sharedMaterial;
            }
        }

        public int sortingOrder
        {
            get { return _sortingOrder; }
            set { _sortingOrder = value; }
        }

        // World box: the drawn size scaled by the transform's lossy scale, centred on the transform's position.
        public Bounds bounds
        {
            get
            {
                Vector3 size = LocalSize();
                Vector3 scale = transform.lossyScale;
                size = new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z));
                return new Bounds(transform.position, size);
            }
        }

        // Whether the bounds overlap the main orthographic camera's view rectangle (x and y only).
        public bool isVisible
        {
            get
            {
                if (!_enabled || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                Camera camera = Camera.main;
                if (camera == null)
                {
                    return false;
                }
                Bounds view = camera.ViewBounds();
                Bounds box = bounds;
                Vector3 lo = box.min;
                Vector3 hi = box.max;
                Vector3 viewLo = view.min;
                Vector3 viewHi = view.max;
                return lo.x <= viewHi.x && hi.x >= viewLo.x && lo.y <= viewHi.y && hi.y >= viewLo.y;
            }
        }

        internal virtual Vector3 LocalSize()
        {
            return Vector3.zero;
        }
    }
}
