/*
 * Trigger box in front of an obstacle car that honks at the player. `Awake` adds a small trigger
 * box, `OnEnable` re-tags it and re-enables it, and `Init` pushes it forward by the sprite height.
 * When the player's collider is solid, `Interact` disables the box, waits 0.1 s, then plays the
 * horn sound and effect if the owner is alive. `OnDispose` removes the effect.
 */
using System.Collections;
using UnityEngine;

namespace PrireRel
{
    //Horn collider detects collision with player
    public class HornCollider : MonoBehaviour
    {
        public ObstacleCar owner;
        private BoxCollider2D box2d;
        private GameObject hornEffect;

        internal  ObstacleCar _owner;

        /// <summary>
        /// When added with `AddComponent` at runtime, `Awake` runs immediately, so `box2d` exists
        /// before `Init` is called.
        /// </summary>
        private void Awake()
        {
            box2d = gameObject.AddComponent<BoxCollider2D>();
            box2d.size = new Vector2(0.5f, 0.3f);
            box2d.offset = Vector2.up * 0.5f;
            box2d.isTrigger = true;
        }

        private void OnEnable()
        {
            gameObject.tag = "Horn";
            // Resets rotation to identity on each enable.
            transform.rotation = new Quaternion();
            box2d.enabled = true;
        }

        /// <summary>
        /// Returns whether a honk was started. A player collider that is a trigger gets no honk.
        /// </summary>
        internal bool Interact(PlayerCar playerCar)
        {
            if (!playerCar.CarCollider.isTrigger)
            {
                StartCoroutine(DoInteract());
                return true;
            }
            return false;
        }
        private IEnumerator DoInteract()
        {
            // The box stays off until the next `OnEnable`, so one car honks at most once per
            // activation.
            box2d.enabled = false;
            yield return new WaitForSeconds(0.1f);

            if (_owner.IsAlive)
            {
                SoundManager.GetInstance.PlayHornSound();
                
                if(VFXManager.HasInstance)
                {
                   VFXManager vfx = VFXManager.GetInstance;
                    if (vfx)
                    {
                        hornEffect = vfx.DisplayHornVFX(this);
                    }   
                }
                else
                {
                    Debug.LogWarning("Missing horn VFX controller");
                }
            }
        }

        internal void OnDispose()
        {
            if(hornEffect)
            {
                Destroy(hornEffect);
            }
            hornEffect = null;
        }

        /// <summary>
        /// Offset y equals the sprite height for oncoming cars and 60% of it otherwise, e.g. height
        /// 2 gives 2 or 1.2. If reading the view fails, the error is logged and the offset kept.
        /// </summary>
        internal void Init(ObstacleCar obstacleCar)
        {
            var offset = box2d.offset;
            _owner = obstacleCar;
            try
            {
                offset.y = obstacleCar.MyCarView._spriteRenderer.bounds.size.y;
                if (obstacleCar.CarMotor.DirectionOppositePlayer)
                {
                    offset.y *= 1f;
                }
                else
                {
                    offset.y *= 0.6f;
                }
                box2d.offset = offset;
            }
            catch(System.Exception ex)
            {
                Debug.LogError("error " + ex.ToString());
            }
        }
    }
}
