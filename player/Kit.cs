// What a Unity scene file holds, written as code: objects with their names, tags, sizes, activity,
// components and serialized references, and blank placeholder art that carries a name.
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    static class Kit
    {
        /// <summary>
        /// An object at a local position with a size; every object has a RectTransform.
        /// </summary>
        public static GameObject Node(string name, Transform parent, float x = 0, float y = 0, float width = 100, float height = 100)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent);
            go.transform.localPosition = new Vector3(x, y, 0);
            ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
            return go;
        }

        /// <summary>
        /// Adds a component and sets its serialized fields, private ones included.
        /// </summary>
        public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
        {
            T component = go.AddComponent<T>();
            foreach (var (field, value) in fields) Host.Set(component, field, value);
            return component;
        }

        public static Text Label(string name, Transform parent, string text = "", float x = 0, float y = 0)
        {
            Text label = Node(name, parent, x, y, 300, 40).AddComponent<Text>();
            label.text = text;
            return label;
        }

        public static Image Picture(string name, Transform parent, string sprite = null, float x = 0, float y = 0, float size = 100)
        {
            Image image = Node(name, parent, x, y, size, size).AddComponent<Image>();
            if (sprite != null) image.sprite = new Sprite(sprite);
            return image;
        }

        public static T Button<T>(string name, Transform parent, float x = 0, float y = 0) where T : SimpleButton
        {
            GameObject go = Node(name, parent, x, y, 200, 60);
            go.AddComponent<Image>();
            return go.AddComponent<T>();
        }

        public static SimpleButton Button(string name, Transform parent, float x = 0, float y = 0, GameObject opens = null, GameObject closes = null)
        {
            SimpleButton button = Button<SimpleButton>(name, parent, x, y);
            if (opens != null) button.activateOnRelease = new[] { opens };
            if (closes != null) button.deactivateOnRelease = new[] { closes };
            return button;
        }

        public static InputField Field(string name, Transform parent, float x = 0, float y = 0)
        {
            return Node(name, parent, x, y, 400, 60).AddComponent<InputField>();
        }

        /// <summary>
        /// A menu of the launcher, with its status text, inactive until a state shows it.
        /// </summary>
        public static T Menu<T>(string name, Transform parent) where T : BaseMenu
        {
            GameObject go = Node(name, parent, 360, 640, 720, 1280);
            T menu = Add<T>(go, ("statusText", Label("statusText", go.transform, "", 0, -500)));
            go.SetActive(false);
            return menu;
        }

        public static GameObject Hidden(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        public static GameObject Prefab(GameObject go)
        {
            Host.MakePrefab(go);
            return go;
        }

        public static Color Rgb(float r, float g, float b) => new Color(r, g, b, 1);
    }
}
