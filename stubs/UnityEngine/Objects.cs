// Stand-in for the Unity engine: objects, components, the frame loop and scene loading, in their plainest
// working form. Holds the members that the game's scripts call, and what a host needs to drive them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(Object obj)
        {
            // Only GameObjects are removed, at the end of the frame. Destroying a component does
            // nothing here, while Unity removes it.
            if (obj is GameObject gameObject) Engine.destroyed.Add(gameObject);
        }

        /// <summary>
        /// The rotation is ignored and child objects are not copied, unlike Unity.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject;
            var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            foreach (var component in source.components.Skip(1)) copy.Add((Component)component.MemberwiseClone());
            copy.transform.position = position;
            return copy as T;
        }

        public override string ToString() => name;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Add(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only sets the flag: unlike in Unity, no OnEnable or OnDisable runs, and a first
        /// activation's Awake waits for the next frame.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (!Engine.loading && activeInHierarchy) (component as MonoBehaviour)?.Wake();
            return component;
        }

        /// <summary>
        /// A method that no behaviour has is skipped silently, whereas Unity's default SendMessage
        /// logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList()) behaviour.Call(methodName, value);
        }

        public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public override string ToString() => GetType().Name;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public override string ToString() => GetType().Name + (enabled ? "" : " (disabled)");
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void Wake()
        {
            if (!awoken) { awoken = true; Call("Awake"); }
        }

        // Calls a message method of any access; as in Unity, what it throws is logged and the game goes on.
        internal void Call(string method, object value = null)
        {
            var found = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { found?.Invoke(this, found.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        }

        /// <summary>
        /// Coroutines end only when their object leaves the scene, while Unity also stops them when
        /// the object is deactivated.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
    }

    public class Transform : Component
    {
        Vector3 local;
        Transform parentTransform;
        public Vector3 eulerAngles;
        public Vector3 forward = new Vector3(0, 0, 1);

        public Vector3 position
        {
            get => parentTransform == null ? local : parentTransform.position + local;
            set => local = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set { var kept = position; parentTransform = value; position = kept; }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));
        /// <summary>
        /// Only adds up Euler angles; forward and child positions do not follow, as they would in
        /// Unity.
        /// </summary>
        public void Rotate(Vector3 eulers) => eulerAngles += eulers;
        public override string ToString() => $"at {position} turned {eulerAngles}" + (parent == null ? "" : " on " + parent.gameObject.name);
    }

    // The host's side: the scene's objects and the frame, in Unity's order.
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float at)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();
        internal static bool loading;
        static float time;

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) coroutines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        public static void Frame()
        {
            time += Time.deltaTime;
            foreach (var b in Behaviours().Where(b => !b.started)) { b.Wake(); b.started = true; b.Call("Start"); }
            foreach (var b in Behaviours().Where(b => b.started)) b.Call("Update");
            foreach (var c in coroutines.Where(c => time >= c.at).ToList()) { coroutines.Remove(c); Resume(c.owner, c.routine); }
            foreach (var b in Behaviours().Where(b => b.started)) b.Call("LateUpdate");
            objects.RemoveAll(destroyed.Contains);
            destroyed.Clear();
            Input.down.Clear();
            if (SceneManager.pending != null) Load();
            coroutines.RemoveAll(c => !objects.Contains(c.owner.gameObject));
        }

        static void Load()
        {
            objects.Clear();
            loading = true;
            SceneManager.builders[SceneManager.loaded = SceneManager.pending]();
            SceneManager.pending = null;
            loading = false;
            foreach (var o in objects.Where(o => o.activeInHierarchy).ToList())
                foreach (var b in o.components.OfType<MonoBehaviour>()) b.Wake();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        public static string loaded;
        internal static string pending;

        public static void LoadScene(string sceneName) => pending = sceneName;
    }
}
