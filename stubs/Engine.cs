// Stand-in for the Unity engine: the scene's objects and components, and the frame loop that the
// host (example/) runs in the Unity player's place. Only what the game, the example and the tests use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object equals null and is false, as in Unity.
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
            {
                return !a && !b;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return this == (other as Object);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj)
            {
                Host.pendingDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj)
            {
                return;
            }
            // Only a GameObject can be destroyed here: a component passed in fails the cast and
            // throws InvalidCastException, while Unity removes just that component.
            GameObject gameObject = (GameObject)obj;
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                DestroyImmediate(child.gameObject);
            }
            foreach (Component component in gameObject.components)
            {
                if (component is MonoBehaviour)
                {
                    Host.Call((MonoBehaviour)component, "OnDestroy");
                }
                component.destroyed = true;
            }
            gameObject.components.Clear();
            gameObject.destroyed = true;
            gameObject.transform.SetParent(null);
        }

        // Copies a prefab or an object, with its components and children, into the scene.
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)(Object)Copy(original as GameObject);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // The rotation argument is ignored here; Unity sets the copy's rotation.
            GameObject copy = Copy(original as GameObject);
            copy.transform.position = position;
            return (T)(Object)copy;
        }

        private static GameObject Copy(GameObject original)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.components.Clear();
            foreach (Component component in original.components)
            {
                // MemberwiseClone copies fields shallowly, so a list or array field is shared by
                // original and copy, whereas Unity gives the copy its own copies of serialized
                // arrays and lists. The copy's behaviours also get no Awake here.
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                if (clone is MonoBehaviour)
                {
                    ((MonoBehaviour)clone).started = false;
                }
            }
            copy.transform = copy.GetComponent<Transform>();
            copy.transform.children = new List<Transform>();
            copy.transform.parentTransform = null;
            copy.SetActive(original.activeSelf);
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject).transform.SetParent(copy.transform);
            }
            return copy;
        }

        // Components of type T on the active objects of the scene.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject gameObject in Host.ActiveObjects())
            {
                found.AddRange(gameObject.GetComponents<T>());
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public static void print(object message)
        {
            Console.WriteLine(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Host.StartCoroutine(this, routine);
            return new Coroutine();
        }
    }

    public class Coroutine
    {
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        private bool active = true;

        // Every object has a RectTransform here, so UI code finds one wherever it looks.
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
            Host.roots.Add(this);
        }

        /// <summary>
        /// No Awake or OnEnable runs when a component is added here, unlike Unity, which calls them
        /// at once on an active object; Start comes only on the next RunFrame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.name = name;
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            T[] found = GetComponents<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component component in components)
            {
                if (component is T)
                {
                    found.Add((T)(object)component);
                }
            }
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>(GetComponents<T>());
            foreach (Transform child in transform.children)
            {
                found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            }
            return found.ToArray();
        }

        public void SetActive(bool value)
        {
            // Activating or deactivating calls no OnEnable or OnDisable here, unlike Unity.
            active = value;
        }

        public bool activeSelf
        {
            get { return active; }
        }

        // Calls the named method, private ones included, on every behaviour of this object.
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour)
                {
                    received |= Host.Call((MonoBehaviour)component, methodName, value);
                }
            }
            if (!received)
            {
                Console.WriteLine("SendMessage " + methodName + " has no receiver on " + name);
            }
        }

        /// <summary>
        /// Only the name is compared here, so a path such as "Canvas/mainUi" matches nothing, while
        /// Unity's Find follows a path with slashes.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject gameObject in Host.ActiveObjects())
            {
                if (gameObject.name == name)
                {
                    return gameObject;
                }
            }
            return null;
        }
    }

    // This stand-in keeps no transform maths: position and localPosition are one value.
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Vector3 position
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            Host.roots.Remove(gameObject);
            parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            else if (!gameObject.destroyed)
            {
                Host.roots.Add(gameObject);
            }
        }
    }

    public class RectTransform : Transform
    {
    }

    // The host's side: what the Unity player does around the scripts.
    public static class Host
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static Vector3 pressPosition;
        internal static bool pressed;
        internal static string sceneName;
        internal static bool loadPending;
        private static Action sceneBuilder;
        private static List<Routine> routines = new List<Routine>();
        private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float resumeAt;
        }

        // Loads a scene at once through its builder, which SceneManager.LoadScene then reuses.
        public static void LoadScene(string name, Action builder)
        {
            sceneBuilder = builder;
            sceneName = name;
            Load();
        }

        // Takes a built object out of the scene: it becomes a prefab, on which nothing runs.
        public static void Prefab(GameObject gameObject)
        {
            roots.Remove(gameObject);
        }

        // A press at a screen pixel (origin bottom left), seen by the next frame.
        public static void Press(float x, float y)
        {
            pressPosition = new Vector3(x, y, 0f);
            pressed = true;
        }

        // Whether a coroutine waits, a tween runs or a scene load is pending.
        public static bool Busy
        {
            get { return routines.Count > 0 || LeanTween.Running || loadPending; }
        }

        /// <summary>
        /// Here a frame runs Start, Update, coroutines and then OnGUI once. Unity also calls Awake
        /// and LateUpdate, which never run here, and calls OnGUI several times a frame, once per
        /// GUI event.
        /// </summary>
        public static void RunFrame(float seconds)
        {
            Time.deltaTime = seconds;
            Time.time += seconds;
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in ActiveObjects())
            {
                behaviours.AddRange(gameObject.GetComponents<MonoBehaviour>());
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour)
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.owner)
                {
                    routines.Remove(routine);
                }
                else if (Time.time >= routine.resumeAt && !Step(routine))
                {
                    routines.Remove(routine);
                }
            }
            LeanTween.Update(seconds);
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour)
                {
                    Call(behaviour, "OnGUI");
                }
            }
            pressed = false;
            foreach (Object obj in pendingDestroy.ToArray())
            {
                Object.DestroyImmediate(obj);
            }
            pendingDestroy.Clear();
            if (loadPending)
            {
                Load();
            }
        }

        internal static void Load()
        {
            foreach (GameObject root in roots.ToArray())
            {
                Object.DestroyImmediate(root);
            }
            routines.Clear();
            pendingDestroy.Clear();
            pressed = false;
            loadPending = false;
            sceneBuilder();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine();
            routine.owner = owner;
            routine.body = body;
            if (Step(routine))
            {
                routines.Add(routine);
            }
        }

        private static bool Step(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                return false;
            }
            // Any yielded value other than WaitForSeconds, a nested coroutine included, resumes
            // next frame here, whereas Unity waits for a yielded coroutine to finish.
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            routine.resumeAt = Time.time + (wait != null ? wait.seconds : 0f);
            return true;
        }

        internal static List<GameObject> ActiveObjects()
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                AddActive(root, found);
            }
            return found;
        }

        private static void AddActive(GameObject gameObject, List<GameObject> found)
        {
            if (gameObject.activeSelf)
            {
                found.Add(gameObject);
                foreach (Transform child in gameObject.transform.children)
                {
                    AddActive(child.gameObject, found);
                }
            }
        }

        // Calls a message of the behaviour, private or public, if it has one.
        internal static bool Call(MonoBehaviour behaviour, string name, params object[] args)
        {
            string key = behaviour.GetType().FullName + "." + name;
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[key] = method;
            }
            if (method == null)
            {
                return false;
            }
            method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            Scene scene = new Scene();
            scene.name = Host.sceneName;
            return scene;
        }

        // The scene is destroyed and rebuilt at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            Host.sceneName = sceneName;
            Host.loadPending = true;
        }
    }
}
