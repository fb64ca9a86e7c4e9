// Stand-in for UnityEngine.UI's Image (stores its sprite and fill amount).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField]
        Sprite _sprite;
        [SerializeField]
        float _fillAmount = 1f;

        public Sprite sprite
        {
            get { return _sprite; }
            // Stores only; Unity's setter also redraws.
            set { _sprite = value; }
        }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }
}
