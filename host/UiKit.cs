using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // UI pieces as the editor lays them out: objects with a RectTransform, blank art, empty texts.
    public static class UiKit
    {
        public static GameObject Go(string name, Transform parent, bool active = true)
        {
            var go = Build.Go(name, parent, active);
            go.AddComponent<RectTransform>();
            return go;
        }

        public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
        {
            return Go(name, parent, active).AddComponent<T>();
        }

        public static RectTransform Rect(string name, Transform parent, bool active = true)
        {
            return (RectTransform)Go(name, parent, active).transform;
        }

        public static Text Text(string name, Transform parent, string text = "", bool active = true)
        {
            var label = Add<Text>(name, parent, active);
            label.text = text;
            return label;
        }

        public static Image Image(string name, Transform parent, bool active = true)
        {
            var image = Add<Image>(name, parent, active);
            image.sprite = Build.Sprite;
            return image;
        }

        // A clickable object: Image and Button (and T, when it is a button script).
        public static Button Button(string name, Transform parent, bool active = true)
        {
            var go = Go(name, parent, active);
            go.AddComponent<Image>().sprite = Build.Sprite;
            return go.AddComponent<Button>();
        }

        public static T Button<T>(string name, Transform parent, bool active = true) where T : Component
        {
            return Button(name, parent, active).gameObject.AddComponent<T>();
        }

        // An EasyTween on go animating go itself; it starts closed.
        public static EasyTween Tween(GameObject go)
        {
            return go.AddComponent<EasyTween>();
        }

        // An AudioSource on its own object.
        public static AudioSource Sound(string name, Transform parent)
        {
            return Build.Add<AudioSource>(name, parent);
        }
    }
}
