// Stand-in for Unity's player loop: the live GameObjects and MonoBehaviours, their messages found by
// name (private too, base classes searched), coroutines, Time and end-of-frame destroys. Step runs
// one frame with the given delta; the host and the tests drive time with it (no wall clock).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static List<Routine> sRoutines = new List<Routine>();
        private static List<Object> sDoomed = new List<Object>();
        private static List<KeyValuePair<Object, double>> sDoomedLater = new List<KeyValuePair<Object, double>>();
        private static Dictionary<KeyValuePair<Type, string>, MethodInfo> sMessages = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        private static int sFrame;
        private static double sTime;

        // Raised by Application.LoadLevel/LoadLevelAsync with the level asked for; scenes are the host's.
        public static event Action<string> LevelRequested;

        // One frame: pending Start, Update, coroutines, LateUpdate, then the destroys due.
        public static void Step(float deltaTime)
        {
            sFrame++;
            Time.unscaledDeltaTime = deltaTime;
            // There is no cap here: Unity limits deltaTime to Time.maximumDeltaTime, so in this
            // stub a long step gives a larger deltaTime than Unity would.
            Time.deltaTime = deltaTime * Time.timeScale;
            sTime += Time.deltaTime;
            Time.time = (float)sTime;

            MonoBehaviour[] live = behaviours.ToArray();
            foreach (MonoBehaviour b in live)
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // No FixedUpdate is sent at any point in the frame, whereas Unity calls it on its
            // fixed timestep before Update.
            foreach (MonoBehaviour b in live)
            {
                if (b.started && Runs(b))
                {
                    Send(b, "Update");
                }
            }
            foreach (Routine r in sRoutines.ToArray())
            {
                if (!r.done && Ready(r))
                {
                    Run(r);
                }
            }
            sRoutines.RemoveAll(delegate(Routine r) { return r.done; });
            foreach (MonoBehaviour b in live)
            {
                if (b.started && Runs(b))
                {
                    Send(b, "LateUpdate");
                }
            }

            List<Object> doomed = new List<Object>(sDoomed);
            sDoomed.Clear();
            foreach (KeyValuePair<Object, double> later in sDoomedLater.ToArray())
            {
                if (later.Value <= sTime + Epsilon)
                {
                    doomed.Add(later.Key);
                    sDoomedLater.Remove(later);
                }
            }
            foreach (Object obj in doomed)
            {
                DestroyNow(obj);
            }
        }

        // Float frame times summed over many frames fall a hair short of a whole wait.
        private const double Epsilon = 1e-5;

        private static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        // The engine's own messages take no argument.
        private static void Send(MonoBehaviour b, string name)
        {
            Send(b, name, null, 0);
        }

        // Calls the message by name on the most-derived class or a base class, private or not, with the
        // value when it takes one; false when the behaviour has no such method. An IEnumerator result
        // runs as a coroutine.
        internal static bool Send(MonoBehaviour b, string name, object value, int maxArgs)
        {
            MethodInfo method = FindMethod(b.GetType(), name, maxArgs);
            if (method == null)
            {
                return false;
            }
            try
            {
                object result = method.Invoke(b, method.GetParameters().Length == 0 ? null : new object[] { value });
                IEnumerator routine = result as IEnumerator;
                if (routine != null)
                {
                    b.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static MethodInfo FindMethod(Type type, string name, int maxArgs)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name + "/" + maxArgs);
            MethodInfo found;
            if (sMessages.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= maxArgs)
                    {
                        found = m;
                        break;
                    }
                }
            }
            sMessages[key] = found;
            return found;
        }

        // Awake once, then OnEnable, as a behaviour becomes active.
        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.destroyed)
            {
                Send(b, "OnEnable");
            }
        }

        // A GameObject and its active children going active or inactive; inactive ones lose their coroutines.
        internal static void SetActive(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if ((object)b == null)
                {
                    continue;
                }
                if (active)
                {
                    Wake(b);
                }
                else
                {
                    // Unity also sends OnDisable to enabled behaviours as they go inactive; this
                    // stub sends no OnDisable.
                    StopCoroutines(b, null, true);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    SetActive(child.gameObject, active);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Routine r = new Routine();
            r.owner = owner;
            r.methodName = methodName;
            r.stack.Push(routine);
            sRoutines.Add(r);
            Run(r);
            return new Coroutine();
        }

        // Stops the owner's coroutines started by that method name, or all of them.
        internal static void StopCoroutines(MonoBehaviour owner, string methodName, bool all)
        {
            foreach (Routine r in sRoutines)
            {
                if (ReferenceEquals(r.owner, owner) && (all || (r.methodName != null && r.methodName == methodName)))
                {
                    r.done = true;
                }
            }
        }

        private static bool Ready(Routine r)
        {
            if (r.frame >= sFrame)
            {
                return false;
            }
            if (r.wait is WaitForSeconds)
            {
                return sTime + Epsilon >= r.resumeTime;
            }
            AsyncOperation op = r.wait as AsyncOperation;
            if (op != null)
            {
                return op.isDone;
            }
            // Any other yielded value resumes on the next frame, including a Coroutine returned by
            // StartCoroutine or a WaitForEndOfFrame. Unity instead waits for a yielded Coroutine
            // to finish, and resumes WaitForEndOfFrame at the end of the same frame.
            return true;
        }

        // Drives the coroutine to its next yield; a yielded enumerator runs to its end first.
        private static void Run(Routine r)
        {
            r.frame = sFrame;
            while (!r.done)
            {
                IEnumerator e = r.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    r.done = true;
                    return;
                }
                if (r.done)
                {
                    return;
                }
                if (!more)
                {
                    r.stack.Pop();
                    r.done = r.stack.Count == 0;
                    continue;
                }
                IEnumerator nested = e.Current as IEnumerator;
                if (nested != null)
                {
                    r.stack.Push(nested);
                    continue;
                }
                r.wait = e.Current;
                WaitForSeconds seconds = r.wait as WaitForSeconds;
                if (seconds != null)
                {
                    r.resumeTime = sTime + seconds.seconds;
                }
                return;
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if ((object)obj == null)
            {
                return;
            }
            if (t <= 0f)
            {
                sDoomed.Add(obj);
            }
            else
            {
                sDoomedLater.Add(new KeyValuePair<Object, double>(obj, sTime + t));
            }
        }

        // A GameObject goes with its children and components; a component leaves its GameObject.
        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToArray())
                {
                    Kill(c);
                }
                go.transform.parent = null;
                objects.Remove(go);
                go.destroyed = true;
                return;
            }
            Component component = obj as Component;
            if ((object)component != null)
            {
                if (component is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                component.gameObject.components.Remove(component);
                Kill(component);
                return;
            }
            obj.destroyed = true;
        }

        private static void Kill(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if ((object)b != null)
            {
                StopCoroutines(b, null, true);
                behaviours.Remove(b);
                if (b.awoken)
                {
                    // Only OnDestroy is sent here, whereas Unity sends OnDisable first to an
                    // enabled, active behaviour.
                    Send(b, "OnDestroy");
                }
            }
            c.destroyed = true;
        }

        // The level asked for replaces the scene at the end of the frame: every root object not kept
        // by DontDestroyOnLoad goes.
        internal static void LoadLevel(string level)
        {
            foreach (GameObject go in objects)
            {
                if ((object)go.transform.parent == null && !go.keepOnLoad)
                {
                    sDoomed.Add(go);
                }
            }
            Action<string> handler = LevelRequested;
            if (handler != null)
            {
                handler(level);
            }
        }

        private sealed class Routine
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
            internal object wait;
            internal double resumeTime;
            internal int frame;
            internal bool done;
        }
    }
}
