// Stand-in for Unity's component classes (UnityEngine.Component, Behaviour, MonoBehaviour,
// Transform, Animation, AnimationState, AudioSource): they hold the values set; no rendering, no sound.
// MonoBehaviour's coroutines run in the player loop (PlayerLoop.cs).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        // A component carries the name of its GameObject.
        public override string name
        {
            get { return (object)gameObject != null ? gameObject.name : base.name; }
            set
            {
                if ((object)gameObject != null)
                {
                    gameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set { mEnabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // The player loop's marks: Awake has run; Start has run.
        internal bool awoken;
        internal bool started;

        // Runs the routine to its first yield now, then on from frame to frame.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine, null);
        }

        // Starts this behaviour's IEnumerator method of that name (private too).
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = PlayerLoop.FindMethod(GetType(), methodName, 0);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return PlayerLoop.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
        }

        // Stops the coroutines started by that name only.
        public void StopCoroutine(string methodName)
        {
            PlayerLoop.StopCoroutines(this, methodName, false);
        }

        public void StopAllCoroutines()
        {
            PlayerLoop.StopCoroutines(this, null, true);
        }
    }

    // Positions compose by translation only: no rendering, so the rotation and scale of the
    // parents are not applied to the children.
    public class Transform : Component
    {
        private Transform mParent;
        internal List<Transform> children = new List<Transform>();
        private Vector3 mLocalScale = new Vector3(1f, 1f, 1f);
        private Quaternion mLocalRotation = Quaternion.identity;

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation
        {
            get { return mLocalRotation; }
            set { mLocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return mLocalScale; }
            set { mLocalScale = value; }
        }

        public Quaternion rotation
        {
            get { return mLocalRotation; }
            set { mLocalRotation = value; }
        }

        public Vector3 position
        {
            get
            {
                if ((object)mParent == null)
                {
                    return localPosition;
                }
                Vector3 p = mParent.position;
                Vector3 l = localPosition;
                return new Vector3(p.x + l.x, p.y + l.y, p.z + l.z);
            }
            set
            {
                localPosition = (object)mParent == null ? value : value - mParent.position;
            }
        }

        // Setting the parent keeps the world position.
        public Transform parent
        {
            get { return mParent; }
            set
            {
                Vector3 world = position;
                if ((object)mParent != null)
                {
                    mParent.children.Remove(this);
                }
                mParent = value;
                if ((object)value != null)
                {
                    value.children.Add(this);
                }
                position = world;
            }
        }

        // Finds a child by name or by a '/'-separated path, active or not; null when absent.
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if ((object)next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }
    }

    public sealed class AnimationState
    {
        private float mSpeed = 1f;

        public float length { get; internal set; }

        public float speed
        {
            get { return mSpeed; }
            set { mSpeed = value; }
        }

        public float time { get; set; }
    }

    public sealed class Animation : Behaviour
    {
        // The clips' states by name; an unknown name gives null.
        internal Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get; set; }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                states.TryGetValue(name, out state);
                return state;
            }
        }

        public bool Play()
        {
            return (object)clip != null;
        }

        public bool Play(string animation)
        {
            return states.ContainsKey(animation);
        }
    }

    public sealed class AudioSource : Behaviour
    {
        private float mVolume = 1f;

        public AudioClip clip { get; set; }

        public bool isPlaying { get; private set; }

        public bool loop { get; set; }

        public bool mute { get; set; }

        public float volume
        {
            get { return mVolume; }
            set { mVolume = value; }
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }

        public void Play()
        {
            isPlaying = (object)clip != null;
        }
    }
}
