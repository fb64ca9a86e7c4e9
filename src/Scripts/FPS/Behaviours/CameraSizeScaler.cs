using UnityEngine;

namespace PrireRel.Manager
{
    /// <summary>
    /// Zooms the camera of its object: the orthographic size goes to the start size times globalSizeFactor
    /// </summary>
    public class CameraSizeScaler : UnitySingleton<CameraSizeScaler>
    {
        public float cameraSizeScaleSpeed = 0.6f;
        public float globalSizeFactor = 1f;

        private Camera _camera;
        private float _baseSize;

        protected override void OnAwake()
        {
            base.OnAwake();
            _camera = GetComponent<Camera>();
            _baseSize = _camera.orthographicSize;
        }

        private void LateUpdate()
        {
            float targetSize = _baseSize * globalSizeFactor;
            _camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, targetSize, Time.deltaTime * cameraSizeScaleSpeed);
        }
    }
}
