// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform): only the members that Jelly's scripts call, plus what the player needs to
// build a scene. The lifecycle behind them is in Host.cs.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; } = string.Empty;

        /// <summary>
        /// As in Unity, a destroyed object compares equal to null and is false as a bool.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = a is null || a.destroyed;
            bool bIsNull = b is null || b.destroyed;
            if (aIsNull || bIsNull)
            {
                return aIsNull && bIsNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other is null && this == null;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj)
        {
            Host.Destroy(obj);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Host.Instantiate(original, parent, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // The rotation argument is ignored in this stub, unlike Unity, which gives the copy
            // that rotation.
            return Host.Instantiate(original, null, position);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            // Rotation is ignored here as well.
            return Host.Instantiate(original, parent, position);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly RectTransform rectTransform;
        internal bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub, whereas Unity's constructor adds a
            // plain Transform.
            rectTransform = new RectTransform();
            rectTransform.go = this;
            Host.Created(this);
        }

        public Transform transform => rectTransform;

        public string tag { get; set; } = "Untagged";

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (rectTransform.parentTransform is null || rectTransform.parentTransform.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            Host.SetActive(this, value);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)Host.AddComponent(this, typeof(T));
        }

        public T GetComponent<T>()
        {
            if (rectTransform is T t)
            {
                return t;
            }
            foreach (Component component in components)
            {
                if (component is T found && !component.destroyed)
                {
                    return found;
                }
            }
            return default;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Host.FindWithTag(tag);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, enableSent, started;

        public GameObject gameObject => go;

        public Transform transform => go.rectTransform;

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                Host.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            Host.Invoke(this, methodName, time);
        }
    }

    /// <summary>
    /// World position is the parent's position plus the local one: the scenes here have no rotated or
    /// scaled parents that would change it.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get; set; }

        public Vector3 localEulerAngles { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        public Vector3 eulerAngles
        {
            // Parent and child angles are added per axis and not wrapped to 0–360, unlike Unity,
            // which composes the rotations.
            get => parentTransform is null ? localEulerAngles : parentTransform.eulerAngles + localEulerAngles;
            set => localEulerAngles = parentTransform is null ? value : value - parentTransform.eulerAngles;
        }

        public Quaternion localRotation
        {
            get => Quaternion.Euler(localEulerAngles.x, localEulerAngles.y, localEulerAngles.z);
            set => localEulerAngles = value.euler;
        }

        public Transform parent => parentTransform;

        public void SetParent(Transform parent)
        {
            Host.SetParent(this, parent);
        }

        public void SetAsLastSibling()
        {
            // A root transform stays where it is here, while Unity moves it to the end of the
            // scene's root order.
            List<Transform> siblings = parentTransform is null ? null : parentTransform.children;
            if (siblings != null && siblings.Remove(this))
            {
                siblings.Add(this);
            }
        }

        public IEnumerator GetEnumerator()
        {
            // Walks a copy of the children, so changes made during the loop don't alter what is
            // visited; Unity reads the live child list by index.
            return new List<Transform>(children).GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// The rectangle's size; it is centred on the position, as with Unity's default pivot.
        /// </summary>
        public Vector2 sizeDelta;

        /// <summary>
        /// Bottom-left, top-left, top-right, bottom-right, as Unity gives them.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            // The object's own scale and rotation are ignored here, unlike in Unity.
            Vector3 center = position;
            float halfWidth = sizeDelta.x / 2, halfHeight = sizeDelta.y / 2;
            fourCornersArray[0] = new Vector3(center.x - halfWidth, center.y - halfHeight, center.z);
            fourCornersArray[1] = new Vector3(center.x - halfWidth, center.y + halfHeight, center.z);
            fourCornersArray[2] = new Vector3(center.x + halfWidth, center.y + halfHeight, center.z);
            fourCornersArray[3] = new Vector3(center.x + halfWidth, center.y - halfHeight, center.z);
        }
    }
}
