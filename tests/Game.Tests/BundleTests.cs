using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using AbMgr;
using galvaTra.MemCache.GameObjectCachePool;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The asset-bundle manager as ThirdPtfMgr adds it, over bundles written here as zip files
    // under a fresh persistent-data folder, and the object pool.
    public class BundleTests : IDisposable
    {
        private readonly string mDir;
        private GameObject mHost;

        public BundleTests()
        {
            mDir = Path.Combine(Path.GetTempPath(), "bundles-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(mDir);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", mDir);
            // The managers are process-wide: empty them with their own calls.
            ABDependenceDataMgr dep = ABDependenceDataMgr.GetInstance();
            dep.DelLocalUpdateCache();
            dep.Dispose();
            dep.inOk = false;
            AbResMgr.CacheLoadingDic_ResetCount();
            AbResMgr.CacheLoadingDic_Clear();
            AbCacheInfoMgr.Instance.Clear();
            GameObjectCacheMgr.GetInstance().Dispose();
        }

        public void Dispose()
        {
            if (mHost != null)
                UnityEngine.Object.Destroy(mHost);
            PlayerLoop.Step(0.02f);
            Directory.Delete(mDir, true);
        }

        // A bundle file: a zip, one entry an asset (name, text), the first entry the main asset.
        private string Bundle(string dir, string res, params string[] entries)
        {
            string path = Path.Combine(dir, res + ".unity3d");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                for (int i = 0; i < entries.Length; i += 2)
                {
                    using (StreamWriter w = new StreamWriter(zip.CreateEntry(entries[i]).Open()))
                        w.Write(entries[i + 1]);
                }
            }
            return path;
        }

        private string Res
        {
            get { return Path.Combine(mDir, "Res"); }
        }

        private AbResMgr StartMgr()
        {
            if (mHost != null)
                UnityEngine.Object.Destroy(mHost);
            mHost = new GameObject("ThirdPtfMgr");
            mHost.AddComponent<AbResMgr>();
            return AbResMgr.Instance();
        }

        private static void Frames(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
                PlayerLoop.Step(0.02f);
            Assert.True(done());
        }

        [Fact]
        public void UpdateList()
        {
            Bundle(Res, "Update/UpdateList", "UpdateList.xml",
                "<root Ver=\"3\"><res Src=\"Model/A\" crc=\"a1\" Ver=\"2\"/><res Src=\"Model/B\" crc=\"b1\" Ver=\"1\"/></root>");
            ABDependenceDataMgr dep = ABDependenceDataMgr.GetInstance();
            StartMgr();
            Assert.True(File.Exists(ABDependenceDataMgr.LocalUpdateXml()));
            Frames(() => dep.inOk);
            Assert.Equal(3, dep.CurUpdateListVer);
            Assert.Equal(2, dep.GetResVer("Model/A"));
            Assert.False(dep.NeedUseOutRes("Model/B"));

            // The server's list against the current one: B updated, C added, A the same.
            ABResControl_t remote = new ABResControl_t();
            remote.readUpdateListFromMS(new MemoryStream(Encoding.UTF8.GetBytes(
                "<root Ver=\"4\"><res Src=\"Model/A\" crc=\"a1\" Ver=\"2\"/><res Src=\"Model/B\" crc=\"b2\" Ver=\"3\"/><res Src=\"Model/C\" crc=\"c1\" Ver=\"1\"/></root>")));
            List<ABDependenceData> ls = new List<ABDependenceData>();
            remote.CreateUpdateList(dep.m_dictOrigin, "", ls);
            Assert.Equal("Model/B:2 Model/C:1", string.Join(" ", ls.ConvertAll(d => d.srcRes + ":" + (int)d.tag)));

            // B downloaded (tag 3), C not: only B is saved, and the list keeps its version.
            ls[0].tag = '\u0003';
            dep.UpdateLocalXml(ls, 4, true);
            Assert.Equal(3, dep.GetResVer("Model/B"));

            // The next start appends the saved list to the shipped one: B comes from the out folder.
            dep.Dispose();
            dep.inOk = false;
            AbResMgr mgr = StartMgr();
            string outDir = Path.Combine(mDir, "Out") + "/";
            mgr.DirAbResOut = outDir;
            Frames(() => dep.inOk);
            Assert.Equal(3, dep.CurUpdateListVer);
            Assert.Equal(3, dep.GetResVer("Model/B"));
            Assert.True(dep.NeedUseOutRes("Model/B"));
            Assert.Equal(0, dep.GetResVer("Model/C"));
            Assert.Equal(mDir + "/Res/Model/B.unity3d", mgr.GetAssetPath("Model/B"));
            Bundle(outDir, "Model/B", "B.prefab", "");
            Assert.Equal(outDir + "Model/B.unity3d", mgr.GetAssetPath("Model/B"));
            Bundle(outDir, "Model/A", "A.prefab", "");
            Assert.Equal(mDir + "/Res/Model/A.unity3d", mgr.GetAssetPath("Model/A"));

            // A module marked for the out folder, its out file missing: loaded from the shipped folder.
            dep.UpdateLocalXml(new List<ABDependenceData> { new ABDependenceData { srcRes = "Config/Shaders", ver = 1, tag = '\u0003' } }, 4, true);
            Bundle(Res, "Config/Shaders", "a.shader", "");
            string loaded = "not yet";
            cybeZo.FS.IS_AB = true;
            mgr.LoadDataResAb(delegate(string path) { loaded = path; }, false, "");
            cybeZo.FS.IS_AB = false;
            Frames(() => loaded == null);
            Assert.NotNull(cybeZo.FS.m_ResourceABs[0]);
            cybeZo.FS.ClearResourceABs();

            // An update list that is not a bundle: taken as none shipped, and looked for again on the next call.
            dep.Dispose();
            dep.inOk = false;
            File.WriteAllText(Path.Combine(Res, "Update/UpdateList.unity3d"), "not a bundle");
            mgr = StartMgr();
            Frames(() => dep.inOk);
            List<TextAsset> lists = new List<TextAsset>();
            mgr.LoadUpdateListAb(dep.pathUpdateListIn(), delegate(TextAsset text, string path) { lists.Add(text); });
            Frames(() => lists.Count == 1);
            Assert.Null(lists[0]);
        }

        [Fact]
        public void CachedBundles()
        {
            AbResMgr mgr = StartMgr();
            string file = Bundle(Res, "Ui/Atlas", "Atlas.prefab", "");
            List<AssetBundle> got = new List<AssetBundle>();
            List<string> told = new List<string>();
            mgr.LoadCacheAb("Ui/Atlas", delegate(AssetBundle ab) { got.Add(ab); });
            Assert.Null(mgr.LoadCacheAb("Ui/Atlas", delegate(string path) { told.Add(path); }));
            Frames(() => got.Count == 1);
            File.Delete(file);
            mgr.LoadCacheAb("Ui/Atlas", delegate(AssetBundle ab) { got.Add(ab); });
            Assert.Equal(2, got.Count);
            Assert.NotNull(got[0]);
            Assert.Same(got[0], got[1]);
            Assert.Same(got[0], mgr.LoadCacheAb("Ui/Atlas", (NotifyHandlerString)null));
            Assert.Equal(new[] { "Ui/Atlas" }, told);

            // A group that shares the bundle leaves it loaded when it clears.
            AbCacheInfoGroup group = new AbCacheInfoGroup();
            group.Add("Ui/Atlas", null, null);
            group.Clear();
            Assert.Same(got[0], mgr.LoadCacheAb("Ui/Atlas", (NotifyHandlerString)null));

            // Common bundles: one that is not a bundle is an error, one without the atlas is still taken;
            // a scene with bundles off is kept without one, and unloaded.
            List<string> common = new List<string>();
            Bundle(Res, "Common/Plain", "Plain.prefab", "");
            File.WriteAllText(Path.Combine(Res, "Common/Bad.unity3d"), "not a bundle");
            mgr.LoadCommonAb("Bad", delegate(string path) { common.Add(path); }, true);
            mgr.LoadCommonAb("Plain", delegate(string path) { common.Add(path); }, true);
            Frames(() => common.Count == 1);
            Assert.Equal(new[] { "Plain" }, common);
            mgr.LoadSceneAb("Level1", delegate(string path) { common.Add(path); }, true);
            Assert.True(mgr.GetSceneAllowActivation("Level1"));
            mgr.UnLoadScene("Level1");
            Assert.False(mgr.GetSceneAllowActivation("Level1"));

            // A preload fills the pool; the models then come from it.
            Bundle(Res, "Model/Npc_A", "Npc_A.prefab", "");
            Bundle(Res, "Model/Npc_B", "Npc_B.prefab", "");
            Assert.Null(mgr.LoadCacheModel("Model/Npc_A", null));
            AbResLoadTask task = new AbResLoadTask(mgr);
            task.SetPreLoadData("Model/Npc_A");
            task.SetPreLoadData("Model/Npc_B");
            task.beginPreLoad();
            Assert.False(task._mainFinished);
            Frames(() => task._mainFinished);
            GameObject a = mgr.LoadCacheModel("Model/Npc_A", null);
            Assert.Equal("Npc_A(Clone)", a.name);
            Assert.NotSame(a, mgr.LoadCacheModel("Model/Npc_A", null));
            Assert.Equal("Npc_B(Clone)", mgr.LoadCacheModel("Model/Npc_B", null).name);
            mgr.ClearResLoadTask(true);
            Assert.Null(mgr.LoadCacheModel("Model/Npc_B", null));
        }

        [Fact]
        public void Sounds()
        {
            AbResMgr mgr = StartMgr();
            List<string> heard = new List<string>();
            mgr.LoadSoundAb("Sound/Chapter2/Sound9", delegate(string path, AudioClip clip) { heard.Add("none"); });
            Bundle(Res, "Sound/Sound_Chapter1", "Sound9.ogg", "", "Sound17.ogg", "");
            mgr.LoadSoundAb("Sound/Chapter1/Sound17", delegate(string path, AudioClip clip) { heard.Add("1 " + path + " " + clip.name); });
            mgr.LoadSoundAb("Sound/Chapter1/Sound17", delegate(string path, AudioClip clip) { heard.Add("2 " + path + " " + clip.name); });
            Frames(() => heard.Count == 2);
            Assert.Equal(new[] { "1 Sound/Chapter1/Sound17 Sound17", "2 Sound/Chapter1/Sound17 Sound17" }, heard);

            // A bundle that was missing is looked for again on the next call.
            Bundle(Res, "Sound/Sound_Chapter2", "Sound9.ogg", "");
            mgr.LoadSoundAb("Sound/Chapter2/Sound9", delegate(string path, AudioClip clip) { heard.Add("3 " + clip.name); });
            Frames(() => heard.Count == 3);
            Assert.Equal("3 Sound9", heard[2]);
        }

        [Fact]
        public void ObjectPool()
        {
            GameObjectCachPool pool = new GameObjectCachPool();
            GameObject ori = new GameObject("Ori");
            List<GameObject> objs = new List<GameObject>();
            Assert.True(pool.Push(ori));
            for (int i = 1; i < 16; i++)
            {
                objs.Add(new GameObject("Obj" + i));
                Assert.True(pool.Push(objs[i - 1]));
            }
            Assert.False(pool.Push(new GameObject("Over")));

            // From the pool first, the last pushed; one in use still counts to the bound.
            Assert.Same(objs[14], pool.Pop(true));
            Assert.False(pool.Push(new GameObject("Over")));
            Assert.True(pool.Push(objs[14]));
            Assert.Equal(16, pool.Count);

            // WashSome keeps the original only.
            pool.WashSome();
            PlayerLoop.Step(0.02f);
            Assert.Equal(1, pool.Count);
            Assert.True(objs[0] == null);
            Assert.False(ori == null);

            // Kept: a copy of the original; not kept: the original, then a copy of the one in use.
            GameObject copy = (GameObject)pool.Pop(true);
            Assert.Equal("Ori(Clone)", copy.name);
            Assert.Equal(1, pool.Count);
            Assert.Same(ori, pool.Pop(false));
            Assert.Equal("Ori(Clone)(Clone)", pool.Pop(false).name);
            Assert.Equal(0, pool.Count);

            pool.Dispose();
            PlayerLoop.Step(0.02f);
            Assert.Null(pool.Pop(true));
            Assert.True(copy == null);

            // The manager: one pool per name, its object placed where asked.
            GameObjectCachPool found;
            GameObjectCacheMgr.GetInstance().SetObject("Model/Ori", new GameObject("Ori"));
            GameObject placed = (GameObject)GameObjectCacheMgr.GetInstance().GetPoolObject("Model/Ori", new Vector3(1, 2, 3), out found, true, true);
            Assert.Equal(new Vector3(1, 2, 3), placed.transform.position);
            Assert.Equal(1, found.Count);
            Assert.Null(GameObjectCacheMgr.GetInstance().GetPoolObject("Model/None", Vector3.zero, out found, true, true));
        }
    }
}
