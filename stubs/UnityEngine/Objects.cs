// Stand-in for Unity's engine, written for this project: objects, components, messages and
// coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        public string name;

        internal bool p_destroyed;

        /// <summary>
        /// A destroyed object compares equal to null, as in Unity.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.p_destroyed;
            bool bNull = (object)b == null || b.p_destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Application.p_toDestroy.Add(obj);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
            // Only a GameObject original works here: for a component the cast gives null, whereas
            // Unity clones that component's whole object and returns the clone's copy of the
            // component.
            GameObject clone = GameObject.Clone(original as GameObject, null, clones);
            clone.name += "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in clones.Where(pair => pair.Key is Component && !(pair.Key is Transform)))
            {
                if (pair.Key is Behaviour behaviour)
                {
                    ((Behaviour)pair.Value).enabled = behaviour.enabled;
                }
                for (Type type = pair.Key.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(pair.Key);
                        // Every instance field is copied, private and non-serialized ones too,
                        // whereas Unity copies only serialized fields (public or marked
                        // SerializeField) and leaves the rest as a new instance has them.
                        field.SetValue(pair.Value, value is Object o && clones.ContainsKey(o) ? clones[o] : value);
                    }
                }
            }
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Application.Wake(clone);
            return clone as T;
        }

        /// <summary>
        /// The active objects of the scene and their components.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Application.p_objects.Where(g => g.activeInHierarchy).SelectMany(g => g.p_components.Prepend<Object>(g)).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";

        internal readonly List<Component> p_components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Application.p_objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined simply finds nothing here, whereas Unity throws.
            return Application.p_objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = (T)Attach(new T());
            Application.Wake(this);
            return component;
        }

        public T GetComponent<T>() => p_components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        /// <summary>
        /// Deactivating stops the coroutines below; activating wakes what never woke.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
            {
                Application.Wake(this);
            }
            else
            {
                // Deactivating sends no OnDisable here, whereas Unity calls it on each enabled
                // behaviour below; only the coroutines are cleared, which Unity also does.
                foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>(true))
                {
                    behaviour.p_coroutines.Clear();
                }
                Physics.Forget();
            }
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
            {
                list.AddRange(p_components.OfType<T>());
                foreach (Transform child in transform.p_children)
                {
                    child.gameObject.Collect(list, includeInactive);
                }
            }
        }

        Component Attach(Component component)
        {
            component.gameObject = this;
            p_components.Add(component);
            return component;
        }

        internal static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> clones)
        {
            GameObject clone = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            clones[original] = clone;
            clone.transform.p_parent = parent;
            parent?.p_children.Add(clone.transform);
            clones[original.transform] = clone.transform;
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localRotation = original.transform.localRotation;
            clone.transform.localScale = original.transform.localScale;
            foreach (Component component in original.p_components.Skip(1))
            {
                clones[component] = clone.Attach((Component)Activator.CreateInstance(component.GetType()));
            }
            foreach (Transform child in original.transform.p_children)
            {
                Clone(child.gameObject, clone.transform, clones);
            }
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, so setting it sends no OnEnable or OnDisable, unlike Unity's enabled
        /// property, which does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> p_messages = new Dictionary<(Type, string), MethodInfo>();

        internal bool p_awoken;

        internal bool p_started;

        internal readonly List<Coroutine> p_coroutines = new List<Coroutine>();

        /// <summary>
        /// Runs the routine at once up to its first yield.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // No check for an inactive object is made, whereas Unity refuses to start a coroutine
            // on one and logs an error.
            Coroutine coroutine = new Coroutine(routine);
            p_coroutines.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        internal void ResumeCoroutines()
        {
            foreach (Coroutine coroutine in p_coroutines.ToArray())
            {
                if (p_coroutines.Contains(coroutine) && Time.frameCount > coroutine.p_frame && Time.time >= coroutine.p_until)
                {
                    Resume(coroutine);
                }
            }
        }

        void Resume(Coroutine coroutine)
        {
            try
            {
                if (coroutine.p_routine.MoveNext())
                {
                    coroutine.p_frame = Time.frameCount;
                    // Any other yielded value, WaitForEndOfFrame or a nested coroutine included,
                    // only waits for the next frame, whereas Unity resumes after WaitForEndOfFrame
                    // within the same frame and waits for a nested coroutine to finish.
                    coroutine.p_until = coroutine.p_routine.Current is WaitForSeconds wait ? Time.time + wait.p_seconds : 0;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            p_coroutines.Remove(coroutine);
        }

        /// <summary>
        /// Calls the method of that name, private ones too, as Unity's messages do.
        /// </summary>
        internal void Send(string message, object argument = null)
        {
            if (!p_messages.TryGetValue((GetType(), message), out MethodInfo method))
            {
                method = p_messages[(GetType(), message)] = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }
    }

    public sealed class Coroutine
    {
        internal readonly IEnumerator p_routine;

        internal int p_frame;

        internal float p_until;

        internal Coroutine(IEnumerator routine)
        {
            p_routine = routine;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float p_seconds;

        public WaitForSeconds(float seconds)
        {
            p_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public class Transform : Component
    {
        public Vector3 localPosition;

        public Quaternion localRotation = Quaternion.identity;

        public Vector3 localScale = Vector3.one;

        internal Transform p_parent;

        internal readonly List<Transform> p_children = new List<Transform>();

        /// <summary>
        /// Setting the parent keeps the world pose.
        /// </summary>
        public Transform parent
        {
            get => p_parent;
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Vector3 worldScale = lossyScale;
                p_parent?.p_children.Remove(this);
                p_parent = value;
                value?.p_children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
        }

        public int childCount => p_children.Count;

        public Transform GetChild(int index) => p_children[index];

        public Vector3 lossyScale => p_parent == null ? localScale : Vector3.Scale(p_parent.lossyScale, localScale);

        public Quaternion rotation
        {
            get => p_parent == null ? localRotation : p_parent.rotation * localRotation;
            set => localRotation = p_parent == null ? value : Quaternion.Inverse(p_parent.rotation) * value;
        }

        public Vector3 position
        {
            get => p_parent == null ? localPosition : p_parent.position + p_parent.rotation * Vector3.Scale(p_parent.lossyScale, localPosition);
            set
            {
                if (p_parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 scale = p_parent.lossyScale;
                Vector3 local = Quaternion.Inverse(p_parent.rotation) * (value - p_parent.position);
                localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
            }
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 right => rotation * Vector3.right;

        public void LookAt(Vector3 worldPosition)
        {
            if (Vector3.Distance(worldPosition, position) > 1e-5f)
            {
                rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
            }
        }
    }
}
