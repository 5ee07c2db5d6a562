// Stand-in for Unity's UnityEngine.Object: the base of every engine object, with a name and
// Unity's null semantics (a destroyed object compares equal to null and converts to false);
// Instantiate copies, Destroy goes through the player loop (PlayerLoop.cs).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string mName = "";

        // Set when the engine destroys the object.
        internal bool destroyed;

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        // A copy of the object; a GameObject is copied with its children and its components' fields
        // (references inside the copied tree point to the copies); for a component, its GameObject
        // is copied and the matching component returned. The copy wakes as AddComponent would.
        public static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject;
            Component component = original as Component;
            if ((object)component != null)
            {
                go = component.gameObject;
            }
            if ((object)go == null)
            {
                // A null original fails here with a NullReferenceException, where Unity's
                // Instantiate throws an ArgumentException.
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject clone = CopyTree(go, copies);
            clone.name = go.name + "(Clone)";
            clone.transform.localPosition = go.transform.position;
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, copies);
                }
            }
            if (clone.activeInHierarchy)
            {
                PlayerLoop.SetActive(clone, true);
            }
            return (object)component != null ? copies[component] : clone;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original);
            Component component = copy as Component;
            GameObject go = (object)component != null ? component.gameObject : copy as GameObject;
            if ((object)go != null)
            {
                go.transform.position = position;
                go.transform.rotation = rotation;
            }
            return copy;
        }

        private static GameObject CopyTree(GameObject go, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(go.name);
            if (!go.activeSelf)
            {
                copy.SetActive(false);
            }
            copy.layer = go.layer;
            copy.tag = go.tag;
            copy.transform.localPosition = go.transform.localPosition;
            copy.transform.localRotation = go.transform.localRotation;
            copy.transform.localScale = go.transform.localScale;
            copies[go] = copy;
            copies[go.transform] = copy.transform;
            for (int i = 1; i < go.components.Count; i++)
            {
                copies[go.components[i]] = copy.Attach(go.components[i].GetType());
            }
            foreach (Transform child in go.transform.children)
            {
                Transform childCopy = CopyTree(child.gameObject, copies).transform;
                childCopy.parent = copy.transform;
                childCopy.localPosition = child.localPosition;
            }
            return copy;
        }

        // The component's fields, but the engine's own bookkeeping and delegates (Unity does not serialize them).
        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> copies)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour))
                {
                    continue;
                }
                // Every instance field is copied, private ones without SerializeField included,
                // whereas Unity copies only serialized fields, so in Unity such private fields
                // start at their defaults in the copy.
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        continue;
                    }
                    object value = field.GetValue(from);
                    Object reference = value as Object;
                    Object copy;
                    if ((object)reference != null && copies.TryGetValue(reference, out copy))
                    {
                        value = copy;
                    }
                    field.SetValue(to, value);
                }
            }
        }

        // Destroyed at the end of the frame.
        public static void Destroy(Object obj)
        {
            PlayerLoop.Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            PlayerLoop.Destroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            PlayerLoop.DestroyNow(obj);
        }

        // Kept when a level is loaded.
        public static void DontDestroyOnLoad(Object target)
        {
            Component component = target as Component;
            GameObject go = (object)component != null ? component.gameObject : target as GameObject;
            if ((object)go != null)
            {
                // A child GameObject is flagged here without the warning Unity logs for non-root
                // objects; the flag has no effect on a child, because LoadLevel dooms only roots
                // and a child is destroyed with its root.
                go.keepOnLoad = true;
            }
        }

        private static bool IsNull(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        private static bool CompareBaseObjects(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator ==(Object x, Object y)
        {
            return CompareBaseObjects(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !CompareBaseObjects(x, y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if ((object)o == null && other != null)
            {
                return false;
            }
            return CompareBaseObjects(this, o);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }
}
