/*
 * Tracks the version and checksum held for each resource bundle by merging a built-in update list
 * with a list saved on the device. ABDependenceData is one entry, keyed by its source name.
 * ABResControl_t is a keyed set of entries plus a list version; it can read itself from XML, merge
 * another set or list into itself, and compute which entries of a newer list are added or newer.
 * ABDependenceDataMgr, a singleton, loads the built-in list through AbResMgr on Init, overlays the
 * local XML under persistentDataPath, and writes merged entries back to that file after an update.
 * NeedUseOutRes treats any nonzero tag as a resource to read from the out directory.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace AbMgr
{
    // A,B: A->B  => A is Res,B is DependenceRes
    public class ABDependenceData
    {
        /// <summary>
        /// Key of the entry in ABResControl_t.dict and the Src attribute in XML.
        /// </summary>
        public string srcRes;
        /// <summary>
        /// Dep attribute; holds an empty string, not null, when the parsed XML has none.
        /// </summary>
        public string dependenceRes;
        public string crc;
        /// <summary>
        /// Version compared by Update and CreateUpdateList; merges may raise it above verRaw.
        /// </summary>
        public short ver;
        public char tag;    // 0:not update 1:add 2:update 3:del

        /// <summary>
        /// Version as parsed; ReadVerRaw copies it back into ver to undo merges.
        /// </summary>
        public short verRaw; // read from xml

        public ABDependenceData() { }

        /// <summary>
        /// Copies other's crc, version and, when non-null, dependency only if other is strictly
        /// newer; equal or older input leaves this entry, tag included, untouched. With
        /// bRedefineTag the tag becomes 2 (updated), otherwise other's tag is copied. Example: this
        /// ver 3, other ver 5 copies the fields; this ver 5, other ver 5 does nothing.
        /// </summary>
        public void Update(ABDependenceData other, bool bRedefineTag)
        {
            if (ver >= other.ver)
                return;

            if (other.dependenceRes != null)
                dependenceRes = other.dependenceRes;

            crc = other.crc;
            ver = other.ver;

            if (bRedefineTag)
                tag = '\u0002';
            else
                tag = other.tag;

        }

        /// <summary>
        /// Builds a res element with the attribute names readUpdateList reads back, so a saved
        /// entry reloads with the same source, dependency, crc and version; tag and verRaw are not
        /// written. Example: src "a", empty dependency, crc "c1", ver 3 gives &lt;res Src="a"
        /// crc="c1" Ver="3"/&gt;.
        /// </summary>
        public System.Xml.XmlElement toXMLNode_Update(System.Xml.XmlDocument doc)
        {
            XmlElement ee = doc.CreateElement("res");
            {
                XmlAttribute aa = doc.CreateAttribute("Src");
                aa.Value = srcRes;
                ee.Attributes.Append(aa);
            }
            {
                // Dep is left out when empty; on reload a missing Dep becomes an empty string
                // again.
                if (dependenceRes != null && dependenceRes.Length > 0)
                {
                    XmlAttribute aa = doc.CreateAttribute("Dep");
                    aa.Value = dependenceRes;
                    ee.Attributes.Append(aa);
                }
            }
            {
                XmlAttribute aa = doc.CreateAttribute("crc");
                aa.Value = crc;
                ee.Attributes.Append(aa);
            }
            {
                XmlAttribute aa = doc.CreateAttribute("Ver");
                aa.Value = ver.ToString();
                ee.Attributes.Append(aa);
            }

            return ee;
        }
    }

    /// <summary>
    /// Keyed set of entries plus a list-level version. Entries are stored by reference, so merges
    /// and CreateUpdateList change tags and versions on objects that other sets or lists may also
    /// hold.
    /// </summary>
    public class ABResControl_t
    {
        public Dictionary<string, ABDependenceData> dict;
        public short ver; // update list ver
        /// <summary>
        /// List version as last read by readUpdateList; ReadVerRaw restores it.
        /// </summary>
        public short verRaw;
        public short cleared; //is cleared,because use this local list ver is low then now res,cleared

        public ABResControl_t()
        {
            dict = new Dictionary<string, ABDependenceData>();
        }

        /// <summary>
        /// Returns null rather than throwing when the key is absent.
        /// </summary>
        public ABDependenceData find(string key)
        {
            ABDependenceData pp = null;
            if (dict.TryGetValue(key, out pp))
                return pp;
            return null;
        }

        /// <summary>
        /// Empties the entries only; ver and verRaw keep their values.
        /// </summary>
        public void Clear()
        {
            dict.Clear();
        }

        /// <summary>
        /// Undoes the effect of merges on versions: each entry's ver and the list ver go back to
        /// what was last parsed from XML. Tags are left as they are.
        /// </summary>
        public void ReadVerRaw()
        {
            {
                foreach (var pp in dict)
                {
                    if (pp.Value.ver != pp.Value.verRaw)
                    {
                        pp.Value.ver = pp.Value.verRaw;
                    }
                }
            }
            ver = verRaw;
        }

        /*!Base->UpdateList*/
        public void CreateUpdateList(ABResControl_t other, string strCurLan
            , List<ABDependenceData> ls
            , bool isFirstUpdate = false)
        {
            // Walks this newer list and adds to ls each entry that the other list lacks and that
            // has ver > 0 (tag 1), or that the other list holds at a lower version (tag 2).
            // Entries found only in other, or held there at an equal or higher version, are not
            // reported. Example: this x ver 5 and other x ver 3 adds x with tag 2; this y ver 0,
            // absent from other, is skipped.
            foreach (var pp in dict)
            {
                // On the first update only keys registered through InitDictTeachUpdateRes are
                // considered.
                if (isFirstUpdate)
                {
                    if (!ABDependenceDataMgr.GetInstance().IsInDictTeachUpdateRes(pp.Key))
                    {
                        continue;
                    }
                }

                var other_pp = other.find(pp.Key);
                if (other_pp != null)
                {
                    if (other_pp.ver < pp.Value.ver)
                    {
                        // The object put in ls is this list's own entry, so the tag change shows
                        // here too.
                        other_pp = pp.Value;
                        other_pp.tag = '\u0002'; //update
                        ls.Add(other_pp);
                    }
                }
                else
                {
                    other_pp = pp.Value;
                    if(other_pp.ver>0)
                    {
                        other_pp.tag = '\u0001'; // Add
                        ls.Add(other_pp);
                    }
                }
            }
        }

        /*!Base append remote*/
        public void AppendControl(ABResControl_t other)
        {
            // Merges other into this list. Known keys go through Update with the tag forced to 2
            // when other is newer. Unknown keys take other's entry object itself, tagged 1. The
            // list version becomes the larger of the two.
            foreach (var pp in other.dict)
            {
                ABDependenceData myDD = find(pp.Key);
                if (myDD != null)
                {
                    myDD.Update(pp.Value, true); //other.ver may小于 myDD.ver
                }
                else
                {
                    myDD = pp.Value;
                    myDD.tag = '\u0001'; //Add
                    dict.Add(pp.Key, myDD);
                }
            }
            Debug.Log("Append: other.ver=" + other.ver + ";ver=" + ver);
            if (other.ver > ver)
                ver = other.ver;
        }


        /// <summary>
        /// Merges a list keyed by srcRes. Entries tagged 0 are logged and skipped; known ones go
        /// through Update; new ones are inserted as the same object, with the tag set to 1 when
        /// bRedefineTag. A second entry in ls with the same srcRes finds the first one and goes
        /// through Update.
        /// </summary>
        public void AppendList(List<ABDependenceData> ls, bool bRedefineTag)
        {
            for (int i = 0; i < ls.Count; ++i)
            {
                ABDependenceData vv = ls[i];
                ABDependenceData myDD = find(vv.srcRes);
                if (vv.tag == 0)
                {
                    Debug.LogError("Not update: " + vv.srcRes);
                    continue;
                }

                if (myDD != null)
                    myDD.Update(vv, bRedefineTag);
                else
                {
                    if (bRedefineTag)
                        vv.tag = '\u0001';
                    dict.Add(vv.srcRes, vv);
                }
            }
        }

        /// <summary>
        /// Replaces the entries with those in the file at path and returns the entry count. When
        /// the file is missing the set is left unchanged and its current count is returned.
        /// Malformed XML throws from Load.
        /// </summary>
        public int LoadFromXml(string path)
        {
            {
                bool exist = File.Exists(path);
                if (exist)
                {
                    System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
                    // With no XmlResolver, external references in the file are not fetched.
                    xmldoc.XmlResolver = null;
                    xmldoc.Load(path);

                    readUpdateList(xmldoc);
                }
                else
                {
                    Debug.Log("LoadFromXml : not exist file " + path);
                }
            }

            return dict.Count;
        }

        /// <summary>
        /// Parses XML held in memory, used for the built-in list. ver is reset to 0 first so a list
        /// without a root Ver falls back to getRecordVer. On a null stream or a parse failure the
        /// method returns with ver 0 and the entries unchanged.
        /// </summary>
        public void readUpdateListFromMS(MemoryStream ms)
        {
            this.ver = 0;
            if (null == ms)
            {
                Debug.Log("readUpdateListFromMS fail!");
                return;
            }

            // Rewinding lets the same stream be parsed again, as DelLocalUpdateCache does.
            ms.Seek(0, SeekOrigin.Begin);

            XmlDocument xmldoc = new XmlDocument();
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.XmlResolver = null;
            XmlReader reader = System.Xml.XmlReader.Create(ms, settings);

            {
                try
                {
                    xmldoc.Load(reader);
                    reader.Close();
                }
                catch (System.Exception)
                {
                    Debug.Log("readUpdateListFromMS: xmldoc.Load(reader) fail");
                    return;
                }
            }

            readUpdateList(xmldoc);
        }

        public void readUpdateList(XmlDocument xmldoc)
        {
            // Clears entries but not ver, so when the root has no Ver a nonzero ver left from
            // before is kept and the fallback below is skipped.
            Clear();

            XmlElement xmlRoot = xmldoc.DocumentElement;
            if (null == xmlRoot)
            {
                Debug.Log("readUpdateListFromMS: Load: not exist root");
                return;
            }
            XmlAttribute up_VER = xmlRoot.Attributes["Ver"];
            if (up_VER != null)
            {
                // short.Parse throws on a non-numeric or out-of-range value.
                ver = short.Parse(up_VER.Value);
            }

            // Collects res elements at any depth, not only children of the root.
            XmlNodeList UpList = xmldoc.GetElementsByTagName("res");
            if (null == UpList || UpList.Count <= 0)
            {
                Debug.Log("readUpdateListFromMS: Load: not exist nodeList");
                return;
            }


            for (int i = 0; i < UpList.Count; ++i)
            {
                XmlAttributeCollection upNodeAtt = UpList[i].Attributes;
                // Elements without Src are skipped; a repeated Src makes Dictionary.Add throw.
                if (upNodeAtt["Src"] != null)
                {
                    ABDependenceData pp = new ABDependenceData();
                    pp.srcRes = upNodeAtt["Src"].Value;
                    XmlAttribute at = upNodeAtt["Dep"];
                    pp.dependenceRes = at != null ? at.Value : string.Empty;
                    at = upNodeAtt["crc"];
                    pp.crc = at != null ? at.Value : string.Empty;
                    at = upNodeAtt["Ver"];
                    // A missing Ver gives version 0, which CreateUpdateList never reports as
                    // added.
                    pp.verRaw = pp.ver = at != null ? ParseVer(at.Value) : (short)0;
                    dict.Add(pp.srcRes, pp);
                }
            }

            // Falls back to the Ver of the first UpdateList element, or 0.
            if (ver == 0)
            {
                ver = getRecordVer(xmldoc);
            }

            verRaw = ver;

            xmldoc = null;
        }

        private short getRecordVer(XmlDocument xmldoc)
        {
            XmlNodeList AttList = xmldoc.GetElementsByTagName("UpdateList");
            if (null == AttList || AttList.Count == 0)
                return 0;

            if (AttList[0].Attributes["Ver"] != null)
                return ParseVer(AttList[0].Attributes["Ver"].Value);

            return 0;
        }

        /// <summary>
        /// Convert.ToInt16 throws on text that is not a number in the short range.
        /// </summary>
        static short ParseVer(string s)
        {
            return System.Convert.ToInt16(s);
        }
    }

    /// <summary>
    /// Singleton holding two lists. m_dictOrigin is the built-in list with the local list overlaid,
    /// and all lookups use it. m_dictDatasLocal holds the contents of the local XML. inOk turns
    /// true once the built-in list callback has run.
    /// </summary>
    public class ABDependenceDataMgr : cybeZo.TSingleton<ABDependenceDataMgr>, System.IDisposable
    {
        public const string m_sPathUpdateListAb = "Update/UpdateList.unity3d";
        const string m_sPathUpdateListOutAb = "Update/UpdateListOut";
        public ABResControl_t m_dictOrigin = new ABResControl_t();
        ABResControl_t m_dictDatasLocal = new ABResControl_t();
        /// <summary>
        /// Bytes of the built-in list, kept so DelLocalUpdateCache can parse them again.
        /// </summary>
        MemoryStream m_msIn = null;
        public bool inOk = false;
        public ABDependenceDataMgr()
        {
        }

        public void Dispose()
        {
            m_dictOrigin.Clear();
        }

        public ABDependenceData GetData(string srcRes)
        {
            return m_dictOrigin.find(srcRes);
        }

        /// <summary>
        /// Returns 0 for a resource the list does not know.
        /// </summary>
        public int GetResVer(string resName)
        {
            ABDependenceData pp = GetData(resName);
            if (pp != null)
                return pp.ver;
            return 0;
        }

        public int CurUpdateListVer
        {
            get { return m_dictOrigin.ver; }
        }

        /// <summary>
        /// True for entries tagged added, updated or deleted; BaseAbResLoad.cacheDir uses it to
        /// choose the out directory.
        /// </summary>
        public bool NeedUseOutRes(string res)
        {
            ABDependenceData pp = GetData(res);
            return pp != null && pp.tag > 0;
        }

        /// <summary>
        /// Order matters: the built-in list is parsed first, then loadUpdateXML overlays local
        /// entries so newer local versions win. inOk is set even when the text was missing.
        /// </summary>
        void OnLoadUpdateIn_Suc(TextAsset text, string path)
        {
            if (text != null)
            {
                m_msIn = new MemoryStream(text.bytes);
                m_dictOrigin.readUpdateListFromMS(m_msIn);
            }
            else
            {
                Debug.Log("OnLoadUpdateIn_Suc: not exist file " + path);
            }

            loadUpdateXML();
            inOk = true;
        }

        void loadUpdateXML()
        {
            // Overlays only when the local file held at least one entry.
            int nn = m_dictDatasLocal.LoadFromXml(LocalUpdateXml());
            if (nn > 0)
            {
                m_dictOrigin.AppendControl(m_dictDatasLocal);
            }
        }

        /// <summary>
        /// Deletes the local XML and resets m_dictOrigin to the built-in list alone by parsing the
        /// kept bytes again; if those were never loaded, the origin stays empty.
        /// </summary>
        public void DelLocalUpdateCache()
        {
            string path = LocalUpdateXml();
            if (File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                    Debug.LogWarning("DelLocalUpdateCache :" + path);
                }
                catch (System.Exception err)
                {
                    Debug.LogException(err);
                }
            }

            m_dictDatasLocal.Clear();
            m_dictOrigin.Clear();
            Debug.LogWarning("DelLocalUpdateCache : m_dictOrigin.readUpdateListFromMS and clear");

            if (m_msIn != null)
                m_dictOrigin.readUpdateListFromMS(m_msIn);
        }

        /// <summary>
        /// Records a finished update. Entries not tagged 3 get tag 0 and are counted, ls is merged
        /// into m_dictOrigin, the local list is loaded if empty and saved with ls, and
        /// m_dictOrigin.ver is raised to the local version. bClear drops the local copy afterwards
        /// so the next call reloads it from disk.
        /// </summary>
        public void UpdateLocalXml(List<ABDependenceData> ls, int newVer, bool bClear)
        {
            int nNotUpdateNum = 0;
            for (int i = 0; i < ls.Count; ++i)
            {
                if (ls[i].tag != '\u0003')
                {
                    ls[i].tag = '\0';
                    ++nNotUpdateNum;
                }
            }
            m_dictOrigin.AppendList(ls, false);

            if (m_dictDatasLocal.dict.Count == 0)
                m_dictDatasLocal.LoadFromXml(LocalUpdateXml());

            // Must follow the load above, since SaveLocalXML rewrites the whole file from
            // m_dictDatasLocal.
            SaveLocalXML(ls, nNotUpdateNum, newVer);

            if (m_dictOrigin.ver < m_dictDatasLocal.ver)
                m_dictOrigin.ver = m_dictDatasLocal.ver;

            if (bClear)
                m_dictDatasLocal.Clear();
        }

        /// <summary>
        /// Rewrites the local XML from m_dictDatasLocal after merging ls into it with tags
        /// redefined. The root Ver is newVer only when nNotUpdate is 0, otherwise the local list's
        /// current version; for example, nNotUpdate 0 and newVer 7 give Ver="7".
        /// </summary>
        void SaveLocalXML(List<ABDependenceData> ls, int nNotUpdate, int newVer)
        {
            XmlDocument xmldoc = new XmlDocument();
            XmlElement xmlNode = xmldoc.CreateElement("root");
            {
                XmlAttribute ee = xmldoc.CreateAttribute("Ver");
                // Computed before the merge below; AppendList does not change ver.
                ee.Value = string.Empty + (nNotUpdate == 0 ? newVer : m_dictDatasLocal.ver);
                xmlNode.Attributes.Append(ee);
            }
            xmldoc.AppendChild(xmlNode);

            m_dictDatasLocal.AppendList(ls, true);

            foreach (var pp in m_dictDatasLocal.dict)
            {
                XmlElement ee = pp.Value.toXMLNode_Update(xmldoc);

                xmlNode.AppendChild(ee);
            }

            xmldoc.Save(LocalUpdateXml());
        }



        void readUpdateList(string path, ABResControl_t dict, BaseAbResLoad.NotifyHandlerTextAsset OnFinished)
        {
            if (File.Exists(path))
            {
                // The callback is handed on only when the file exists; otherwise
                // OnLoadUpdateIn_Suc is not called from here and inOk stays false.
                AbResMgr.Instance().LoadUpdateListAb(path, OnFinished);
            }
        }

        IEnumerator InitUpdateListData()
        {
            {
                readUpdateList(pathUpdateListIn(), m_dictOrigin, OnLoadUpdateIn_Suc);
            }

            yield return null ;
        }

        /// <summary>
        /// Starts loading only while the origin list is empty, so calls after a successful load do
        /// nothing.
        /// </summary>
        public void Init()
        {
            if (m_dictOrigin.dict.Count == 0)
            {
                AbResMgr.Instance().StartCoroutine(this.InitUpdateListData());
            }
        }

        /// <summary>
        /// Runs only when the device has no local XML yet. It clears Unity's bundle cache, writes
        /// an empty local file with Ver 0 and resets the unzip preference flag; once that file
        /// exists, later calls do nothing.
        /// </summary>
        public void FirstReleaseCheck()
        {
            string UpdateXml = LocalUpdateXml();
            if (!File.Exists(UpdateXml))
            {
                Caching.CleanCache();

                List<ABDependenceData> ls = new List<ABDependenceData>();
                SaveLocalXML(ls, 0, 0);
                PlayerPrefs.SetInt("x_game_android_res_unzip", 0);
            }
        }

        public string PathUpdateListAb
        {
            get { return m_sPathUpdateListAb; }
        }

        public string PathUpdateListOutAb
        {
            get
            {
                // Same as the constant, with the bundle extension added.
                return "Update/UpdateListOut.unity3d";
            }
        }

        public string UpdateListOutAb
        {
            get { return m_sPathUpdateListOutAb; }
        }

        public string pathUpdateListIn()
        {
            return AbResMgr.Instance().DirAbResIn + m_sPathUpdateListAb;
        }

        public string pathUpdateListOut()
        {
            return AbResMgr.Instance().DirAbResOut + PathUpdateListOutAb;
        }

        /// <summary>
        /// Fixed file under Application.persistentDataPath, shared by load, save and delete.
        /// </summary>
        public static string LocalUpdateXml()
        {
            //Xml -> local, Version can updated
            return Application.persistentDataPath + "/LocUpdate28.xml";
        }
        #region DictTeachUpdateRes
        /// <summary>
        /// Used as a set of keys; the stored int is always 0.
        /// </summary>
        private Dictionary<string, int> m_dictTeachUpdate = new Dictionary<string, int>();
        
        /// <summary>
        /// init
        /// </summary>
        public void InitDictTeachUpdateRes(List<string> list)
        {
            // Adds keys and ignores ones already present; entries accumulate across calls.
            for (int i = 0; i < list.Count; ++i)
            {
                if (!m_dictTeachUpdate.ContainsKey(list[i]))
                    m_dictTeachUpdate.Add(list[i], 0);
            }
        }

        /// <summary>
        /// is need update
        /// </summary>
        public bool IsInDictTeachUpdateRes(string key)
        {
            // An empty set is only logged; the lookup below then returns false for every key.
            if (m_dictTeachUpdate.Count == 0)
            {
                Debug.LogError("error: m_dictTeachUpdate.Count == 0");
            }

            if (m_dictTeachUpdate.ContainsKey(key))
                return true;
            else
                return false;
        }

        #endregion
    }
}
