/*
 * Loads asset bundles from local files and hands the results to callbacks: data-resource bundles,
 * common and scene bundles, the update list, sound clips and cached bundles. Each loader reads the
 * file's bytes, creates the bundle from memory inside a coroutine, then dispatches the result.
 * Static dictionaries keyed by path merge concurrent requests: the first request starts the
 * coroutine, later ones only add callbacks, and completion invokes them all and removes the entry.
 * The instance set in the constructor holds the input and output directories that path resolution
 * chooses between. The cleanup methods reset usage counts, unload idle bundles and clear caches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using galvaTra.MemCache.GameObjectCachePool;

namespace AbMgr
{
/// <summary>
/// StartCoroutine, cacheDir, m_dirResIn, m_dirResOut and m_AbResLoadTasks are not declared here, so
/// they come from BaseAbResLoad or its bases.
/// </summary>
public class AbResMgr : BaseAbResLoad
{
    /// <summary>
    /// Entry for a loaded scene or common bundle, kept by path in m_dictABScene or m_dictABCommon
    /// until unloaded.
    /// </summary>
    private class AbSceneInfo
    {
        public AssetBundle ab;
        public bool allowSceneActivation;
    }

    /// <summary>
    /// A sound request in flight: the clip name to load from the bundle, and every callback waiting
    /// for that bundle.
    /// </summary>
    private class AbSoundInfo
    {
        public string assetName;
        public List<NotifyHandlerAudioClip> listCallBack = new List<NotifyHandlerAudioClip>();
    }

    /// <summary>
    /// Callbacks waiting on one path; loadCompleteCallBackAssetText drains listCallBackTextAsset
    /// when the load ends.
    /// </summary>
    private class AbResInfo
    {
        public List<NotifyHandlerString> listCallBack = new List<NotifyHandlerString>();
        public List<NotifyHandlerTextAsset> listCallBackTextAsset = new List<NotifyHandlerTextAsset>();
    }

    /// <summary>
    /// When the output directory starts with this prefix, loadDataRes skips the File.Exists check,
    /// because the prefix is not a plain file path.
    /// </summary>
    private const string FILE_PREFIX = "file://";

    /// <summary>
    /// Created in the constructor with bOnlyLoad set; ClearResLoadTask clears its preload.
    /// </summary>
    public AbResLoadTask m_BattleHelperTask;
    public AbResLoadTask m_BattlePreLoadTask;

    /// <summary>
    /// On iOS, reads come from the app's Raw folder and writes go to persistent data. On every
    /// other platform both directories point to the same persistent folder.
    /// </summary>
    private AbResMgr()
    {
		
		if (Application.platform == RuntimePlatform.Android)
		{
			m_dirResIn = Application.persistentDataPath + "/Res/";
			m_dirResOut = Application.persistentDataPath + "/Res/";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			m_dirResIn = Application.dataPath + "/Raw/Res/";
			m_dirResOut = Application.persistentDataPath + "/Res/";
		}
		else
		{
			m_dirResIn = Application.persistentDataPath + "/Res/";
			m_dirResOut = Application.persistentDataPath + "/Res/";
		}

        // Instance() only returns a value after this line has run; before that it logs an error
        // and returns null.
        _instance = this;

        m_BattlePreLoadTask = new AbResLoadTask(this);
        m_BattleHelperTask = new AbResLoadTask(this);
		m_BattleHelperTask.bOnlyLoad = true;

        cybeZo.TSingleton<ABDependenceDataMgr>.GetInstance().FirstReleaseCheck();

    }

    //scene
    static Dictionary<string, AbSceneInfo> m_dictABScene = new Dictionary<string, AbSceneInfo>();
	/// <summary>
	/// Dictionary.Add throws if the same path is registered twice without being removed first.
	/// </summary>
	static Dictionary<string, AbSceneInfo> m_dictABCommon = new Dictionary<string, AbSceneInfo>();

    //sound
    private static Dictionary<string, AbSoundInfo> m_dictSound = new Dictionary<string, AbSoundInfo>();
    /// <summary>
    /// A key is present only while that path's load is in flight; its completion removes it.
    /// </summary>
    private static Dictionary<string, AbResInfo> m_dictResLoading = new Dictionary<string, AbResInfo>();
    /// <summary>
    /// Unlike the other maps, entries stay after a successful load and are removed only by
    /// CacheLoadingDic_Clear.
    /// </summary>
    private static Dictionary<string, AbCacheInfo> m_dictCacheLoading = new Dictionary<string, AbCacheInfo>();

    /// <summary>
    /// PlayerPrefs key read by loadUpdateList. When the key is missing, a random number is returned
    /// instead.
    /// </summary>
    private static string GAME_UPDATELIST_VER = "x_game_updatelist_version";

    /// <summary>
    /// Zeroes every usage count, so the next CacheLoadingDic_Clear treats every loaded bundle as
    /// idle; ClearCache calls the two in that order to drop everything.
    /// </summary>
    static public void CacheLoadingDic_ResetCount()
    {
        foreach (var iter in m_dictCacheLoading)
        {
            AbCacheInfo cac = iter.Value;
            cac.usedNum = 0;
        }
    }

    /// <summary>
    /// Drops entries whose bundle is loaded with usedNum 0, and entries with no loaded bundle
    /// (still loading or failed). Entries still in use are kept.
    /// </summary>
    static public void CacheLoadingDic_Clear()
    {
        List < AbCacheInfo > listNeedClearNow = new List<AbCacheInfo>();
        foreach (var iter in m_dictCacheLoading)
        {
            AbCacheInfo cac = iter.Value;
            AbInfoData data = AbCacheInfoMgr.Instance.GetAbInfoData(cac.resName);
            if (data != null && data.ab != null)
            {
                if (cac.usedNum == 0)
                {
                    listNeedClearNow.Add(iter.Value);

                    // Unload(false) frees the bundle's data but leaves objects already loaded from
                    // it alive.
                    data.ab.Unload(false);
                }
            }
            else
            {
                listNeedClearNow.Add(iter.Value);
            }
        }
        // Removal waits until after the foreach, because changing a Dictionary while enumerating
        // it throws.
        for (int i = 0; i < listNeedClearNow.Count; ++i)
        {
            m_dictCacheLoading.Remove(listNeedClearNow[i].resName);
            listNeedClearNow[i].Release();
        }
        listNeedClearNow.Clear();

        // Runs after the bundles are unloaded, so assets they referenced can now be freed.
        cybeZo.FS.UnloadUnusedAssets();
    }

    private static AbResMgr _instance = null;

    public static AbResMgr Instance()
    {
        if (_instance == null)
        {
            Debug.LogError("AbResMgr::instance == null");
        }

        return _instance;
    }

    /// <summary>
    /// Starts the dependence data setup; loadDataRes waits for its inOk flag before loading
    /// anything.
    /// </summary>
    virtual protected void Awake()
    {
        cybeZo.TSingleton<ABDependenceDataMgr>.GetInstance().Init();
    }

    public string DirAbResIn
    {
        get { return m_dirResIn; }
        set { m_dirResIn = value; }
    }

    public string DirAbResOut
    {
        get { return m_dirResOut; }
        set { m_dirResOut = value; }
    }

    /// <summary>
    /// Order matters: counts are reset before clearing so every cached bundle is dropped, then the
    /// resource bundles, Unity's cache and the local update cache go. callBack must be non-null; it
    /// always receives null.
    /// </summary>
    public void ClearCache(NotifyHandlerString callBack, string strLan)
    {
        Debug.LogWarning("ClearCache: 0");
        CacheLoadingDic_ResetCount();
        CacheLoadingDic_Clear();
        ClearCacheImp();

        // Fixed under persistentDataPath, whatever m_dirResOut has been set to.
        string filename = Application.persistentDataPath + "/Res/Update/UpdateListOut.unity3d";
        if (System.IO.File.Exists(filename))
        {
            System.IO.File.Delete(filename);
        }

		callBack(null);
    }

    private static void ClearCacheImp()
    {
        cybeZo.FS.ClearResourceABs();
        Caching.CleanCache();
		cybeZo.TSingleton<ABDependenceDataMgr>.GetInstance().DelLocalUpdateCache();
    }

    /// <summary>
    /// Position i matches slot i of FS.m_ResourceABs and ClearResourceAB(i). The loops in
    /// beginHotUpdate and loadDataRes stop at 1, so only "Config/Shaders" is processed.
    /// </summary>
    static string[] mods = new string[] { "Config/Shaders", "Config/behaviour", "Config/configs", "Config/LuaRoot", "UI/UIPrefab" };

    /// <summary>
    /// Linear scan returning the first entry whose srcRes equals model, or null when there is no
    /// match or the list is empty.
    /// </summary>
    public static ABDependenceData findInHotList(List<ABDependenceData> hotList, string model)
    {
        for (int i = 0; i < hotList.Count; ++i)
        {
            if (hotList[i].srcRes == model)
                return hotList[i];
        }
        return null;
    }

    /// <summary>
    /// Uses the output directory only when the dependence data asks for it and the file exists
    /// there; otherwise it falls back to the input directory. Example: "UI/Login" with no output
    /// copy gives m_dirResIn + "UI/Login.unity3d".
    /// </summary>
    public string GetAssetPath(string strAssetName)
    {
        string prefix = null;
        if (cybeZo.TSingleton<ABDependenceDataMgr>.GetInstance().NeedUseOutRes(strAssetName))
        {
            prefix = m_dirResOut;
            string url = prefix + strAssetName + ".unity3d";
            if (!System.IO.File.Exists(url))
            {
                prefix = null;
            }
        }

        if (prefix == null)
        {
            prefix = m_dirResIn;
        }
        return prefix + strAssetName + ".unity3d";
    }

	/// <summary>
	/// Empties resource slot i when mods[i] is in the hot list; with size 1, only the shader bundle
	/// slot can be cleared.
	/// </summary>
	public void beginHotUpdate(List<ABDependenceData> hotList, string strLan)
    {
        int size = 1;
        for (int i = 0; i < size; ++i)
        {
            ABDependenceData pDep = findInHotList(hotList, mods[i]);
            if (pDep != null)
            {
                cybeZo.FS.ClearResourceAB(i);
            }
        }
    }

    /// <summary>
    /// Polls once per frame until the dependence data is ready. With IS_LitUpdate, idxEnd is 0, so
    /// no bundle loads and only the callback runs.
    /// </summary>
    private IEnumerator loadDataRes(NotifyHandlerString callBack, bool bIgnoreNotChanged, string strLan)
    {
        while (!cybeZo.TSingleton<ABDependenceDataMgr>.GetInstance().inOk)
        {
            yield return null;
        }

        int idxStart = 0;
        int idxEnd = 1;
        if (cybeZo.FS.IS_LitUpdate)
        {
            idxEnd = 0;
        }

        for (int i = idxStart; i < idxEnd; i++)
        {
            // An already loaded bundle is kept unless its dependence entry has tag 3, the same
            // value isConfigUpdated tests; a missing entry also forces a reload.
            if (bIgnoreNotChanged
                && cybeZo.FS.m_ResourceABs[i] != null)
            {
                ABDependenceData pDep = cybeZo.TSingleton<ABDependenceDataMgr>.GetInstance().GetData(mods[i]);
                bool ignore = pDep != null && pDep.tag != 3;
                if (ignore)
                {
                    Debug.Log("ignore: " + mods[i]);
                    continue;
                }
            }

            // The slot is emptied before loading, so it stays empty when the file is missing or
            // bundle creation fails.
            cybeZo.FS.ClearResourceAB(i);

            string assetName = mods[i];
            int ver = cybeZo.TSingleton<ABDependenceDataMgr>.GetInstance().GetResVer(assetName);
            string prefix = null;

            if (cybeZo.TSingleton<ABDependenceDataMgr>.GetInstance().NeedUseOutRes(assetName))
            {
                prefix = m_dirResOut;
                if (!prefix.StartsWith(FILE_PREFIX))
                {
                    string tt = prefix + assetName + ".unity3d";
                    if (!System.IO.File.Exists(tt))
                    {
                        prefix = null;
                    }
                }
            }

            if (prefix == null)
            {
                prefix = m_dirResIn;
            }

            string url = prefix + mods[i] + ".unity3d";
            AssetBundle ab = null;

            if (System.IO.File.Exists(url))
            {
                byte[] abData = System.IO.File.ReadAllBytes(url);

                AssetBundleCreateRequest ar = AssetBundle.CreateFromMemory(abData);

                // Suspends the coroutine until the bundle created from memory is ready.
                yield return ar;

                ab = ar.assetBundle;
            }

            if (ab == null)
            {
                Debug.Log("loadDataRes ab == null ," + url);
            }
            else
            {
                cybeZo.FS.m_ResourceABs[i] = ab;
            }
            Debug.Log("LoadResourceAB res=" + ab + ";file=" + url + ";ver=" + ver);
        }
        // Runs after the loop whatever the outcome, with a null argument; the caller cannot tell a
        // failed load from a successful one.
        callBack(null);
    }

    /// <summary>
    /// When neither IS_AB nor IS_LitUpdate is set, nothing starts and callBack is never invoked.
    /// </summary>
    public void LoadDataResAb(NotifyHandlerString callBack, bool bIgnoreNotChanged, string strLan)
    {
        if (cybeZo.FS.IS_AB || cybeZo.FS.IS_LitUpdate)
        {
            StartCoroutine(loadDataRes(callBack, bIgnoreNotChanged, strLan));
        }
    }

	public bool isConfigUpdated()
	{
		ABDependenceData pDep = cybeZo.TSingleton<ABDependenceDataMgr>.GetInstance().GetData("Config/configs");
		return pDep != null && pDep.tag == 3;
	}

    #region Common资源库
	/// <summary>
	/// Loads "Common/&lt;path&gt;" from the directory cacheDir returns, and registers it under
	/// path.
	/// </summary>
	public void LoadCommonAb(string path, NotifyHandlerString callBack, bool allowSceneActivation)
	{
		StartCoroutine(loadCommon(path, callBack, allowSceneActivation));
	}

	/// <summary>
	/// Unlike onLoadSceneAB, the callback here may be null.
	/// </summary>
	void onLoadCommonAB(string path, NotifyHandlerString callBack, bool allowSceneActivation, AssetBundle ab)
	{
		AbSceneInfo info = new AbSceneInfo();
		info.ab = ab;
		info.allowSceneActivation = allowSceneActivation;
		m_dictABCommon.Add(path, info);
		if (callBack != null)
		{
            callBack(path);
		}
	}

    private IEnumerator loadCommon(string path, NotifyHandlerString callBack, bool allowSceneActivation)
    {
        string dir = cacheDir("Common/" + path);
        string pathScene = dir + "Common/" + path;
        pathScene = pathScene + ".unity3d";
        AssetBundle ab = null;
        if (System.IO.File.Exists(pathScene))
        {
            byte[] abData = System.IO.File.ReadAllBytes(pathScene);

            AssetBundleCreateRequest ar = AssetBundle.CreateFromMemory(abData);

            yield return ar;

            ab = ar.assetBundle;

            if (ab != null)
            {
                bool judge = ab.Contains("CommonPrefab");
                judge = ab.Contains("CGPrefabChapter2");
                // The atlas instance is marked DontDestroyOnLoad, so it survives scene changes;
                // the bundle itself stays registered in m_dictABCommon.
                UIAtlas prefab = ab.Load("CommonPrefab", typeof(UIAtlas)) as UIAtlas;
                if (prefab != null)
                {
                    prefab = Instantiate(prefab) as UIAtlas;
                    DontDestroyOnLoad(prefab.gameObject);
                }
            }
        }

		// On failure only an error is logged; callBack is never invoked.
		if (ab == null)
		{
			Debug.LogError("LoadCommon path:" + pathScene + " error");
		}
		else
		{
			onLoadCommonAB(path, callBack, allowSceneActivation, ab);
		}
    }
    #endregion

    #region Scene场景库
    /// <summary>
    /// Without bundle mode, the path is registered with a null bundle and callBack runs at once,
    /// before this method returns.
    /// </summary>
    public void LoadSceneAb(string path, NotifyHandlerString callBack, bool allowSceneActivation)
    {
        if (cybeZo.FS.IS_AB || cybeZo.FS.IS_LitUpdate)
        {
            StartCoroutine(loadScene(path, callBack, allowSceneActivation));
        }
        else
        {
            onLoadSceneAB(path, callBack, allowSceneActivation, null);
        }
    }

    /// <summary>
    /// callBack must be non-null. Add throws on a path already present, so a scene must be removed
    /// with UnLoadScene before it is loaded again.
    /// </summary>
    void onLoadSceneAB(string path, NotifyHandlerString callBack, bool allowSceneActivation, AssetBundle ab)
    {
        AbSceneInfo info = new AbSceneInfo();
        info.ab = ab;
        info.allowSceneActivation = allowSceneActivation;
        m_dictABScene.Add(path, info);
        callBack(path);
    }

    private IEnumerator loadScene(string path, NotifyHandlerString callBack, bool allowSceneActivation)
    {
        string dir = cacheDir("Level/" + path);
        string pathScene = dir + "Level/" + path;
        pathScene = pathScene + ".unity3d";
        AssetBundle ab = null;
        if (System.IO.File.Exists(pathScene))
        {
            byte[] abData = System.IO.File.ReadAllBytes(pathScene);

            AssetBundleCreateRequest ar = AssetBundle.CreateFromMemory(abData);

            yield return ar;

            ab = ar.assetBundle;
        }

        // On failure nothing is registered and callBack never runs.
        if (ab == null)
        {
            Debug.LogError("LoadScene path:" + pathScene + " error");
        }
        else
        {
            onLoadSceneAB(path, callBack, allowSceneActivation, ab);
        }
    }

    /// <summary>
    /// Returns false for a path that was never loaded or was already unloaded.
    /// </summary>
    public bool GetSceneAllowActivation(string path)
    {
        if (m_dictABScene != null && m_dictABScene.ContainsKey(path))
        {
            return m_dictABScene[path].allowSceneActivation;
        }
        return false;
    }

    /// <summary>
    /// Removes the entry even when its bundle is null, such as scenes registered outside bundle
    /// mode, so the path can be loaded again.
    /// </summary>
    public void UnLoadScene(string path)
    {
        if (m_dictABScene != null && m_dictABScene.ContainsKey(path))
        {
            if (m_dictABScene[path].ab != null)
            {
                m_dictABScene[path].ab.Unload(false);
            }
            m_dictABScene.Remove(path);
        }
    }
    #endregion
    //---------------------

    //for main DataRes
    public void LoadUpdateListAb(string path, NotifyHandlerTextAsset callBack)
    {
        // path is a full file path. Two calls for the same path before completion start one
        // coroutine; both callbacks go in the list and both are invoked when it ends.
        if (m_dictResLoading.ContainsKey(path))
        {
            m_dictResLoading[path].listCallBackTextAsset.Add(callBack);
        }
        else
        {
            AbResInfo info = new AbResInfo();
            info.listCallBackTextAsset.Add(callBack);
            m_dictResLoading.Add(path, info);
            info = null;

            StartCoroutine(loadUpdateList(path, callBack));
        }
    }

    /// <summary>
    /// newVer is only logged; no other line here reads it.
    /// </summary>
    private IEnumerator loadUpdateList(string path, NotifyHandlerTextAsset callBack)
    {
        // Random.Range's upper bound is exclusive for ints, so rand falls in 1 through 2099999999.
        int rand = Random.Range(1, 2100000000);
        int newVer = PlayerPrefs.GetInt(GAME_UPDATELIST_VER, rand);
        Debug.Log("AbResMgr::loadUpdateList: path=" + path + ";newVer = " + newVer);

        Debug.Log("loadUpdateList path:" + path);

        AssetBundle ab = null;
        if (System.IO.File.Exists(path))
        {
            byte[] abData = System.IO.File.ReadAllBytes(path);
            if (abData != null)
            {
                Debug.Log("loadUpdateList abData:" + abData.Length);

            }
            AssetBundleCreateRequest ar = AssetBundle.CreateFromMemory(abData);
            yield return ar;
            ab = ar.assetBundle;
            
            Debug.Log("loadUpdateList ab:" + ab);

        }

        // On failure every waiting callback still runs, with a null TextAsset.
        if (ab == null)
        {
            Debug.LogError("AbResMgr::loadUpdateList :Load updateList fail!");
            loadCompleteCallBackAssetText(path, null);
        }
        else
        {
            // The text is loaded from the bundle's main asset before Unload(false), so it stays
            // valid after the bundle is released.
            TextAsset text = ab.Load(ab.mainAsset.name, typeof(TextAsset)) as TextAsset;
            ab.Unload(false);

            loadCompleteCallBackAssetText(path, text);
        }
    }

    #region LoadSoundRes
    /// <summary>
    /// Returns true only for the first request of a key, which then must start the load. Requests
    /// whose paths share the same directory map to the same key and only add their callback.
    /// </summary>
    private bool CheckSoundRes(string path, NotifyHandlerAudioClip callBack)
    {
        string key = getSoundKey(path);

        if (m_dictSound.ContainsKey(key))
        {
            m_dictSound[key].listCallBack.Add(callBack);
            return false;
        }

        AbSoundInfo info = new AbSoundInfo();
        info.listCallBack.Add(callBack);
        info.assetName = getSoundAssetName(path);

        m_dictSound.Add(key, info);
        info = null;

        return true;
    }

    /// <summary>
    /// Loads the clip once per waiting callback and passes each one the path given here, the path
    /// of the request that started the load. Then it unloads the bundle with false, so the clips
    /// stay alive, and removes the entry.
    /// </summary>
    private void UnloadSoundRes(string path, AssetBundle ab)
    {
        string key = getSoundKey(path);

        if (m_dictSound.ContainsKey(key))
        {
            for (int i = 0; i < m_dictSound[key].listCallBack.Count; i++)
            {
                AudioClip  clip = ab.Load(m_dictSound[key].assetName, typeof(AudioClip)) as AudioClip;

                // A missing clip skips that callback only; the rest still run, and the entry is
                // still removed.
                if (clip == null)
                {
                    Debug.LogError("AbResMgr::UnloadSoundRes :not found res:" + m_dictSound[key].assetName);
                    continue;
                }
                m_dictSound[key].listCallBack[i].Invoke(path, clip);
            }
           


            ab.Unload(false);
            m_dictSound.Remove(key);
        }
        else
        {
            Debug.LogError("AbResMgr::UnloadSoundRes :m_dictSound error!");
        }
    }

    public void LoadSoundAb(string path, NotifyHandlerAudioClip callBack)
    {
        if (CheckSoundRes(path, callBack))
        {
            StartCoroutine(loadSound(path, callBack));
        }
    }

    /// <summary>
    /// Adds "Sound_" after the first folder of the path's directory. Example: "Audio/UI/click"
    /// gives str1 "Audio/UI", firstIndex 6, and the key "Audio/Sound_UI". A directory without a
    /// slash, as in "Sfx/click", gives "Sound_Sfx". A path with no slash at all throws in
    /// Substring.
    /// </summary>
    private string getSoundKey(string path)
    {
        int lastIndex = path.LastIndexOf('/');
        string str1 = path.Substring(0, lastIndex);
        int firstIndex = str1.IndexOf('/') + 1;
        return str1.Substring(0, firstIndex) + "Sound_" + str1.Substring(firstIndex);
    }

    /// <summary>
    /// "Audio/UI/click" gives "click"; a path with no slash logs an error and returns an empty
    /// string.
    /// </summary>
    private string getSoundAssetName(string path)
    {
        int index = path.LastIndexOf('/');
        if (index == -1)
        {
            Debug.LogError("AbResMgr::getSoundAssetName :res path error:" + path);
            return string.Empty;
        }
        index++;

        return path.Substring(index);
    }

    /// <summary>
    /// The bundle file is cacheDir(key) + key + ".unity3d", so every clip in one directory comes
    /// from one bundle.
    /// </summary>
    private IEnumerator loadSound(string path, NotifyHandlerAudioClip callBack)
    {
        int index = path.LastIndexOf('/');

        string filepath = path.Substring(0, index);
        index++;
        string assetName =  path.Substring(index);
        string model = getSoundKey(path);

        string dir = cacheDir(model);
        int newVer = cybeZo.TSingleton<ABDependenceDataMgr>.GetInstance().GetResVer(model);
        string pathSound = dir + model;
        pathSound = pathSound + ".unity3d";

        AssetBundle ab = null;

        if (System.IO.File.Exists(pathSound))
        {
            byte[] abData = System.IO.File.ReadAllBytes(pathSound);

            AssetBundleCreateRequest ar = AssetBundle.CreateFromMemory(abData);

            yield return ar;

            ab = ar.assetBundle;
        }

        // On failure the entry is removed without invoking its callbacks, so the next request for
        // that key starts a new load.
        if (ab == null)
        {
            if (m_dictSound.ContainsKey(model))
            {
                m_dictSound.Remove(model);
            }
            Debug.LogError("AbResMgr::LoadSoundAb path:" + pathSound + " error");
        }
        else
        {
            UnloadSoundRes(path, ab);
        }
    }
    #endregion


    /// <summary>
    /// Invokes each waiting callback with the text (possibly null) and the name, then removes the
    /// entry so a later request loads again.
    /// </summary>
    private void loadCompleteCallBackAssetText(string resName, TextAsset  text)
    {

        if (m_dictResLoading.ContainsKey(resName))
        {
            for (int i = 0; i < m_dictResLoading[resName].listCallBackTextAsset.Count; i++)
            {
                m_dictResLoading[resName].listCallBackTextAsset[i](text,resName);
            }
            m_dictResLoading.Remove(resName);
        }
        else
        {
            Debug.LogError("AbResMgr::loadCompleteCallBackAssetText: m_dictSound error!");
        }
    }

   	/// <summary>
   	/// A bundle already loaded is handed to OnFinished synchronously; one still loading gets the
   	/// action queued; an unknown name creates an entry and starts the load. The return value is
   	/// always 1.
   	/// </summary>
   	public int LoadCacheAb(string resName, UnityEngine.Events.UnityAction<AssetBundle> OnFinished) {

        //cache load
        AbCacheInfo ac = null;
        m_dictCacheLoading.TryGetValue(resName, out ac);
        if (ac != null)
        {
            AbInfoData data = AbCacheInfoMgr.Instance.GetAbInfoData(resName);
            AssetBundle ab = data == null ? null:data.ab;
            if (ab == null)
            {
                ac.addAction(OnFinished);
            }
            else
            {
                OnFinished(ab);
            }
        }
        else
        {
            //new cac
            ac = AbCacheInfo.NewCacheAb(resName, null, OnFinished);
            m_dictCacheLoading.Add(resName, ac);
            //load
            StartCoroutine(LoadCacheAB(ac, null, OnFinished));
        }

        return 1;
	}

    /// <summary>
    /// Returns the bundle when it is already loaded, and in that case callBackFun is not queued.
    /// Otherwise it returns null and callBackFun is notified later through the AbCacheInfo entry.
    /// </summary>
    public AssetBundle LoadCacheAb(string resName, NotifyHandlerString callBackFun)
    {
        AbCacheInfo ac = null;
        m_dictCacheLoading.TryGetValue(resName, out ac);
        AbInfoData data = AbCacheInfoMgr.Instance.GetAbInfoData(resName);
        AssetBundle ab = data == null ? null : data.ab;
        if (ac != null)
        {
            if (ab == null)
            {
                ac.addCB(callBackFun);
            }
        }
        else
        {
            //new
            ac = AbCacheInfo.NewCacheAb(resName, callBackFun, null);
            m_dictCacheLoading.Add(resName, ac);

            //load
            StartCoroutine(LoadCacheAB(ac, callBackFun, null));
        }

        return ab;
    }
    /// <summary>
    /// On success doPostLoad hands the bundle to the queued callbacks. On failure the entry stays
    /// in m_dictCacheLoading without a bundle, so later requests queue on it until
    /// CacheLoadingDic_Clear removes it.
    /// </summary>
    private IEnumerator LoadCacheAB(AbCacheInfo ac, NotifyHandlerString callBackFun, UnityEngine.Events.UnityAction<AssetBundle> actionCB)
    {
        string pathAb = cacheDir(ac.resName);
        pathAb = pathAb + ac.resName + ".unity3d";
        int newVer = cybeZo.TSingleton<ABDependenceDataMgr>.GetInstance().GetResVer(ac.resName);

        AssetBundle ab = null;
        if (System.IO.File.Exists(pathAb))
        {
            byte[] abData = System.IO.File.ReadAllBytes(pathAb);

            AssetBundleCreateRequest ar = AssetBundle.CreateFromMemory(abData);

            yield return ar;

            ab = ar.assetBundle;

        }

        if (ab != null)
        {
            ac.doPostLoad(ac.resName, ab);
        }
        else
        {
            Debug.Log("AbResMgr::LoadCacheAB : not found pathAb:" + pathAb);
        }
    }
    /// <summary>
    /// Returns a pooled instance, or null. In bundle mode a null also starts a preload task that
    /// reports to nf later, so callers must handle a null return.
    /// </summary>
    public GameObject LoadCacheModel(string modelAb, NotifyHandlerString nf)
    {
        //cached
        GameObjectCachPool resFound = null;
        UnityEngine.Object retObj = cybeZo.TSingleton<GameObjectCacheMgr>.GetInstance().GetPoolObject(modelAb, Vector3.zero, out resFound, true, true);
        GameObject go = retObj as GameObject;
        if (go == null)
        {
            if (cybeZo.FS.IS_AB)
            {
                pushLoadTask(modelAb, nf);
            }
        }
        return go;
    }

    /// <summary>
    /// Each task is added to m_AbResLoadTasks so ClearResLoadTask can clear it later.
    /// </summary>
    private void pushLoadTask(string modelAb, NotifyHandlerString nf)
    {
        AbResLoadTask pLoad = new AbResLoadTask(this);
        pLoad.SetPreLoadData(modelAb, nf);
        pLoad.beginPreLoad();
        m_AbResLoadTasks.Add(pLoad);
    }

    /// <summary>
    /// StopAllCoroutines halts every coroutine on this component, including loads started by the
    /// other methods here, and then clears the given task's preload.
    /// </summary>
    public void StopTask(AbResLoadTask pTask)
    {
        if (pTask != null)
        {
            StopAllCoroutines();
            pTask.clearPreLoad();
        }
    }

    /// <summary>
    /// Clears the battle helper task and every pushed task, and can dispose of the object pool.
    /// UnloadUnusedAssets runs last, so the references those steps dropped can be freed.
    /// </summary>
    public void ClearResLoadTask(bool bDisposePool)
    {
        if (m_BattleHelperTask != null)
        {
            Debug.LogError("ClearResLoadTask:m_BattleHelperTask");

            m_BattleHelperTask.clearPreLoad();
        }

        for (int i = 0; i < m_AbResLoadTasks.Count; ++i)
        {
            m_AbResLoadTasks[i].clearPreLoad();
        }
        m_AbResLoadTasks.Clear();

        if (bDisposePool)
        {
            cybeZo.TSingleton<GameObjectCacheMgr>.GetInstance().Dispose();
        }

        cybeZo.FS.UnloadUnusedAssets();
    }
}
}
