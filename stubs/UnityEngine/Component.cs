// Stand-in for the Unity engine (not Unity itself): components, scripts and the plain assets they
// point at. Scripts' Awake, Start, Update, FixedUpdate and OnTriggerEnter are called by name, as
// Unity does, private ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public T GetComponentInParent<T>()
        {
            for (Transform up = transform; up != null; up = up.parent)
            {
                T component = up.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal bool running => !destroyed && enabled && gameObject.live;

        /// <summary>Runs the routine to its first yield at once; the frames resume it.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(new Engine.Routine { owner = this, steps = routine });
        }

        internal void Call(string method, params object[] args)
        {
            if (!methods.TryGetValue((GetType(), method), out MethodInfo found))
            {
                for (Type type = GetType(); found == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    found = type.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                }
                methods[(GetType(), method)] = found;
            }
            found?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain world position: moving a parent leaves its children where they are, unlike
        /// Unity, where children follow.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Only Play sets this and nothing here clears it, unlike Unity, where it turns false once
        /// playback ends.
        /// </summary>
        public bool isPlaying;

        public void Play() => isPlaying = true;
    }

    public class Material : Object { }

    public class Texture : Object { }
}
