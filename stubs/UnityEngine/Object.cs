// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour and
// Transform, with Unity's null semantics for destroyed objects and Instantiate's hierarchy copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public class Object {
        internal bool m_Destroyed;
        string m_Name;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }

        public static bool operator ==(Object a, Object b) {
            bool aNull = !a, bNull = !b;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override string ToString() { return name; }

        /// <summary>Copies the whole hierarchy of the original with its components' serialized
        /// fields; references into the original hierarchy point into the copy.</summary>
        public static T Instantiate<T>(T original) where T : Object {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map) {
                if (pair.Key is Component) {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            if (copy.m_ActiveSelf) {
                Player.Changed(copy, true);
            }
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map) {
            var copy = new GameObject(source.name, source.transform.GetType()) { layer = source.layer, m_ActiveSelf = source.m_ActiveSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.m_Parent = parent;
            if (parent) parent.m_Children.Add(copy.transform);
            foreach (Component c in source.m_Components) {
                if (!(c is Transform)) map[c] = copy.Add(c.GetType(), false);
            }
            foreach (Transform child in source.transform) {
                Clone(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        /// <summary>Serialized fields are the public and [SerializeField] ones, as in Unity.</summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType) {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized) {
                        // Values other than objects and arrays are shared, so a List or plain
                        // class instance is the same instance in both copies; Unity deep-copies
                        // serializable ones and leaves fields it cannot serialize, such as
                        // dictionaries, at their defaults.
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map) {
            Object copy;
            if (value is Object o) return map.TryGetValue(o, out copy) ? copy : o;
            if (value is Array array) {
                array = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++) array.SetValue(Remap(array.GetValue(i), map), i);
                return array;
            }
            return value;
        }

        /// <summary>
        /// Destruction happens at once here, while Unity waits until the end of the current frame.
        /// </summary>
        public static void Destroy(Object o) { DestroyImmediate(o); }

        public static void DestroyImmediate(Object o) {
            if (!o) return;
            if (o is GameObject go) {
                if (go.activeInHierarchy) Player.Changed(go, false);
                if (go.transform.m_Parent) go.transform.m_Parent.m_Children.Remove(go.transform);
                MarkDestroyed(go);
            } else if (o is Component c) {
                if (c is MonoBehaviour mb) Player.Sleep(mb);
                c.gameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            o.m_Destroyed = true;
        }

        static void MarkDestroyed(GameObject go) {
            go.m_Destroyed = true;
            Player.s_Objects.Remove(go);
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            foreach (Transform child in go.transform) MarkDestroyed(child.gameObject);
        }

        /// <summary>Finds the active objects of the scene, never assets.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object {
            // Searches components only, so asking for GameObject gives an empty array, while Unity
            // returns the active GameObjects.
            return Player.s_Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components).OfType<T>().ToArray();
        }

        public static Object FindObjectOfType(Type type) {
            return FindObjectsOfType<Component>().FirstOrDefault(type.IsInstanceOfType);
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static void DontDestroyOnLoad(Object o) {
            GameObject go = o as GameObject ?? ((Component)o).gameObject;
            go.transform.root.gameObject.m_Persistent = true;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_InScene = true;
        internal bool m_Persistent;
        public int layer;

        public Transform transform { get; internal set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name, params Type[] components) {
            this.name = name;
            transform = (Transform)Add(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform), false);
            Player.s_Objects.Add(this);
            foreach (Type type in components) {
                if (!typeof(Transform).IsAssignableFrom(type)) Add(type, true);
            }
        }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy {
            get { return m_ActiveSelf && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy) Player.Changed(this, !was);
        }

        internal Component Add(Type type, bool wake) {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (wake && c is MonoBehaviour mb && m_InScene && activeInHierarchy) Player.Wake(mb);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)Add(typeof(T), true); }

        public T GetComponent<T>() { return m_Components.OfType<T>().FirstOrDefault(); }

        public T GetComponentInChildren<T>() {
            // Inactive objects are searched too, while Unity's GetComponentInChildren skips
            // inactive GameObjects unless includeInactive is passed.
            T found = GetComponent<T>();
            foreach (Transform child in transform) {
                if (found == null) found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        /// <summary>Calls the named method, private ones included, on every script of this object.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            bool received = false;
            foreach (MonoBehaviour mb in m_Components.OfType<MonoBehaviour>().ToArray()) {
                received |= Player.Send(mb, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver) {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component {
        [SerializeField]
        internal bool m_Enabled = true;

        public bool enabled {
            get { return m_Enabled; }
            set {
                m_Enabled = value;
                if (this is MonoBehaviour mb) {
                    if (value && gameObject.m_InScene && gameObject.activeInHierarchy) Player.Wake(mb);
                    else if (!value) Player.Sleep(mb);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool m_Awoken, m_Started, m_Live;

        public void Invoke(string methodName, float time) {
            Player.s_Invokes.Add(new Player.Call { owner = this, method = methodName, at = Time.time + time });
        }

        public Coroutine StartCoroutine(IEnumerator routine) {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Player.Step(coroutine);
            return coroutine;
        }
    }

    public class Transform : Component, IEnumerable {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Keeps the world position and rotation, as Unity does.</summary>
        public Transform parent {
            get { return m_Parent; }
            set {
                Vector3 p = position;
                Quaternion r = rotation;
                bool was = gameObject.activeInHierarchy;
                if (m_Parent) m_Parent.m_Children.Remove(this);
                m_Parent = value;
                if (value) value.m_Children.Add(this);
                // Only position and rotation are kept; localScale stays as it was, while Unity
                // also changes it to keep the world scale.
                position = p;
                rotation = r;
                if (was != gameObject.activeInHierarchy) Player.Changed(gameObject, !was);
            }
        }

        public Transform root { get { return m_Parent ? m_Parent.root : this; } }

        public Vector3 position {
            // Scale is ignored: a child at localPosition (1, 0, 0) under a parent scaled by 2 is 1
            // unit away here and 2 in Unity.
            get { return m_Parent ? m_Parent.position + m_Parent.rotation * localPosition : localPosition; }
            set { localPosition = m_Parent ? Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position) : value; }
        }

        public Quaternion rotation {
            get { return m_Parent ? m_Parent.rotation * localRotation : localRotation; }
            set { localRotation = m_Parent ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle) {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index) { return m_Children[index]; }

        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
    }

    /// <summary>A UI transform; rect is its area on the screen, in pixels from the bottom left.</summary>
    public class RectTransform : Transform {
        /// <summary>
        /// A settable field here, while Unity's rect is read-only and measured in the transform's
        /// local space around its pivot.
        /// </summary>
        public Rect rect;
    }
}
