// Stand-in for the game engine: the scene, its objects and components, and the frame loop.
// It is no rebuild of the engine; it holds only what the scripts, the start and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Networking;

namespace UnityEngine {

    // The stand-in's own driver: the start and the tests call it where the engine would run.
    public static class Engine {
        internal static List<GameObject> objects = new List<GameObject>();
        static List<GameObject> doomed = new List<GameObject>();
        static List<(MonoBehaviour owner, IEnumerator routine, int frame)> routines = new List<(MonoBehaviour, IEnumerator, int)>();
        static int frameCount;

        // One frame: Start on what has not started, then Update, then the coroutines;
        // what was destroyed goes at its end.
        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started && Runs(b)) Call(b, "Update");
            }
            foreach (var r in routines.ToList())
            {
                if (r.frame == frameCount) continue;
                routines.Remove(r);
                if (r.owner) Resume(r.owner, r.routine);
            }
            foreach (GameObject go in doomed.ToList()) Remove(go);
            doomed.Clear();
            Input.EndFrame();
        }

        // Clears the scene and the static state, as a new run of the engine would.
        public static void Reset()
        {
            objects.Clear();
            doomed.Clear();
            routines.Clear();
            frameCount = 0;
            Time.time = Time.deltaTime = 0;
            Input.Hold(new Dictionary<string, float>());
            Input.EndFrame();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            NetworkServer.active = false;
            NetworkManager.singleton = null;
        }

        static bool Runs(Behaviour b)
        {
            return b.enabled && b.gameObject.activeInHierarchy;
        }

        // What a script callback throws is logged and the frame goes on.
        static void Call(Component c, string method)
        {
            MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                m?.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        // Awake once, then OnEnable, each time a component becomes active.
        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (!(c is Behaviour b) || b.enabled) Call(c, "OnEnable");
        }

        // Runs a coroutine to its next yield; it goes on in the next frame.
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                if (routine.MoveNext()) routines.Add((owner, routine, frameCount));
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        internal static void Destroy(GameObject go)
        {
            doomed.Add(go);
        }

        static void Remove(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) Remove(child.gameObject);
            go.transform.SetParent(null);
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            objects.Remove(go);
        }
    }

    public class Object {
        internal bool destroyed;

        public string name { get; set; }

        // False for null or destroyed, as the engine's objects are.
        public static implicit operator bool(Object o)
        {
            return o != null && !o.destroyed;
        }

        // A GameObject goes with its children at the end of the frame.
        public static void Destroy(Object obj)
        {
            Engine.Destroy((GameObject)obj);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = original.Clone(null);
            clone.name = original.name + "(Clone)";
            clone.activeSelf = false;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.SetActive(true);
            return clone;
        }

        public static T[] FindObjectsOfType<T>()
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy)
            {
                foreach (Component c in Tree().ToList()) Engine.Wake(c);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        // A Transform added takes the place of the object's own, as a RectTransform does.
        void Attach(Component c)
        {
            c.gameObject = this;
            if (c is Transform t)
            {
                if (transform != null)
                {
                    t.SetParent(transform.parent);
                    t.localPosition = transform.localPosition;
                    t.localRotation = transform.localRotation;
                    foreach (Transform child in transform.children.ToArray()) child.SetParent(t);
                    transform.SetParent(null);
                    components.Remove(transform);
                }
                transform = t;
                components.Insert(0, t);
            }
            else components.Add(c);
        }

        // A copy with its children and components; the root's clone is not yet activated.
        internal GameObject Clone(Transform parent)
        {
            GameObject go = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            go.components = components.Select(c => c.CloneFor(go)).ToList();
            go.transform = (Transform)go.components[0];
            go.transform.children = new List<Transform>();
            go.transform.parent = null;
            go.transform.SetParent(parent);
            go.transform.localPosition = transform.localPosition;
            go.transform.localRotation = transform.localRotation;
            foreach (Transform child in transform.children) child.gameObject.Clone(go.transform);
            return go;
        }

        // Itself first, then its children depth first, active objects only.
        internal IEnumerable<Component> Tree()
        {
            if (!activeInHierarchy) return Enumerable.Empty<Component>();
            return components.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return Tree().OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return Tree().OfType<T>().ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        // Active objects only.
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

        // Field values are copied; the copy belongs to the clone and has not woken yet.
        internal Component CloneFor(GameObject go)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = go;
            c.awoken = c.started = false;
            return c;
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        // Runs to its first yield at once; `yield return null` waits one frame.
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(this, routine);
        }
    }

    public class Transform : Component {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        // Kept, not applied to children.
        public Vector3 localScale = Vector3.one;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get; internal set; }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        // In local space.
        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }

        public void LookAt(Transform target)
        {
            rotation = Quaternion.LookRotation(target.position - position);
        }

        // The world position and rotation stay.
        public void SetParent(Transform newParent)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = p;
            rotation = r;
        }
    }

    public class RectTransform : Transform {
    }
}
