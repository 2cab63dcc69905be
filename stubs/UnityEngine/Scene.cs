// Stand-in for the Unity engine, which no registry serves: a plain scene graph and frame loop
// that lets the project's scripts run without the engine. Engine scenes are not written, so the
// stand-in stands in for the scene: GameObject.Find and Transform.Find create the missing part of
// a path as empty active objects, and GetComponent / GetComponentInChildren add the component
// where none is found. Every transform is a RectTransform of Unity's default size 100 x 100, its
// rect centred on its pivot. StandIn runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>
        /// Only this conversion treats a destroyed object as gone. With no == overload here, obj ==
        /// null compares references, while Unity's == also calls a destroyed object null.
        /// </summary>
        public static implicit operator bool(Object obj) { return !ReferenceEquals(obj, null) && !obj.destroyed; }

        /// <summary>The object goes at the end of the frame.</summary>
        public static void Destroy(Object obj) { StandIn.toDestroy.Add(obj); }

        public static T Instantiate<T>(T original) where T : Object { return (T)original.Copy(null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)original.Copy(parent); }

        /// <summary>
        /// A component is cloned alone, field by field, and points at the same GameObject without
        /// being added to it. Unity's Instantiate of a component copies its whole GameObject and
        /// returns the copy's component.
        /// </summary>
        internal virtual Object Copy(Transform parent) { return (Object)MemberwiseClone(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public Transform transform { get; }

        public GameObject(string name) : this(name, true) { }

        /// <summary>An object outside the scene, such as loaded art.</summary>
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            if (inScene) StandIn.roots.Add(transform);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy { get { return active && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Only the flag changes, unlike Unity, which also calls OnEnable or OnDisable on the
        /// object's behaviours.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component
        {
            // No Awake or OnEnable runs here, unlike Unity, which calls them as the component is
            // added.
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public bool TryGetComponent<T>(out T component) where T : Component
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }

        public T GetComponent<T>() where T : Component
        {
            T component;
            return TryGetComponent(out component) ? component : AddComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return InChildren<T>(transform) ?? AddComponent<T>();
        }

        static T InChildren<T>(Transform t) where T : Component
        {
            T component;
            if (t.gameObject.TryGetComponent(out component)) return component;
            // Inactive children are searched too, whereas Unity's GetComponentInChildren skips
            // inactive objects unless asked to include them.
            return t.children.Select(InChildren<T>).FirstOrDefault(c => c != null);
        }

        /// <summary>The path's first part is a root of the scene; missing parts are created.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            // Roots match whether active or not, and a name without '/' is looked for only among
            // roots. Unity's Find skips inactive objects and finds a plain name anywhere in the
            // scene.
            Transform root = StandIn.roots.FirstOrDefault(t => t.name == parts[0]) ?? new GameObject(parts[0]).transform;
            return parts.Length == 1 ? root.gameObject : root.Find(name.Substring(parts[0].Length + 1)).gameObject;
        }

        /// <summary>Calls the method on this object's behaviours; an exception is logged, as Unity does.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A behaviour without the method is passed over silently, while Unity's SendMessage by
            // default logs an error when nothing receives it.
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null) StandIn.Invoke(method, behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        /// <summary>A deep copy; the components are copied field by field.</summary>
        internal override Object Copy(Transform parent)
        {
            var copy = new GameObject(name + "(Clone)", false) { active = active };
            Transform t = copy.transform;
            t.localPosition = transform.localPosition;
            t.localRotation = transform.localRotation;
            t.localScale = transform.localScale;
            ((RectTransform)t).sizeDelta = ((RectTransform)transform).sizeDelta;
            foreach (var component in components.Where(c => !(c is Transform)))
            {
                // Each component is a shallow copy, so reference fields such as a MeshRenderer's
                // materials still point at the original's objects. Unity remaps references inside
                // the copied hierarchy.
                var c = (Component)component.Copy(null);
                c.gameObject = copy;
                copy.components.Add(c);
            }
            // Children are copied through Copy too, so each one gets "(Clone)" added to its name;
            // in Unity only the copied root is renamed.
            foreach (var child in transform.children) child.gameObject.Copy(t);
            t.SetParent(parent);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        Quaternion rotation { get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; } }

        Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

        /// <summary>World position, through the parents.</summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>Finds a path below this transform; missing parts are created.</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform child = current.children.FirstOrDefault(c => c.name == part);
                if (child == null)
                {
                    child = new GameObject(part).transform;
                    child.SetParent(current);
                }
                current = child;
            }
            return current;
        }

        List<Transform> siblings { get { return parentTransform == null ? StandIn.roots : parentTransform.children; } }

        public int GetSiblingIndex() { return siblings.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = siblings;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(siblings.Count); }

        internal void SetParent(Transform parent)
        {
            siblings.Remove(this);
            parentTransform = parent;
            siblings.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        /// <summary>Centred on the pivot.</summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>Runs the coroutine at once up to its first yield.</summary>
        public void StartCoroutine(IEnumerator routine) { StandIn.Advance(routine); }
    }

    /// <summary>Placeholder art: the two materials are the two colours of a ruler segment.</summary>
    public class MeshRenderer : Component
    {
        public Material[] materials { get; } = { new Material(), new Material() };
    }

    public class Material
    {
        public Color color { get; set; } = Color.white;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    /// <summary>Missing art is a blank placeholder named after its path.</summary>
    public static class Resources
    {
        public static Object Load(string path) { return Load<GameObject>(path); }

        public static T Load<T>(string path) where T : Object
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            Object asset = typeof(T) == typeof(GameObject) ? new GameObject(name, false)
                : typeof(T) == typeof(Texture2D) ? new Texture2D(1, 1)
                : (Object)Activator.CreateInstance(typeof(T), true);
            asset.name = name;
            return (T)asset;
        }
    }

    /// <summary>Stand-in only: runs the frames and clears the scene.</summary>
    public static class StandIn
    {
        class Routine
        {
            public IEnumerator body;
            public int frame;
            public float until;
            public bool atEndOfFrame;
        }

        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static int frameCount;
        static float clock;

        /// <summary>Removes every object, coroutine, pending destroy and touch.</summary>
        public static void Clear()
        {
            roots.Clear();
            toDestroy.Clear();
            routines.Clear();
            Input.touches = new Touch[0];
        }

        /// <summary>
        /// One frame of Time.deltaTime: Start, Update, coroutines, LateUpdate, end-of-frame
        /// coroutines, then the destroys.
        /// </summary>
        public static void RunFrames(int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                frameCount++;
                clock += Time.deltaTime;
                foreach (var behaviour in Behaviours().Where(b => !b.started))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
                foreach (var behaviour in Behaviours()) Call(behaviour, "Update");
                // Coroutines of deactivated or destroyed objects go on running here, unlike Unity,
                // which stops them with their object.
                foreach (var routine in routines.Where(r => !r.atEndOfFrame && r.frame < frameCount && clock >= r.until).ToList()) Resume(routine);
                foreach (var behaviour in Behaviours()) Call(behaviour, "LateUpdate");
                foreach (var routine in routines.Where(r => r.atEndOfFrame).ToList()) Resume(routine);
                foreach (var obj in toDestroy.ToList()) Remove(obj);
                toDestroy.Clear();
            }
        }

        static void Resume(Routine routine)
        {
            routines.Remove(routine);
            Advance(routine.body);
        }

        internal static void Advance(IEnumerator body)
        {
            try
            {
                if (!body.MoveNext()) return;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return;
            }
            var wait = body.Current as WaitForSeconds;
            // Any other yielded value, such as a nested IEnumerator, is treated like null and
            // resumes next frame, whereas Unity waits for a nested coroutine to finish.
            routines.Add(new Routine { body = body, frame = frameCount, until = wait == null ? 0 : clock + wait.seconds, atEndOfFrame = body.Current is WaitForEndOfFrame });
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var root in roots.ToList()) Collect(root, list);
            return list;
        }

        static void Collect(Transform t, List<MonoBehaviour> list)
        {
            if (!t.gameObject.activeSelf) return;
            list.AddRange(t.gameObject.components.OfType<MonoBehaviour>());
            foreach (var child in t.children.ToList()) Collect(child, list);
        }

        static void Call(MonoBehaviour behaviour, string methodName)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null && behaviour.started) Invoke(method, behaviour, null);
        }

        internal static void Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        static void Remove(Object obj)
        {
            var component = obj as Component;
            var gameObject = obj as GameObject;
            if (gameObject != null)
            {
                gameObject.transform.SetParent(null);
                roots.Remove(gameObject.transform);
                MarkDestroyed(gameObject.transform);
            }
            else if (component != null)
            {
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        static void MarkDestroyed(Transform t)
        {
            t.gameObject.destroyed = true;
            t.gameObject.components.ForEach(c => c.destroyed = true);
            t.children.ForEach(MarkDestroyed);
        }
    }
}
