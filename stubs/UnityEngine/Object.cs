// Stand-in for Unity's UnityEngine.Object: the base of every engine object, with a name and
// Unity's null semantics (a destroyed object compares equal to null and converts to false).
using System;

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

        public static Object Instantiate(Object original)
        {
            throw new NotImplementedException("[engine]");
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            throw new NotImplementedException("[engine]");
        }

        public static void Destroy(Object obj)
        {
            throw new NotImplementedException("[engine]");
        }

        public static void Destroy(Object obj, float t)
        {
            throw new NotImplementedException("[engine]");
        }

        public static void DestroyImmediate(Object obj)
        {
            throw new NotImplementedException("[engine]");
        }

        public static void DontDestroyOnLoad(Object target)
        {
            throw new NotImplementedException("[engine]");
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
