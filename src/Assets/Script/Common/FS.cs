/*
 * Loads Unity objects and raw files for the game. Object loads first try one AssetBundle per
 * category, held in a shared static array indexed by AB_e, and fall back to Resources using the
 * full path when that slot is null or lacks the asset. Compressed text assets go through unc7,
 * which decodes LZMA data only when the first bytes match a fixed signature. File reads resolve
 * the platform's streaming-assets location. The XML helpers chain stream, reader and document
 * loading, and the platform folder and WWW base path are computed once, when the class is first
 * used.
 */
using UnityEngine;
using System.Xml;
using System;
using System.IO;

namespace cybeZo
{
    public class  FS
    {
        public static bool IS_AB=false;
        public static bool IS_TEACHLOAD=false;
        public static bool  IS_LitUpdate =false;
        public static bool IS_OpenDU = true;



        /// <summary>
        /// One slot per AB_e category; a slot left null makes every load for that category go
        /// straight to Resources.
        /// </summary>
        public static AssetBundle[] m_ResourceABs = new AssetBundle[(int)AB_e.AB_MAX];
        /// <summary>
        /// Evaluated once during static initialisation, so it reflects the platform at first use of
        /// FS.
        /// </summary>
        public static String PLAT_DIR = GetRuntimePlatformDir();
        /// <summary>
        /// Base path for WWW requests, fixed at static initialisation; only the Android branch of
        /// loadStreamFromStreamingAssetsPath reads it.
        /// </summary>
        public static string m_AssertPathWWW = initAssertPathWWW();

        /// <summary>
        /// Compares the first five bytes against a fixed signature, so the array must hold at least
        /// five bytes or indexing throws.
        /// </summary>
        public static bool is7Z(byte[] properties)
        {
            return properties[0] == 0x5d &&
                                    properties[1] == 0x00 &&
                                    properties[2] == 0x00 &&
                                    properties[3] == 0x40 &&
                                    properties[4] == 0x00;
        }

        /// <summary>
        /// Data without the signature is returned unchanged, so callers can pass plain or
        /// compressed bytes alike. Compressed input is laid out as five decoder property bytes,
        /// then a four-byte length read with BitConverter (machine byte order), then the payload.
        /// </summary>
        public static byte[] unc7(byte[] content)
        {
            if (!(is7Z(content)))
            {
                return content;
            }
            System.IO.MemoryStream newInStream = new System.IO.MemoryStream(content);
            System.IO.MemoryStream newoutStream = new System.IO.MemoryStream();
            Byte[] properties = new Byte[5];
            newInStream.Read(properties, 0, 5);
            Byte[] fileLengthBytes = new Byte[4];
            newInStream.Read(fileLengthBytes, 0, 4);
            int fileLength = BitConverter.ToInt32(fileLengthBytes, 0);
            SevenZip.Compression.LZMA.Decoder coder = new SevenZip.Compression.LZMA.Decoder();
            coder.SetDecoderProperties(properties);
            // An input size of -1 lets the decoder read to the end of the stream, while fileLength
            // bounds the output size.
            coder.Code(newInStream, newoutStream, -1L, fileLength, null);
            return newoutStream.ToArray();
        }

        /// <summary>
        /// Returns null when the asset is missing or is not a TextAsset; otherwise returns its
        /// bytes, decompressed when needed.
        /// </summary>
        public static byte[] LoadCC_AB(AssetBundle ab, string path)
        {
           UnityEngine.Object asset= LoadFromAssetBundle(ab, path);
           TextAsset t = asset as TextAsset;
           if (t == null)
           {
               return null;
           }
           byte[] bytes = t.bytes;
           bytes = unc7(bytes);
           // The bytes are read out before this, so unloading the TextAsset does not affect the
           // returned array.
           UnloadAsset(t);
           return bytes;
        }


        /// <summary>
        /// Returns a fresh instance rather than the loaded asset, and returns null quietly when the
        /// asset is missing.
        /// </summary>
        public static UnityEngine.Object LoadConfigInstance(string strPathName)
        {
            UnityEngine.Object obj = FS.LoadFromResourceAB(AB_e.AB_configs, strPathName);
            if (obj == null)
                return null;
            return GameObject.Instantiate(obj);
        }
        public static UnityEngine.Object LoadbehaviourInstance(string strPathName)
        {
            UnityEngine.Object obj = FS.Loadbehaviour(strPathName);
            if (obj == null)
            {
                Debug.LogError(string.Format("LoadbehaviourInstance Load res {0} fail", strPathName));
                return null;
            }
            return GameObject.Instantiate(obj);
        }

        /// <summary>
        /// Walks every AB_e slot up to AB_MAX; empty slots are skipped by ClearResourceAB.
        /// </summary>
        public static void ClearResourceABs()
        {
            for (int i = 0; i < (int)AB_e.AB_MAX; i++)
            {
                ClearResourceAB(i);
            }
        }

        public static void ClearResourceAB(int i)
        {
            if (m_ResourceABs[i] != null)
            {
                Debug.Log("ClearResourceAB: unload i=" + i);
                // Unload(false) frees the bundle but keeps objects already loaded from it alive;
                // nulling the slot makes later loads fall back to Resources.
                m_ResourceABs[i].Unload(false);
                m_ResourceABs[i] = null;
            }
        }


        public static UnityEngine.Object Loadbehaviour(string path)
        {
            return LoadFromResourceAB(AB_e.AB_behaviour, path);
        }

        public static UnityEngine.Object LoadUI(string path, System.Type systemTypeInstance)
        {
            return LoadFromResourceAB(AB_e.AB_UI, path, systemTypeInstance);
        }
        public static UnityEngine.GameObject LoadUI(string resourceAddress)
        {
            return (GameObject)LoadUI(resourceAddress, typeof(UnityEngine.GameObject));
        }

        /// <summary>
        /// Goes through the UI bundle first and only then Resources, like LoadUI.
        /// </summary>
        public static GameObject LoadPrefabFromResources(string resourceAddress)
        {
            return (GameObject)LoadUI(resourceAddress, typeof(GameObject));
        }



        public static UnityEngine.Object LoadFromResourceAB( AB_e ab, string path,System.Type systemTypeInstance)
        {
            return LoadFromAssetBundle(m_ResourceABs[(int)ab], path, systemTypeInstance);
        }
        public static UnityEngine.Object LoadFromResourceAB(AB_e ab, string path)
        {
            return LoadFromAssetBundle(m_ResourceABs[(int)ab], path);
        }

        public static UnityEngine.Object LoadFromAssetBundle(AssetBundle ab, string path)
        {
            return LoadFromAssetBundle(ab,path,null);
        }
        /// <summary>
        /// Bundles store assets by their last path segment, so "UI/Panels/Main" is looked up as
        /// "Main". The full path is used only for the Resources fallback, which runs when the
        /// bundle is null or the lookup returns null.
        /// </summary>
        public static UnityEngine.Object LoadFromAssetBundle(AssetBundle ab, string path, System.Type systemTypeInstance)
        {
            //读AssetBundle
            if(ab != null)
            {
                string[] strbuf = path.Split('/');
                string strFilepath = strbuf[strbuf.Length-1];
                UnityEngine.Object assetObj= systemTypeInstance==null? ab.Load(strFilepath) : ab.Load(strFilepath,systemTypeInstance);
                if (assetObj != null)
                {
                    return assetObj;
                }
            }
            
            return systemTypeInstance == null ? Load(path) : Load(path, systemTypeInstance);
        }

        public static UnityEngine.Object Load(string path)
        {
            return Resources.Load(path);
        }

        public static T Load<T>(string path) where T : UnityEngine.Object
        {
            return (T)Load(path, typeof(T));
        }

        public static UnityEngine.Object Load(string path, System.Type systemTypeInstance)
        {
            return Resources.Load(path, systemTypeInstance);
        }

        public static UnityEngine.Object[] LoadAll(string path, System.Type systemTypeInstance)
        {
            return Resources.LoadAll(path, systemTypeInstance);
        }

        public static UnityEngine.Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(UnityEngine.Object));
        }

        public static T[] LoadAll<T>(string path) where T : UnityEngine.Object
        {
            return Resources.LoadAll<T>(path);
        }

        /// <summary>
        /// Logs every call so that uses of this path-based load show up in the log.
        /// </summary>
        public static UnityEngine.Object LoadAssetAtPath(string assetPath, System.Type type)
        {
            Debug.Log("FS::LoadAssetAtPath warning...1 " + assetPath);
            return Resources.LoadAssetAtPath(assetPath, type);
        }

        public static T LoadAssetAtPath<T>(string assetPath) where T : UnityEngine.Object
        {
            Debug.Log("FS::LoadAssetAtPath warning...2 " + assetPath);
            return Resources.LoadAssetAtPath<T>(assetPath);
        }

        public static void UnloadAsset(UnityEngine.Object assetToUnload)
        {
            Resources.UnloadAsset(assetToUnload);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return Resources.UnloadUnusedAssets();
        }


        //--------------------------IO-------------
        //---------------StreamingAssets--------
        public static string GetRuntimePlatformDir()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return "Android/";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return "Ios/";
            }
            else
            {
                return "Win/";
            }
        }

        public static string initAssertPathWWW()
        {
            string asPath = String.Empty;

            if (Application.platform == RuntimePlatform.Android)
            {
                asPath = Application.streamingAssetsPath + "/";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                asPath = "file:///" + Application.dataPath + "/Raw/";
            }
            else
            {
                asPath = "file:///" + Application.streamingAssetsPath + "/";
            }
            return asPath;
        }




        /// <summary>
        /// The caller owns the returned stream and must dispose it. Android reads the whole file
        /// through WWW into memory, because its streaming assets sit inside the APK; other
        /// platforms open a read-only FileStream directly.
        /// </summary>
        public static System.IO.Stream loadStreamFromStreamingAssetsPath(string filename)
        {
            String fName = String.Empty;
            if (Application.platform == RuntimePlatform.Android)
            {
                fName = m_AssertPathWWW + filename;
                Debug.Log("loadStreamFromStreamingAssetsPath: " + fName);
                WWW www = new WWW(fName);

                // Blocks the calling thread until the request finishes, so the bytes below are
                // complete.
                while(!www.isDone)
                {//必须等待加载完
                }

                Debug.Log("loadStreamFromStreamingAssetsPath: www.text= " + www.text);

                System.IO.MemoryStream mstream = new System.IO.MemoryStream(www.bytes);
                www = null;
                return mstream;

            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                fName = Application.dataPath + "/Raw/" + filename;
            }
            else
            {
                //must be StandAlone
                fName = Application.dataPath + "/StreamingAssets/" + filename;
            }

            Debug.Log("loadStreamFromStreamingAssetsPath: " + fName);
            // FileShare.ReadWrite lets the file be opened even while another handle holds it for
            // writing.
            System.IO.FileStream fs = System.IO.File.Open(fName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);

            return fs;
        }

        //---------------StreamingAssets-Xml--------
        public static System.Xml.XmlReader loadXmlReaderFromStreamingAssetsPath(string filename)
        {
            Stream stream = loadStreamFromStreamingAssetsPath(filename);
            if (stream == null)
                return null;
            // CloseInput makes disposing the reader also close the underlying stream.
            return XmlReader.Create(stream, new XmlReaderSettings { CloseInput = true });
        }
		
        public static XmlNodeList loadXmlNodeListFromStreamingAssetsPath(string filename)
        {
            //Load file
            using XmlReader reader = loadXmlReaderFromStreamingAssetsPath(filename);
			
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                // Parse errors are logged with the file name and turned into a null result instead
                // of propagating.
                xmlDoc.Load(reader);
            }
            catch (System.Exception e)
            {
                Debug.LogError("Error loading " + filename + ":\n " + e);
                return null;
            }
			
            // Collects elements named RECORDS at any depth; null is returned when there are none.
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("RECORDS");
            if (nodeList == null || nodeList.Count <= 0)
            {
                Debug.LogError(filename + " failed to find RECORDS node");
                return null;
            }

            return nodeList;
        }
    }
}
