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
		public void SetObject(string resName, UnityEngine.Object res)
		{
			throw new NotImplementedException("[bundles]");
		}

		public UnityEngine.Object GetPoolObject(string name, Vector3 pos, out GameObjectCachPool pool, bool bKeepOri, bool bActive)
		{
			throw new NotImplementedException("[bundles]");
		}

		public void Dispose()
		{
			throw new NotImplementedException("[bundles]");
		}
	}
}
