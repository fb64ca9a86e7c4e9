// Stand-in for UnityEngine's RectTransform (a Transform with stored UI rectangle values; no layout).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        internal RectTransform()
        {
        }
    }
}
