// Stand-in for the Unity engine: objects, components, transforms, messages and the frame loop
// that the host (example/) drives with Engine.Load and Engine.Step.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;
        public static implicit operator bool(Object o) => o != null && !o.destroyed;
        internal Object Copy() => (Object)MemberwiseClone();

        // Clones a GameObject with its children and components; fields that point into the
        // original's hierarchy are pointed at the clone's, then the clone wakes up.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var clone = Clone((GameObject)(Object)original, map);
            foreach (var c in map.Values.OfType<Component>())
                foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.GetValue(c) is Object o && map.TryGetValue(o, out var n)) f.SetValue(c, n);
            clone.transform.position = position;
            Engine.Enter(clone.Tree().ToList());
            return (T)(Object)clone;
        }

        static GameObject Clone(GameObject g, Dictionary<Object, Object> map)
        {
            var clone = (GameObject)g.Copy();
            map[g] = clone;
            clone.components = g.components.Select(c => (Component)(map[c] = c.Copy())).ToList();
            clone.transform.children = g.transform.children.Select(t => Clone(t.gameObject, map).transform).ToList();
            return clone;
        }

        /// <summary>
        /// This accepts only GameObjects, and a component throws here, whereas Unity's Destroy
        /// removes just that component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.dying.Add((GameObject)obj);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal List<Component> components = new List<Component>();
        public GameObject(string name) { this.name = name; AddComponent<Transform>(); }
        public Transform transform => (Transform)components[0];
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() where T : Component =>
            GetComponent<T>() ?? transform.children.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        /// <summary>
        /// A tag that no object uses gives null; in Unity an undefined tag throws instead.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag);
        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(t => t.gameObject.Tree()).Prepend(this);
        // Unity's SendMessage: every script on the object that has a method of that name gets the call.
        internal void Send(string method, object arg = null)
        {
            foreach (var b in components.OfType<MonoBehaviour>()) b.Call(method, arg);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal void Call(string method, object arg)
        {
            var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
        }
    }

    // Position is kept relative to the parent, which moves and scales it (no rotation).
    public class Transform : Component
    {
        Vector3 local;
        public Vector3 localScale = new Vector3(1, 1, 1), localEulerAngles;
        internal Transform up;
        internal List<Transform> children = new List<Transform>();
        public Transform parent
        {
            get => up;
            set { up?.children.Remove(this); up = value; value?.children.Add(this); }
        }
        public Vector3 position
        {
            get => up == null ? local : up.position + new Vector3(up.localScale.x * local.x, up.localScale.y * local.y, up.localScale.z * local.z);
            set
            {
                if (up == null) { local = value; return; }
                Vector3 p = up.position, s = up.localScale;
                local = new Vector3(Divide(value.x - p.x, s.x), Divide(value.y - p.y, s.y), Divide(value.z - p.z, s.z));
            }
        }
        static float Divide(float a, float b) => b == 0 ? 0 : a / b;
    }

    // The host's side of the player loop: load a scene, then run one frame at a time.
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> dying = new List<GameObject>();

        public static void Load(params GameObject[] scene)
        {
            objects.Clear();
            dying.Clear();
            Physics2D.Clear();
            Input.held.Clear();
            Time.frame = 0;
            Application.quitRequested = false;
            Enter(scene.SelectMany(g => g.Tree()).ToList());
        }

        internal static void Enter(List<GameObject> added)
        {
            objects.AddRange(added);
            foreach (var g in added) g.Send("Awake");
        }

        // One frame of 1/60 s with these keys held: Start, physics, Update, animation, then destruction.
        public static void Step(params KeyCode[] keys)
        {
            Input.before = Input.held;
            Input.held = new HashSet<KeyCode>(keys);
            Time.frame++;
            var scripts = objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in scripts.Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start", null);
            }
            Physics2D.Simulate(objects);
            foreach (var b in scripts) b.Call("Update", null);
            foreach (var a in objects.Select(g => g.GetComponent<Animator>()).Where(a => a != null).ToList()) a.Advance();
            foreach (var g in dying.SelectMany(g => g.Tree()).ToList())
            {
                g.destroyed = true;
                objects.Remove(g);
            }
            dying.Clear();
        }
    }
}
