// Stand-in for Unity's UnityEngine.GameObject: a named object holding its Transform and its
// components in a list, with active flag, layer and tag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // The components in the order added; the Transform is the first.
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            tag = "Untagged";
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get; private set; }

        public int layer { get; set; }

        public string tag { get; set; }

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                T found = component as T;
                if ((object)found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            throw new NotImplementedException("[engine]");
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            throw new NotImplementedException("[engine]");
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }
    }
}
