using System;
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

        public TaskState(IEnumerator c)
        {
            throw new NotImplementedException("[engine]");
        }

        public void Start()
        {
            throw new NotImplementedException("[engine]");
        }

        public void Stop()
        {
            throw new NotImplementedException("[engine]");
        }
    }

    public static TaskState CreateTask(IEnumerator coroutine)
    {
        throw new NotImplementedException("[engine]");
    }
}
