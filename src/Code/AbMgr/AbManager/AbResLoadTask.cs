/*
 * Preloads a group of bundles for one owner, at most two at a time, with coroutines run on the
 * owning BaseAbResLoad. Callers add paths with SetPreLoadData and then call beginPreLoad. Each
 * finished LoadResAsset calls OnNotifyMainComplete, which starts the next entry until every one
 * has loaded, then sets _mainFinished and, unless bOnlyLoad is set, releases the group.
 * resetPreLoad zeroes the counters for reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using cybeZo;
using Object = UnityEngine.Object;

namespace AbMgr
{
    public class AbResLoadTask
    {
        const int maxCoLoadingNum = 2;
		/// <summary>
		/// Shared across tasks; ids start at 1.
		/// </summary>
		static int s_TaskID = 1;

        public int m_TaskId;
        private BaseAbResLoad m_LoadAgent;

        public bool _mainFinished;
		private AbCacheInfoGroup m_MainList = new AbCacheInfoGroup();
        private int _numNeedLoaded;
        private int _numLoaded;
		private int _indexLoad = 0;
		private int coLoadingNum = 0;
        public bool bOnlyLoad = false;

        public AbResLoadTask(BaseAbResLoad pp)
        {
			m_LoadAgent = pp;
			m_TaskId = s_TaskID++;
        }

        /// <summary>
        /// A marker file under dataPath switches bundle loading off, and beginPreLoad then finishes
        /// at once.
        /// </summary>
        public static bool IsAbMode()
		{
			if (File.Exists(Application.dataPath + "/EditorAb/Tmp/IsNotAbMode.txt"))
				return false;

			return true;
        }

		public void clearPreLoad()
		{
			m_MainList.Clear();
			
			FS.UnloadUnusedAssets();
		}

		public void resetPreLoad()
		{
			_mainFinished = false;

			_numNeedLoaded = 0;
			_numLoaded = 0;
			coLoadingNum = 0;
		}

		public void SetPreLoadData(string path)
		{
			SetPreLoadData(path, null);
		}

        public void SetPreLoadData(string path, NotifyHandlerString nf )
        {
            AbCacheInfo ps = m_MainList.Add(path, nf, null);
            if (ps == null)
                return;
        }
		
		public AbCacheInfo findMainLoad(string path)
		{
			return m_MainList.findCacheInfo(path);
		}

		/// <summary>
		/// Starts the entry at _indexLoad, if there is one; past the end it does nothing, so
		/// completions near the end start no more loads.
		/// </summary>
		public void autoLoadList(AbCacheInfoGroup cic , NotifyHandlerString callBackFun)
        {
			AbCacheInfo cache = cic.Get( _indexLoad );
			if( cache == null )
				return;

			++coLoadingNum;
			++_indexLoad;
			m_LoadAgent.StartCoroutine( LoadResAsset( cache, callBackFun ));
        }

        public void beginPreLoadList(AbCacheInfoGroup cic, NotifyHandlerString callBackFun)
        {
			_numLoaded = 0;
			_indexLoad = 0;
			coLoadingNum = 0;
			_numNeedLoaded = cic.Count();

            if (_numNeedLoaded > 0)
            {
				// Example: with five entries, indices 0 and 1 start here; each completion starts
				// the next, and the fifth completion finds all loaded.
				for( int i = 0; i < _numNeedLoaded && i < maxCoLoadingNum; ++i )
					autoLoadList(cic, callBackFun);
            }
        }

        protected void OnNotifyMainComplete(string strPath)
        {
			--coLoadingNum;
			++_numLoaded;

			if (_numLoaded >= m_MainList.Count())
            {
                _mainFinished = true;

                if (!bOnlyLoad)
				    clearPreLoad();
            }
            else
				autoLoadList(m_MainList, new NotifyHandlerString( OnNotifyMainComplete));
        }

        public void beginPreLoad()
        {
			if( !IsAbMode() )
			{
				_mainFinished = true;
				return;
			}

            _mainFinished = false;

			beginPreLoadMain();
        }

		protected void beginPreLoadMain()
		{
			beginPreLoadList(m_MainList, new NotifyHandlerString(OnNotifyMainComplete));
            // Covers an empty group, where 0 >= 0 and no completion callback will come.
            _mainFinished = (_numLoaded >= _numNeedLoaded);
		}

        IEnumerator LoadResAsset(AbCacheInfo pInfo, NotifyHandlerString callBackFun)
        {
            AbInfoData abInfoData= AbCacheInfoMgr.Instance.GetAbInfoData(pInfo.resName);
            if (abInfoData == null)
            {
                AbCacheInfoMgr.Instance.AddInfoData(pInfo.resName);
                abInfoData = AbCacheInfoMgr.Instance.GetAbInfoData(pInfo.resName);
            }

            if (abInfoData == null || abInfoData.ab == null)
            {
                // Waits while another coroutine reads this record's bundle, then reuses its
                // result.
                while (abInfoData.isLoading == 1)
                {
                    yield return null;
				}

				if (abInfoData.ab == null && abInfoData.isLoading != 1)
                {
                    string model = pInfo.getModelKey();

                    int newVer = ABDependenceDataMgr.GetInstance().GetResVer(model);
                    string dirEffect = BaseAbResLoad.cacheDir(model);
                    // The path uses the model key, so names sharing a model key read one file;
                    // cacheDir picks the out or in directory.
                    string pathAb = dirEffect + model + ".unity3d";

                    // If no file exists, the bundle stays null and onPostLoad only logs.
                    if (System.IO.File.Exists(pathAb))
                    {
                        byte[] abData = System.IO.File.ReadAllBytes(pathAb);
                        abInfoData.isLoading = 1;
                        AssetBundleCreateRequest createRequest = AssetBundle.CreateFromMemory(abData);
                        yield return createRequest;
                        abInfoData.ab = createRequest.assetBundle;
                        abInfoData.isLoading = 2;
					}
				}
			}

			while( !pInfo.canEnterPostLoad() )
            {
                yield return null;
            }


            // Pools the object only when the group is to be released after loading.
            pInfo.onPostLoad(!bOnlyLoad);

			if (callBackFun != null)
				callBackFun(pInfo.resName);
        }
    }
}
