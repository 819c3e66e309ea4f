// Stand-in for the Unity engine: objects, components, transforms and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static void Destroy(Object target, float seconds = 0)
        {
            Engine.destroy(target, seconds);
        }

        /// <summary>Clones the object, its children and its components with their field values.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject copy = clone(original, parent);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject clone(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, active = original.active };
            RectTransform from = (RectTransform)original.transform, to = (RectTransform)copy.transform;
            to.parent = parent;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.rotation = from.rotation;
            to.sizeDelta = from.sizeDelta;
            foreach (Component c in original.components.Skip(1))
                copy.components.Add(c.clone(copy));
            foreach (Transform child in original.transform.children)
                clone(child.gameObject, to);
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool active = true;
        internal List<Component> components = new List<Component>();

        /// <summary>Joins the loaded scene; every object's transform is a RectTransform.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            components.Add(new RectTransform { gameObject = this });
            foreach (Type type in types)
                AddComponent(type);
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only the flag changes; Unity also calls OnEnable or OnDisable on the object's
            // behaviours.
            active = value;
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            // Unity calls Awake on a new behaviour at once; this stub does not.
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        /// <summary>Only an object that is active in the hierarchy is found.</summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag gives an empty array here, unlike Unity, which throws.
            return Engine.objects.Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component clone(GameObject owner)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            if (c is MonoBehaviour b)
                b.started = false;
            return c;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                // The local position is kept here, so the world position moves; Unity's parent
                // setter keeps the world position instead.
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>The parent's position plus the local position.</summary>
        public Vector3 position
        {
            // Unity also applies the parent's rotation and scale to the position.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void Translate(Vector3 translation)
        {
            localPosition += translation;
        }

        public void Rotate(float x, float y, float z)
        {
            rotation = Quaternion.Euler(rotation.eulerAngles + new Vector3(x, y, z));
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the body to its first yield now; the rest goes on frame by frame.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.startRoutine(this, routine);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
