// Stand-in for the Unity engine (not Unity itself): Object and GameObject, with Unity's rules that a
// destroyed object equals null, an object is live only while it and all its parents are active,
// and Instantiate copies an object with its children and components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed, kept;

        static bool Alive(Object o) => (object)o != null && !o.destroyed;

        public static bool operator ==(Object a, Object b) => Alive(a) ? (object)a == (object)b : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Removes the object at once, unlike Unity, which destroys it after the current Update
        /// loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.Remove();
            }
            else if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
        }

        /// <summary>
        /// Copies the object, its children and components at the root. Public fields are copied,
        /// lists into new lists, and references to the original's own parts point at the copy's.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<object, object>();
            GameObject copy = CopyTree(original, copies);
            Vector3 shift = position - original.transform.position;
            foreach (var pair in copies)
            {
                if (pair.Key is Transform transform)
                {
                    ((Transform)pair.Value).position = transform.position + shift;
                }
                else if (pair.Key is Component component)
                {
                    CopyFields(component, pair.Value, copies);
                }
            }
            copy.Awaken();
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<object, object> copies)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                copies[component] = copy.Attach(component.GetType());
            }
            foreach (Transform child in original.transform.children)
            {
                CopyTree(child.gameObject, copies).transform.parent = copy.transform;
            }
            return copy;
        }

        static void CopyFields(object original, object copy, Dictionary<object, object> copies)
        {
            foreach (FieldInfo field in original.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = field.GetValue(original);
                if (value is IList list && !(value is Array))
                {
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(CopyOf(item, copies));
                    }
                    value = newList;
                }
                field.SetValue(copy, CopyOf(value, copies));
            }
        }

        static object CopyOf(object value, Dictionary<object, object> copies)
        {
            return value != null && copies.TryGetValue(value, out object copy) ? copy : value;
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is taken as a tag, unlike Unity, which throws when a tag is not defined in
        /// the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = (Transform)Attach(typeof(Transform));
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;

        internal bool live => active && !destroyed && (transform.parent == null || transform.parent.gameObject.live);

        /// <summary>
        /// No OnEnable or OnDisable is called here, unlike Unity, which calls them when an object
        /// is activated or deactivated.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            Awaken();
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Attach(typeof(T));
            Awaken();
            return component;
        }

        internal Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>Calls Awake once on each script of a live object and its children.</summary>
        internal void Awaken()
        {
            if (!live)
            {
                return;
            }
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().Where(s => !s.awoken).ToList())
            {
                script.awoken = true;
                script.Call("Awake");
            }
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Awaken();
            }
        }

        internal void Remove()
        {
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Remove();
            }
            transform.parent = null;
            Engine.objects.Remove(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Depth first over this object and its children, live ones only.</summary>
        public T GetComponentInChildren<T>()
        {
            if (!live)
            {
                return default;
            }
            return components.OfType<T>().Concat(transform.children.Select(c => c.gameObject.GetComponentInChildren<T>())).FirstOrDefault(c => c != null);
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.live && o.tag == tag).ToArray();

        /// <summary>Calls the method on every script of this object, as a UI button delivers a click.</summary>
        public void SendMessage(string methodName)
        {
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
            {
                script.Call(methodName);
            }
        }
    }
}
