/*
 * Holds the load state and callbacks for one bundle name, registered in AbCacheInfoMgr under that
 * name. NewCacheAb returns the registered entry, or creates and registers one, and counts each
 * extra holder. After the bundle loads, onPostLoad can pool its main GameObject, and doPostLoad
 * fires the queued callbacks once. Release drops one holder; at zero it clears callbacks and
 * lowers the shared AbInfoData count, which is keyed by model key so several names can share one
 * loaded bundle, and unloads the bundle when that count reaches zero.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

namespace AbMgr
{
    public class AbCacheInfo
    {
        public string resName;	// abname include ext
        public short usedNum;
        private int holdNum = 1;    // 共用此资源的持有者数
        /// <summary>
        /// Combined delegate, invoked once with the bundle and then cleared.
        /// </summary>
        private UnityAction<AssetBundle> actionCB;

        public List<NotifyHandlerString> listCallBack;

        public AbCacheInfo()
        {
        }

        public bool Match(string key)
        {
            return resName != null && resName == key;
        }

        public void Dump()
        {
        }

        /// <summary>
        /// Maps a resource path to the key of the bundle it lives in, using the next-to-last path
        /// segment. Examples: "Hero/Animations/Knight/run" gives "Hero/Role_Knight",
        /// "Effect/Fire/a" gives "Effect/Effect_Fire", "Weapons/Sword/a" gives
        /// "Weapons/Weapon_Sword", and other paths map to themselves. Checks run in this order, so
        /// the first match wins.
        /// </summary>
        public static string getModelKey(string path)
        {
            string[] kk = path.Split('/');
            string modelKey = path;

            if (path.Contains("Hero/Animations"))
            {
                modelKey = "Hero/Role_" + kk[kk.Length - 2];
            }
            else if (path.Contains("Effect/"))
            {
                modelKey = kk[0] + "/" + kk[0] + "_" + kk[kk.Length - 2];
            }
            else if (path.Contains("Weapons/"))
            {
                modelKey = kk[0] + "/Weapon_" + kk[kk.Length - 2];
            }
            return modelKey;
        }

        /// <summary>
        /// Last path segment, the object name loaded from the bundle.
        /// </summary>
        string getObjKey()
        {
            string[] kk = resName.Split('/');
            if (kk.Length > 0)
                return kk[kk.Length - 1];
            return string.Empty;
        }

        public string getModelKey()
        {
            return getModelKey(resName);
        }

        public bool canEnterPostLoad()
        {
            return true;
        }


        /// <summary>
        /// When bSetPool is set, loads the object named by the last path segment as a GameObject
        /// and hands it to the pool cache under resName. Callbacks run whenever the bundle record
        /// exists, even without a main asset.
        /// </summary>
        public void onPostLoad(bool bSetPool)
        {
            AbInfoData abInfo = AbCacheInfoMgr.Instance.GetAbInfoData(resName);
            if (abInfo != null && abInfo.ab != null)
            {
                if (abInfo.ab.mainAsset != null)
                {
                    if (bSetPool)
                    {
                        UnityEngine.Object res = abInfo.ab.Load(getObjKey(), typeof(GameObject));
                        if (res != null)
                            galvaTra.MemCache.GameObjectCachePool.GameObjectCacheMgr.GetInstance().SetObject(resName, res);
                    }
                }
                else
                {
                    Debug.Log("pInfo.ab.mainAsset == null" + resName);
                }

                doPostLoad(resName, abInfo.ab);
            }
            else
            {
                Debug.Log("LoadResAsset : not found pathAb:" + resName);
            }
        }

        public void doPostLoad(string path, AssetBundle src)
        {
            AbInfoData abInfo = AbCacheInfoMgr.Instance.GetAbInfoData(resName);
            if (abInfo != null && abInfo.ab != src)
                abInfo.ab = src;

            // Cleared after the pass so each callback fires once per load.
            if (listCallBack != null)
            {
                for (int i = 0; i < listCallBack.Count; ++i)
                {
                    if (listCallBack[i] != null)
						listCallBack[i](path);
                }
                listCallBack.Clear();
            }

            if (actionCB != null)
            {
                // Without a bundle record the action is dropped without being called.
                if (abInfo != null)
                    actionCB(abInfo.ab);
                actionCB = null;
            }
        }

        public void addAction(UnityAction<AssetBundle> act)
        {
            // Adds with +=, so the same action added twice runs twice, unlike addCB, which skips
            // duplicates.
            if (actionCB == null)
                actionCB = act;
            else
                actionCB += act;
        }

        public void addCB(NotifyHandlerString callBackFun)
        {
            if (listCallBack == null)
                listCallBack = new List<NotifyHandlerString>();

            for (int i = 0; i < listCallBack.Count; ++i)
            {
                if (listCallBack[i] == callBackFun)
                    return;
            }

            listCallBack.Add(callBackFun);
        }

        /// <summary>
        /// holdNum starts at 1 for the creator and NewCacheAb raises it; only the last release
        /// unloads.
        /// </summary>
        public void Release()
        {
            if (--holdNum > 0)
                return;

			if (listCallBack != null)
				listCallBack.Clear();

            if (actionCB != null)
                actionCB = null;

            impUnload();
        }

        void impUnload()
        {
            AbCacheInfo cache = AbCacheInfoMgr.Instance.Find(resName);
            if (cache != null)
            {
                AbInfoData abInfo = AbCacheInfoMgr.Instance.GetAbInfoData(resName);
                if (abInfo != null)
                {
                    abInfo.refCount--;
                    if(abInfo.refCount == 0)
                    {
                        if ( abInfo.ab!=null)
                        {
                            abInfo.ab.Unload(false);
                            abInfo.ab = null;
                        }
                        AbCacheInfoMgr.Instance.RemoveInfoData(resName);
                    }
                }
                    
                // Remove deletes the key before calling Release again, so that nested Release
                // finds nothing registered and stops.
                AbCacheInfoMgr.Instance.Remove(resName);
            }
        }

        public static AbCacheInfo NewCacheAb(string resName, NotifyHandlerString callBackFun, UnityAction<AssetBundle> actionCB)
        {
            AbCacheInfo cache = AbCacheInfoMgr.Instance.Find(resName);
            if (cache == null)
            {
                cache = new AbCacheInfo();
                cache.resName = resName;
                AbCacheInfoMgr.Instance.Add(resName, cache);
            }
            else
            {
                cache.holdNum++;
            }

            if (callBackFun != null)
                cache.addCB(callBackFun);
            if (actionCB != null)
                cache.addAction(actionCB);

            return cache;
        }
    };
}
