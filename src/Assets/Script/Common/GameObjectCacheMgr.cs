/*
 * Keeps one GameObjectCachPool per resource name. SetObject creates the pool on first use and
 * gives it the loaded resource as its first entry. GetPoolObject pops from that pool and places
 * and activates a GameObject result. Dispose releases every pool and forgets the names. A name
 * must pass through SetObject before GetPoolObject finds any pool for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;

namespace galvaTra.MemCache.GameObjectCachePool
{
	/// <summary>
	/// 对象缓存池管理,每个资源一个缓存池
	/// </summary>
	public class GameObjectCacheMgr : TSingleton<GameObjectCacheMgr>, IDisposable
	{
		private Dictionary<string, GameObjectCachPool> m_dictPool = new Dictionary<string, GameObjectCachPool>();

		/// <summary>
		/// 加载好的资源作为该池的原件(池中第一个)
		/// </summary>
		public void SetObject(string resName, UnityEngine.Object res)
		{
			GameObjectCachPool pool = null;
			if (!m_dictPool.TryGetValue(resName, out pool))
			{
				pool = new GameObjectCachPool();
				m_dictPool.Add(resName, pool);
			}

			// A pool that already holds objects keeps them, so a second SetObject for the same
			// name changes nothing.
			if (pool.Count == 0)
				pool.Push(res);
		}

		/// <summary>
		/// 从名字对应的池中取一个对象放到pos,没有则返回null
		/// </summary>
		public UnityEngine.Object GetPoolObject(string name, Vector3 pos, out GameObjectCachPool pool, bool bKeepOri, bool bActive)
		{
			if (!m_dictPool.TryGetValue(name, out pool))
				return null;

			UnityEngine.Object obj = pool.Pop(bKeepOri);
			GameObject go = obj as GameObject;
			if (go != null)
			{
				go.transform.position = pos;
				go.SetActive(bActive);
			}
			return obj;
		}

		/// <summary>
		/// 清空所有缓存池
		/// </summary>
		public void Dispose()
		{
			foreach (GameObjectCachPool pool in m_dictPool.Values)
			{
				pool.Dispose();
			}
			m_dictPool.Clear();
		}
	}
}
