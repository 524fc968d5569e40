// Stand-in for the Unity engine (UnityEngine), written from the scripts' calls: only the members that
// they and the start use. Engine holds the loaded scene and runs its frames; no rendering.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Copies every GameObject and component of the prefab's hierarchy field by field; references
        /// into the prefab, delegates of its events too, point at the matching copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            // Here the clone keeps the prefab's name, its scripts get no Awake, and the rotation
            // is ignored; Unity appends (Clone) to the name and calls Awake at once.
            Dictionary<object, object> copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Object> originals = original.Tree().SelectMany(g => g.components.Prepend<Object>(g)).ToList();
            foreach (Object item in originals)
            {
                copies[item] = RuntimeHelpers.GetUninitializedObject(item.GetType());
            }
            foreach (Object item in originals)
            {
                CopyFields(item, copies[item], copies);
            }
            GameObject clone = (GameObject)copies[original];
            clone.transform.SetParent(parent);
            clone.transform.position = position;
            Engine.scene.AddRange(clone.Tree());
            return clone;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> copies)
        {
            for (System.Type type = from.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(to, Copy(field.GetValue(from), copies));
                }
            }
        }

        static object Copy(object value, Dictionary<object, object> copies)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (copies.TryGetValue(value, out object copy))
            {
                return copy;
            }
            if (value is Object)
            {
                return value;
            }
            if (value is System.Delegate calls)
            {
                // Listeners added with AddListener are copied here and pointed at the clone's
                // scripts; Unity copies only listeners saved with the prefab, not ones added at
                // runtime.
                return System.Delegate.Combine(calls.GetInvocationList().Select(call => call.Target != null && copies.TryGetValue(call.Target, out object target) ? System.Delegate.CreateDelegate(call.GetType(), target, call.Method) : call).ToArray());
            }
            if (value is System.Array array)
            {
                System.Array arrayCopy = (System.Array)array.Clone();
                copies[value] = arrayCopy;
                for (int i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(Copy(array.GetValue(i), copies), i);
                }
                return arrayCopy;
            }
            copy = RuntimeHelpers.GetUninitializedObject(value.GetType());
            copies[value] = copy;
            CopyFields(value, copy, copies);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        bool active = true;

        /// <summary>A new GameObject joins the loaded scene, with a RectTransform as in a UI.</summary>
        public GameObject(string name)
        {
            this.name = name;
            // Unity gives a new GameObject a plain Transform, not a RectTransform.
            AddComponent<RectTransform>();
            Engine.scene.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is called here, unlike Unity.
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake and OnEnable are not called on adding here; Unity calls them at once on an
            // active object.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        internal IEnumerable<GameObject> Tree()
        {
            return transform.children.SelectMany(child => child.gameObject.Tree()).Prepend(this);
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

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public int childCount => children.Count;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            this.parent?.children.Remove(this);
            // The local position is kept here; Unity's SetParent with one argument keeps the world
            // position and changes the local one.
            this.parent = parent;
            parent?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(string methodName)
        {
            Coroutine coroutine = new Coroutine { methodName = methodName, routine = (IEnumerator)Engine.Call(this, methodName) };
            if (coroutine.Step())
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public void StopCoroutine(string methodName)
        {
            coroutines.RemoveAll(coroutine => coroutine.methodName == methodName);
        }

        internal void RunCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (Engine.time >= coroutine.resumeAt && !coroutine.Step())
                {
                    coroutines.Remove(coroutine);
                }
            }
        }
    }

    public class Coroutine
    {
        internal string methodName;
        internal IEnumerator routine;
        internal float resumeAt;

        /// <summary>Runs the routine to its next yield; false once it has ended.</summary>
        internal bool Step()
        {
            if (!routine.MoveNext())
            {
                return false;
            }
            // Time moves only through Engine.Wait, so a WaitForSeconds ends only after a wait
            // line; in Unity it passes with the game clock.
            resumeAt = Engine.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
    }

    /// <summary>
    /// The host's part of the engine, driven by the start: scene loading, frames, time and keys.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static float time;
        static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        /// <summary>What builds each scene, by name; the start registers them.</summary>
        public static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
        public static string loadingScene { get; private set; }

        public static void LoadScene(string sceneName)
        {
            loadingScene = sceneName;
        }

        public static void Wait(float seconds)
        {
            time += seconds;
        }

        public static void Frame()
        {
            if (loadingScene != null)
            {
                scene.Clear();
                contacts.Clear();
                string sceneName = loadingScene;
                loadingScene = null;
                scenes[sceneName]();
            }
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && b.isActiveAndEnabled))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.started && b.isActiveAndEnabled))
            {
                Call(behaviour, "Update");
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                behaviour.RunCoroutines();
            }
            Triggers();
            Input.keys.Clear();
        }

        /// <summary>
        /// Each box that now overlaps a box it did not overlap in the last step gets OnTriggerEnter2D;
        /// all new contacts are gathered before any is called. Touching edges don't overlap.
        /// </summary>
        static void Triggers()
        {
            BoxCollider2D[] boxes = Object.FindObjectsOfType<BoxCollider2D>().Where(box => box.enabled).ToArray();
            HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Length; i++)
            {
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    Vector3 distance = boxes[i].transform.position - boxes[j].transform.position;
                    // Any two enabled boxes count here. Unity sends trigger messages only when one
                    // of the two is a trigger and one has a Rigidbody2D, and it also sends
                    // OnTriggerStay2D and OnTriggerExit2D.
                    if (System.Math.Abs(distance.x) * 2 < boxes[i].size.x + boxes[j].size.x && System.Math.Abs(distance.y) * 2 < boxes[i].size.y + boxes[j].size.y)
                    {
                        now.Add((boxes[i], boxes[j]));
                    }
                }
            }
            foreach ((BoxCollider2D a, BoxCollider2D b) in now.Except(contacts).ToArray())
            {
                SendMessage(a.gameObject, "OnTriggerEnter2D", b);
                SendMessage(b.gameObject, "OnTriggerEnter2D", a);
            }
            contacts = now.Where(pair => pair.Item1.isActiveAndEnabled && pair.Item2.isActiveAndEnabled).ToHashSet();
        }

        static void SendMessage(GameObject target, string methodName, object value)
        {
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>())
            {
                Call(behaviour, methodName, value);
            }
        }

        /// <summary>Calls the named method of the script, private too, when it has one.</summary>
        internal static object Call(object target, string methodName, params object[] args)
        {
            MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return assets.TryGetValue(path, out Object asset) ? asset as T : null;
        }

        /// <summary>The start's part: the asset leaves the scene and is kept under its path.</summary>
        public static void Register(string path, GameObject asset)
        {
            foreach (GameObject item in asset.Tree())
            {
                Engine.scene.Remove(item);
            }
            assets[path] = asset;
        }
    }

    public enum KeyCode { A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        /// <summary>The start's part: the key reads as pressed during the next frame.</summary>
        public static void Press(KeyCode key)
        {
            keys.Add(key);
        }
    }

    public enum FullScreenMode { Windowed }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static FullScreenMode fullScreenMode { get; private set; }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SerializeField : System.Attribute
    {
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Vector4
    {
        public float x, y, z, w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public static Color white => new Vector4(1, 1, 1, 1);

        public static implicit operator Color(Vector4 v) => new Color { r = v.x, g = v.y, b = v.z, a = v.w };

        /// <summary>
        /// Unity writes a colour as RGBA with three decimals each, not in this form.
        /// </summary>
        public override string ToString() => $"({r}, {g}, {b}, {a})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }
}
