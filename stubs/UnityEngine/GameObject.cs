// Stand-in for Unity's UnityEngine.GameObject: a named object holding its Transform and its
// components in a list, with active flag, layer and tag; the player loop keeps the live ones.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // The components in the order added; the Transform is the first.
        internal List<Component> components = new List<Component>();
        private bool mActive = true;

        // Set by DontDestroyOnLoad.
        internal bool keepOnLoad;

        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            PlayerLoop.objects.Add(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform { get; private set; }

        public bool activeSelf
        {
            get { return mActive; }
        }

        internal bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return mActive && ((object)parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public int layer { get; set; }

        public string tag { get; set; }

        // Awake (then OnEnable) runs at once when the GameObject is active, else when it becomes so.
        public Component AddComponent(Type componentType)
        {
            Component component = Attach(componentType);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if ((object)behaviour != null && activeInHierarchy)
            {
                PlayerLoop.Wake(behaviour);
            }
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // A new component (non-public constructors too), without its messages.
        internal Component Attach(Type componentType)
        {
            if (destroyed)
            {
                throw new InvalidOperationException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if ((object)behaviour != null)
            {
                PlayerLoop.behaviours.Add(behaviour);
            }
            return component;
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

        // The first active GameObject of that name, or null.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in PlayerLoop.objects)
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        // Calls the method by name on every MonoBehaviour of an active GameObject.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component component in components.ToArray())
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if ((object)behaviour != null && PlayerLoop.Send(behaviour, methodName, value, 1))
                    {
                        received = true;
                    }
                }
            }
            if (!received && options != SendMessageOptions.DontRequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SetActive(bool value)
        {
            if (mActive == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            mActive = value;
            if (was != activeInHierarchy)
            {
                PlayerLoop.SetActive(this, value);
            }
        }
    }
}
