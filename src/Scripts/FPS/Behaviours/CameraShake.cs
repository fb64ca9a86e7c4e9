/*
 * Shakes the object's local position on x and y for crashShakeTime seconds after each crash call,
 * with fading strength.
 */
using UnityEngine;

namespace PrireRel.Manager
{
    /// <summary>
    /// Shakes its object (the main camera) around its local position
    /// </summary>
    public class CameraShake : UnitySingleton<CameraShake>
    {
        public float crashShakeTime = 0.3f;
        public float crashShakePower = 0.2f;

        private float _shakeTimeLeft;
        private Vector3 _shakeOffset;

        public void PlayCrashShake()
        {
            _shakeTimeLeft = crashShakeTime;
        }

        private void LateUpdate()
        {
            // Removing last frame's offset first stops the shake from drifting the camera.
            transform.localPosition -= _shakeOffset;
            _shakeOffset = Vector3.zero;

            if (_shakeTimeLeft > 0)
            {
                _shakeTimeLeft -= Time.deltaTime;
                // Fades linearly: 0.15 s left of 0.3 gives 0.2 × 0.5 = 0.1 at most.
                float power = crashShakePower * Mathf.Clamp01(_shakeTimeLeft / crashShakeTime);
                _shakeOffset = new Vector3(Random.Range(-power, power), Random.Range(-power, power), 0f);
                transform.localPosition += _shakeOffset;
            }
        }
    }
}
