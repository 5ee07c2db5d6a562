/*
 * Runs an IEnumerator as a stoppable task on a hidden singleton MonoBehaviour. CreateTask builds
 * the host GameObject on first use and wraps the enumerator in a TaskState. Start launches a
 * wrapper coroutine on that host, and the wrapper steps the enumerator each time Unity resumes it
 * until it ends or Stop is called, then raises Finished.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 以协程运行的任务,可以停止和继续
/// </summary>
public class TaskManager : MonoBehaviour
{
    public class TaskState
    {
        public delegate void FinishedHandler(bool manual);
        public event FinishedHandler Finished;

        IEnumerator coroutine;
        bool running;
        bool stopped;
        //第几次启动,停止后再启动时旧的协程不再推进
        int runs;

        public TaskState(IEnumerator c)
        {
            coroutine = c;
        }

        public void Start()
        {
            if (running)
            {
                return;
            }
            // Starting again after Stop continues the same enumerator from where it paused, since
            // it is never reset.
            running = true;
            stopped = false;
            runs++;
            singleton.StartCoroutine(CallWrapper(runs));
        }

        public void Stop()
        {
            stopped = true;
            running = false;
        }

        IEnumerator CallWrapper(int run)
        {
            // The first yield defers the first MoveNext to a later frame, so Finished can still be
            // subscribed right after Start.
            yield return null;
            while (running && run == runs)
            {
                if (coroutine.MoveNext())
                {
                    yield return coroutine.Current;
                }
                else
                {
                    running = false;
                }
            }

            FinishedHandler handler = Finished;
            if (handler != null)
            {
                // manual is true when Stop was called or a newer Start took over, and false when
                // the enumerator ran to its end.
                handler(stopped || run != runs);
            }
        }
    }

    static TaskManager singleton;

    public static TaskState CreateTask(IEnumerator coroutine)
    {
        if (singleton == null)
        {
            GameObject go = new GameObject("TaskManager");
            singleton = go.AddComponent<TaskManager>();
        }
        return new TaskState(coroutine);
    }
}
