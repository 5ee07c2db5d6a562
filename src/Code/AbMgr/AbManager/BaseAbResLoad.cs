/*
 * MonoBehaviour base that hosts loading coroutines and keeps the in and out resource directories.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AbMgr
{
    public class BaseAbResLoad : MonoBehaviour
    {
        public static string m_dirResOut;
        public static string m_dirResIn;
        protected List<AbResLoadTask> m_AbResLoadTasks = new List<AbResLoadTask>();
        
        /// <summary>
        /// Returns the out directory, when set, for resources the update list marks with a nonzero
        /// tag; otherwise the in directory.
        /// </summary>
        public static string cacheDir(string model)
		{
            if (ABDependenceDataMgr.GetInstance().NeedUseOutRes(model) && m_dirResOut != null)
                return m_dirResOut;
            return m_dirResIn;
        }

        public delegate void NotifyHandlerAudioClip(string resPath, AudioClip res);

        public delegate void NotifyHandlerTextAsset(TextAsset text, string path);
    }
}
