/*
 * Keeps a capped cache of Unity objects in two lists: idle entries waiting in the pool and entries
 * currently handed out. Push moves an object from the used list back to the idle list and refuses
 * it once the two lists together hold 16. Pop hands out idle entries from the end; when none are
 * left it clones a template and passes the template to the clone through the ResetOriginData
 * message. With bKeepOri the first idle entry stays behind as a template, WashSome trims both
 * lists to their first entry, and Dispose destroys the GameObjects in both lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace galvaTra.MemCache.GameObjectCachePool
{
	/// <summary>
	/// 对象缓存池
	/// </summary>
	public class GameObjectCachPool : IDisposable
	{
		/// <summary>
		/// Idle objects ready to hand out; index 0 serves as the template when Pop is called with
		/// bKeepOri.
		/// </summary>
		private List<UnityEngine.Object> m_listPool;
		public float m_fcolliderHigh;
		public float m_fCollidRadius = 1f;
		
		/// <summary>
		/// Objects handed out by Pop, including clones; index 0 is the fallback template when
		/// nothing idle remains.
		/// </summary>
		private List<UnityEngine.Object> m_listPoolUsed;
		
		
		
		public GameObjectCachPool()
		{
			m_listPool = new List<UnityEngine.Object>();
			m_listPoolUsed = new List<UnityEngine.Object>();
		}
		
		/// <summary>
		/// Counts only idle entries, not ones handed out.
		/// </summary>
		public int Count
		{
			get{return m_listPool.Count;}
		}
		
		/// <summary>
		/// The object is removed from the used list first, so returning a handed-out object frees
		/// its place before the cap is checked. Example: 10 idle and 6 used gives 16, and a new
		/// object is refused; returning one of the 6 gives 15 and is accepted.
		/// </summary>
		public bool Push(UnityEngine.Object content)
		{
			if(null != content && m_listPoolUsed.Contains(content) )
			{
				m_listPoolUsed.Remove(content);
			}
			
			if (null != content && m_listPool.Count+m_listPoolUsed.Count < 16)
			{
				m_listPool.Add(content);
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Example with idle [A, B] and bKeepOri true: the first call returns B and moves it to
		/// used; the second finds only A, which is kept back, so it returns a clone of A. Without
		/// bKeepOri, idle [A] returns A and the next call clones A from the used list.
		/// </summary>
		public UnityEngine.Object Pop(bool bKeepOri=false)
		{
			if (m_listPool.Count < 1 && m_listPoolUsed.Count<1)
			{
				return null;
			}

			int count = m_listPool.Count;
			int iBegin = 0;
			int iEnd = 0;

			if (bKeepOri)
			{
				iBegin = 1;	// 预留第一个
				iEnd = 1;
			}

			// 从后往前找，但保留第一个
			if (count > iBegin)
			{
				// Null entries are removed and logged, and the search continues with the next
				// lower index.
				for (int i = count - 1; i>= iEnd; i--)
				{	// 优先从pool中取
					UnityEngine.Object obj = m_listPool[i];
					m_listPool.RemoveAt(i);
					if (null != obj)
					{
						m_listPoolUsed.Add(obj);
						return obj;
					}
					else
						Debug.LogError("error del pool obj,please check it!!!!");
				}
			}

			// 如果需要保留
			//	如果是第一次使用，则从pool第一个中拷贝
			//	否则从used第一开始拷贝
			if (bKeepOri&&m_listPool.Count >0)
			{
				//保留第一个
				UnityEngine.Object obj = UnityEngine.Object.Instantiate(m_listPool[0]);
                ResetData(obj, m_listPool[0]);
				m_listPoolUsed.Add(obj);
				return obj;
			}
			else	// 否则处理 使用中的
			{
				if (m_listPoolUsed.Count > 0)
				{
					// Leading nulls are dropped so that the clone is made from a live object.
					while(m_listPoolUsed.Count > 0 && m_listPoolUsed[0] == null)
					{
						m_listPoolUsed.RemoveAt(0);
                        Debug.Log("error: m_listPoolUsed[0] == null");
					}
					if(m_listPoolUsed.Count > 0)
					{
						UnityEngine.Object object1 = UnityEngine.Object.Instantiate(m_listPoolUsed[0]);
                        ResetData(object1, m_listPoolUsed[0]);
						m_listPoolUsed.Add(object1);
						return object1;
					}
				}
			
			}
			
            Debug.LogError("error: not found res in pool");
            return null;
		}

        private void ResetData(UnityEngine.Object gameObject, UnityEngine.Object pgameObject)
        {
            if (gameObject == null)
            {
                return;
            }

            if (gameObject is GameObject)
            {
                GameObject go1 = gameObject as GameObject;
                // DontRequireReceiver means objects without a ResetOriginData handler get no
                // error.
                go1.SendMessage("ResetOriginData", pgameObject, SendMessageOptions.DontRequireReceiver);
            }
        }
		
		
		/// <summary>
		/// 清空所有缓存的对象。
		/// </summary>
		public void Dispose()
		{
			//清空pool中的对象
			for (int i = 0; i < m_listPool.Count; i++)
			{
                if (m_listPool[i] is GameObject)
                {
                    UnityEngine.Object.Destroy(m_listPool[i]);
                }
				m_listPool[i] = null;
			}
			m_listPool.Clear();
			
			//清空pool中的对象
			for (int j=0; j < m_listPoolUsed.Count;j++)
			{
                if (m_listPoolUsed[j] is GameObject)
                {
                    UnityEngine.Object.Destroy(m_listPoolUsed[j]);
                }
				m_listPoolUsed[j] = null;
			}
			m_listPoolUsed.Clear();			
		}

        /// <summary>
        /// Keeps index 0 of each list, which Pop uses as a clone template, and drops the rest.
        /// </summary>
        public void WashSome()
        {
            //清空pool中的对象
            for (int i = 1; i < m_listPool.Count; i++)
            {
                if (m_listPool[i] is GameObject)
                {
                    UnityEngine.Object.Destroy(m_listPool[i]);
                }
                m_listPool[i] = null;
            }
            int iLeft = m_listPool.Count - 1;
            if (iLeft > 0)
            {
                m_listPool.RemoveRange(1, iLeft);
            }

            //清空pool中的对象
            for (int j = 1; j < m_listPoolUsed.Count; j++)
            {
                if (m_listPoolUsed[j] is GameObject)
                {
                    GameObject go2 = m_listPoolUsed[j] as GameObject;
                    // Used objects tagged "Player" are removed from the list but not destroyed.
                    if (null != go2 && !go2.tag.Equals("Player"))
                    {
                        UnityEngine.Object.Destroy(m_listPoolUsed[j]);
                    }
                }
                m_listPoolUsed[j] = null;
            }
            iLeft = m_listPoolUsed.Count - 1;
            if (iLeft > 0)
            {
                m_listPoolUsed.RemoveRange(1, iLeft);
            }
        }
	}
}
