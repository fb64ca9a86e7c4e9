// Stand-in for UnityEngine's Camera (renders nothing; an orthographic view rectangle for visibility and screen mapping).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField]
        float _orthographicSize = 5f;
        [SerializeField]
        int _cullingMask = -1;
        [SerializeField]
        bool _useOcclusionCulling = true;

        static Camera _main;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                if (IsMain(_main))
                {
                    return _main;
                }
                _main = null;
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (IsMain(camera))
                    {
                        _main = camera;
                        break;
                    }
                }
                return _main;
            }
        }

        static bool IsMain(Camera camera)
        {
            return camera != null && camera.enabled && camera.gameObject.activeInHierarchy && camera.gameObject.tag == "MainCamera";
        }

        public float orthographicSize
        {
            get { return _orthographicSize; }
            set { _orthographicSize = value; }
        }

        public float aspect
        {
            // Read-only here and always the screen ratio; Unity's aspect can be set and follows
            // the viewport rect.
            get { return (float)Screen.width / Screen.height; }
        }

        public int cullingMask
        {
            get { return _cullingMask; }
            set { _cullingMask = value; }
        }

        public bool useOcclusionCulling
        {
            get { return _useOcclusionCulling; }
            set { _useOcclusionCulling = value; }
        }

        // Screen pixels (origin bottom-left) to world, by the orthographic view around the camera's position.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            float halfHeight = _orthographicSize;
            float halfWidth = _orthographicSize * aspect;
            float x = centre.x + (position.x / Screen.width * 2f - 1f) * halfWidth;
            float y = centre.y + (position.y / Screen.height * 2f - 1f) * halfHeight;
            return new Vector3(x, y, centre.z + position.z);
        }

        // The world rectangle the camera sees (z spans everything).
        internal Bounds ViewBounds()
        {
            Vector3 centre = transform.position;
            var size = new Vector3(_orthographicSize * aspect * 2f, _orthographicSize * 2f, float.MaxValue);
            return new Bounds(new Vector3(centre.x, centre.y, 0f), size);
        }
    }
}
