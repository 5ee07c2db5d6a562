/*
 * Central registry for loaded bundles. AbCacheInfoMgr keeps AbCacheInfo objects by full resource
 * name and AbInfoData records by model key (see AbCacheInfo.getModelKey), so each registered name
 * adds one reference to the shared record. AbCacheInfoGroup is a per-owner list of entries whose
 * Clear gives back that owner's holds.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using selneRo;
using galvaTra.MemCache.GameObjectCachePool;
using Object = UnityEngine.Object;

namespace AbMgr
{
    /// <summary>
    /// Loaded bundle shared by every name that maps to one model key; refCount counts registered
    /// names.
    /// </summary>
    public class AbInfoData
    {
        public int refCount;
        public short isLoading;  //0:not 1:ing 2:ok
        public AssetBundle ab;

        public AbInfoData()
        {
            
        }
    };
    public class AbCacheInfoMgr
    {
        private Dictionary<string, AbCacheInfo> m_dictABs = new Dictionary<string, AbCacheInfo>();
        private Dictionary<string, AbInfoData> m_dictAbInfo = new Dictionary<string, AbInfoData>();

        public AbInfoData GetAbInfoData(string resName)
        {
            string key = AbCacheInfo.getModelKey(resName);
            AbInfoData tmp = null;
            m_dictAbInfo.TryGetValue(key, out tmp);
            return tmp;
        }
        /// <summary>
        /// The first call for a model key creates the record with count 1; each later call adds
        /// one.
        /// </summary>
        public void AddInfoData(string resName)
        {
            AbInfoData tmp = GetAbInfoData(resName);
            if(tmp != null)
            {
                tmp.refCount++;
            }
            else
            {
                tmp = new AbInfoData();
                tmp.refCount = 1;
                m_dictAbInfo.Add(AbCacheInfo.getModelKey(resName), tmp);
            }
        }

        public void RemoveInfoData(string resName)
        {
            m_dictAbInfo.Remove(AbCacheInfo.getModelKey(resName));
        }

        /// <summary>
        /// Shared instance used by AbCacheInfo and AbResLoadTask.
        /// </summary>
        public static AbCacheInfoMgr Instance = new AbCacheInfoMgr();

        public AbCacheInfo Find(string key)
        {
            AbCacheInfo info = null;
            m_dictABs.TryGetValue(key, out info);
            return info;
        }

        /// <summary>
        /// Unregisters before Release, so the call back into Remove from the Release path finds
        /// nothing.
        /// </summary>
        public void Remove(string key)
		{
            AbCacheInfo info = Find(key);
            if (info != null)
            {
				m_dictABs.Remove(key);
                info.Release();
            }
        }

        /// <summary>
        /// Adds a reference to the model key record first, then registers the info.
        /// </summary>
        public void Add(string key, AbCacheInfo ac)
        {
            Instance.AddInfoData(key);

            m_dictABs.Add(key, ac);
        }
        /// <summary>
        /// Releases from the end of the list, one hold per entry.
        /// </summary>
        static void ClearListAbCacheInfo(List<AbCacheInfo> list )
        {
            for( int i = list.Count - 1; i>= 0; --i )
            {
                list[i].Release();
            }
            list.Clear();
        }

        public void Clear()
        {
            // Values are copied first because Release can remove entries from m_dictABs, and
            // changing a dictionary while enumerating it throws.
            if (m_dictABs.Count > 0)
            {
                List<AbCacheInfo> ls = new List<AbCacheInfo>();
                foreach( var pp in m_dictABs )
                {
                    ls.Add(pp.Value);
                }

                ClearListAbCacheInfo(ls);
            }

            cybeZo.FS.UnloadUnusedAssets();
        }

        public void Dump()
        {
            Debug.LogError( "==================AbCacheInfoMgr::Dump==================" );
            foreach( var pp in m_dictABs )
            {
                pp.Value.Dump();
            }
        }
    }

    /// <summary>
    /// Entries held by one owner; each Add by resName takes one hold, and Clear gives them back.
    /// </summary>
    public class AbCacheInfoGroup
    {
        protected List<AbCacheInfo> m_listCacheInfo = new List<AbCacheInfo>();

        public int Count()
        {
            return m_listCacheInfo.Count;
        }

        public AbCacheInfo Get(int index)
        {
            return index < m_listCacheInfo.Count ? m_listCacheInfo[index] : null;
        }

        public AbCacheInfo findCacheInfo(string key)
        {
            for (int i = 0; i < m_listCacheInfo.Count; ++i)
            {
                if (m_listCacheInfo[i].Match(key))
                    return m_listCacheInfo[i];
            }
            return null;
        }

        /// <summary>
        /// With bCheck, an object already present is not added a second time.
        /// </summary>
        public void Add(AbCacheInfo info, bool bCheck)
        {
            if (bCheck)
            {
                AbCacheInfo find_info = m_listCacheInfo.Find((AbCacheInfo data) =>
                {
                    return data == info;
                });
                if (find_info != null)
                    return;
            }

            m_listCacheInfo.Add(info);
        }

        public void Clear()
        {
            for (int i = 0; i < m_listCacheInfo.Count; ++i)
            {
                m_listCacheInfo[i].Release();
            }

            m_listCacheInfo.Clear();
        }

        /// <summary>
        /// A name already in this group returns the existing entry; the callback and action passed
        /// are then not attached and no hold is taken.
        /// </summary>
        public AbCacheInfo Add(string resName, NotifyHandlerString callBackFun, UnityEngine.Events.UnityAction<AssetBundle> actionCB)
        {
            AbCacheInfo pp = findCacheInfo(resName);
            if (pp == null)
            {
                pp = AbCacheInfo.NewCacheAb(resName, callBackFun, actionCB);
                this.Add(pp, false);
            }
            return pp;
        }

        public void setCB(NotifyHandlerString callBackFun)
        {
            for (int i = 0; i < m_listCacheInfo.Count; ++i)
            {
                m_listCacheInfo[i].addCB(callBackFun);
            }
        }
    }
}
