using UnityEngine;

namespace PrireRel.Visuals
{
    /// <summary>
    /// Glow sprite of a car, matching the car's sprite and drawn just below the car view it is a child of
    /// </summary>
    public class CarGlow : MonoBehaviour
    {
        private SpriteRenderer _spriteRenderer;

        public void Init()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            SpriteRenderer carRenderer = transform.parent.GetComponent<SpriteRenderer>();
            _spriteRenderer.sortingOrder = carRenderer.sortingOrder - 1;
        }

        public void Activate(Sprite sprite)
        {
            _spriteRenderer.sprite = sprite;
        }
    }
}
