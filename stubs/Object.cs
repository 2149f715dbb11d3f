// Stand-in for the Unity engine, which cannot run here: the object model, the transform hierarchy
// and the host's frame loop, doing only what the game's scripts, the example and the tests call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        public static GameObject Instantiate(GameObject original) => Instantiate(original, null, false);

        public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays)
        {
            GameObject copy = original.CloneTree();
            copy.name += "(Clone)";
            copy.transform.SetParent(parent, worldPositionStays);
            copy.Wake();
            return copy;
        }

        /// <summary>Removes a game object or component at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj && !Host.pendingDestroys.Contains(obj)) Host.pendingDestroys.Add(obj);
        }

        public static T[] FindObjectsOfType<T>() =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public string tag = "Untagged";
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            Wake();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);

        /// <summary>
        /// Every child is walked whatever its active state, unlike Unity, whose
        /// GetComponentsInChildren without an argument skips components on inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>() =>
            components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Wake();
            return component;
        }

        /// <summary>Calls Awake once on each behaviour that is active in the hierarchy, here and below.</summary>
        internal void Wake()
        {
            if (!activeInHierarchy) return;
            // Because of that, Wake also awakens behaviours on inactive children of an active
            // object, where Unity waits until their own object becomes active.
            foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>().Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                behaviour.Call("Awake");
            }
        }

        internal GameObject CloneTree()
        {
            // The memberwise copies share each reference field with the original, so a field that
            // pointed into the source tree still points there; Unity's Instantiate remaps such
            // references to the new copies.
            GameObject copy = (GameObject)MemberwiseClone();
            copy.components = components.Select(c => c.CloneTo(copy)).ToList();
            copy.transform = copy.GetComponent<Transform>();
            all.Add(copy);
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneTree().transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        internal void Remove()
        {
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Remove();
            transform.SetParent(null, false);
            all.Remove(this);
            destroyed = true;
            foreach (Component component in components) component.destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        internal virtual Component CloneTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>Runs the coroutine to its first yield now, and the rest as the host's frames come due.</summary>
        public void StartCoroutine(IEnumerator routine) => Host.Step(new Host.Coroutine { owner = this, routine = routine });

        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);

        internal override Component CloneTo(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.CloneTo(owner);
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    /// <summary>The host's side of the engine: the scene's frame loop.</summary>
    public static class Host
    {
        internal class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float resumeAt;
        }

        static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> pendingDestroys = new List<Object>();

        /// <summary>Runs one frame: Starts, Updates, due coroutines, pending destroys, then clears the frame's input.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour behaviour in Live().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in Live().Where(b => b.started)) behaviour.Call("Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy) coroutines.Remove(coroutine);
                else if (Time.time >= coroutine.resumeAt) Step(coroutine);
            }
            foreach (Object obj in pendingDestroys.ToArray())
            {
                if (obj is GameObject gameObject) gameObject.Remove();
                else if (obj is Component component && component.gameObject.components.Remove(component)) component.destroyed = true;
            }
            pendingDestroys.Clear();
            Input.Clear();
        }

        /// <summary>Empties the scene and sets the clock back to zero.</summary>
        public static void Reset()
        {
            GameObject.all.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            Time.time = 0;
            Input.Clear();
        }

        static IEnumerable<MonoBehaviour> Live() => Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled);

        internal static void Step(Coroutine coroutine)
        {
            coroutines.Remove(coroutine);
            if (!coroutine.routine.MoveNext()) return;
            // A yielded value other than WaitForSeconds, such as a nested IEnumerator, only delays
            // the routine by one frame, where Unity would run the nested routine to its end first.
            coroutine.resumeAt = Time.time + ((coroutine.routine.Current as WaitForSeconds)?.seconds ?? 0);
            coroutines.Add(coroutine);
        }
    }
}
