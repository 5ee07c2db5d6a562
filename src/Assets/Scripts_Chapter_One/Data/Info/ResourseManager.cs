/*
 * Caches loaded assets in dictionaries keyed by name. LoadResource preloads every audio clip from
 * the sound folders and the hero head textures. The getters serve from cache and load on a miss.
 * The play methods first check the Sound setting from SystemConfigManager and play only clips
 * already cached, at the world origin. Dispose destroys the cached background textures only.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Assets.Scripts.Tools;
using Assets.Scripts_Chapter_One.Data.Info;
using Assets.Scripts_Chapter_One.Data.Info.Info;
using Assets.Scripts_Chapter_One.Tools;
using UnityEngine;
using cybeZo;

public class ResourseManager : TSingleton<ResourseManager>, IDisposable
{
    public string UrlZyzz { get; set; }
    public string UrlStoryline { get; set; }


    public static string ANDROID_ZYZZ_APP_URL = "http://app-download.example/android";
    public static string ANDROID_STORY_APP_URL = "http://app-download.example/android";

    public static int ANDROID_CHANNEL=1142;
    public static int IOS_CHANNEL=1009;

    //属于针脚的UI背景
    private Dictionary<string, Texture> m_TextureDictionary = new Dictionary<string, Texture>();

    /// <summary>
    /// Keyed by clip name when preloaded, or by the exact path given to GetAudioClip when loaded on
    /// demand.
    /// </summary>
    private Dictionary<string, AudioClip> m_AudioClipDictionary = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Keyed by the folder's last path segment plus the texture name: a texture A in
    /// Hero/C2Hero/Hero1 is stored as Hero1A.
    /// </summary>
    private Dictionary<string, Texture> m_headDictionary = new Dictionary<string, Texture>();

    private Dictionary<string, GameObject> m_animationDictionary = new Dictionary<string, GameObject>();
    private Dictionary<string, GameObject> m_animationInstantiatDic = new Dictionary<string, GameObject>();
    /// <summary>
    /// Folder names relative to Sounds/, which loadSoundResource adds as a prefix.
    /// </summary>
    private String[] m_soundDirectory =
                { "C1Sounds/C1Bg","C1Sounds/C1Nature","C1Sounds/C1Physics","C1Sounds/C1Supply","C1Sounds/C1Voice",
            "C2Sounds/C2Anim","C2Sounds/C2Bg","C2Sounds/C2End","C2Sounds/C2Nature","C2Sounds/C2Physics","C2Sounds/C2Voice",
                    "Base"};

    public void LoadResource()
    {
        loadSoundResource();
        loadTexture();
    }


    /// <summary>
    /// Instantiates every prefab under UIAnimation once, inactive, keyed by prefab name; a repeated
    /// name makes Add throw.
    /// </summary>
    private void loadAnim()
    {
        m_animationDictionary.Clear();
        GameObject[] golist = FS.LoadAll<GameObject>("UIAnimation");
        for (int i = 0; i < golist.Length; i++)
        {
            GameObject go_ins = GameObject.Instantiate(golist[i]) as GameObject;
            go_ins.SetActive(false);
            m_animationDictionary.Add(golist[i].name, go_ins);
        }

    }

    /// <summary>
    /// C2 is tested first, so a name containing both C2 and C1 loads from CG/C2CG. Each call
    /// returns a new instance and nothing is cached.
    /// </summary>
    public GameObject LoadAnimObj(string name)
    {
        string[] path = { "Assets/Resources/CG/C2CG" };
        string url = string.Empty;

        if (name.Contains("C2"))
        {
            url = "CG/C2CG/" + name;
        }
        else if (name.Contains("C1"))
        {
            url = "CG/C1CG/" + name;
        }
        GameObject gobj = Resources.Load<GameObject>(url);
        return (GameObject)GameObject.Instantiate(gobj);
    }

    /// <summary>
    /// Clears the head cache first so repeated loading does not collide on keys.
    /// </summary>
    private void loadTexture()
    {
        m_headDictionary.Clear();
        loadTexture("Hero/C2Hero/Hero1");
        loadTexture("Hero/C2Hero/Hero2");
        loadTexture("Hero/C2Hero/Hero3");
    }

    private void loadTexture(String filename)
    {
        Texture[] list = FS.LoadAll<Texture>(filename);
        // Keeps only the last segment: for Hero/C2Hero/Hero2 the last slash is at index 11, and
        // Substring(12, 17 - 11 - 1) gives Hero2.
        int index = filename.LastIndexOf('/');
        filename = filename.Substring(index + 1, filename.Length - index - 1);
        for (int i = 0; i < list.Length; ++i)
        {
            // Add throws if the same key appears twice, as with two textures of one name in one
            // folder.
            m_headDictionary.Add(filename + list[i].name, list[i]);
        }

    }

    /// <summary>
    /// Returns null for any head texture that was not preloaded.
    /// </summary>
    public Texture GetHeadTexture(string file, string name)
    {
        string key = file + name;

        if (m_headDictionary.ContainsKey(key))
        {
            return m_headDictionary[key];
        }

        return null;
    }


    /// <summary>
    /// 获取界面背景资源
    /// </summary>
    /// <param name="textrueName">贴图名字</param>
    /// <returns>Texture</returns>
    public Texture GetTexture(string textrueName)
    {
        // Loads from Texture/ on a miss and caches the result. Throws on a null name or a missing
        // resource.
        if (textrueName == null)
            throw new Exception("textureName为null");

        if (m_TextureDictionary.ContainsKey(textrueName))
        {
            return m_TextureDictionary[textrueName];
        }

        Texture texture= FS.Load<Texture>("Texture/" + textrueName);
        if (null == texture)
            throw new Exception(textrueName + "资源不存在");
        m_TextureDictionary.Add(textrueName, texture);

        return texture;
    }

    /// <summary>
    /// 获取音效资源
    /// </summary>
    /// <param name="audioName">声音名字</param>
    /// <returns>AudioClip</returns>
    public AudioClip GetAudioClip(string audioName)
    {
        if (audioName == null)
            throw new Exception("audioName为null");

        if (m_AudioClipDictionary.ContainsKey(audioName))
        {
            return m_AudioClipDictionary[audioName];
        }

        // On a miss the given name is loaded as a path as-is, without the Sounds/ prefix. A
        // missing clip returns null without caching, so later calls try again.
        AudioClip audioClip=FS.Load<AudioClip>(audioName);
        if (null == audioClip)
            return null;  
        m_AudioClipDictionary.Add(audioName, audioClip);

        return audioClip;
    }

    public bool IsHaveAudioClip(string audioName)
    {
        return m_AudioClipDictionary.ContainsKey(audioName);
    }

    /// <summary>
    /// Plays only clips already in the cache, so a clip not yet loaded stays silent instead of
    /// being loaded here.
    /// </summary>
    public void PlayAudioClipInfo(string audioName)
    {
        if (!TSingleton<SystemConfigManager>.Instance.GetSound())
        {
            return;
        }

        if (IsHaveAudioClip(audioName))
        {
            AudioSource.PlayClipAtPoint(GetAudioClip(audioName), Vector3.zero);
        }

    }

    public void PlayAudioClipSure()
    {

        if (!TSingleton<SystemConfigManager>.Instance.GetSound())
        {
            return;
        }

        if (IsHaveAudioClip(GeneraSoundType.surebtn))
        {
            AudioSource.PlayClipAtPoint(GetAudioClip(GeneraSoundType.surebtn), Vector3.zero);
        }

    }

    public void PlayAudioClipClose()
    {
        if (!TSingleton<SystemConfigManager>.Instance.GetSound())
        {
            return;
        }

        if (IsHaveAudioClip(GeneraSoundType.closbtn))
        {
            AudioSource.PlayClipAtPoint(GetAudioClip(GeneraSoundType.closbtn), Vector3.zero);
        }
    }
    /// <summary>
    /// The three clips are looked up by their SoundType enum names.
    /// </summary>
    public void PlayPrePanelSound()
    {
        PlayAudioClipInfo(SoundType.Sound9.ToString());
        PlayAudioClipInfo(SoundType.Sound17.ToString());
        PlayAudioClipInfo(SoundType.Sound34.ToString());
    }



    private void loadSoundResource()
    {
        //加载所有文件夹下的资源
        ArrayList array = new ArrayList();
        for (int i = 0; i < m_soundDirectory.Length; i++)
        {
            AudioClip[] soundlist = FS.LoadAll<AudioClip>("Sounds/" + m_soundDirectory[i]);
            array.AddRange(soundlist);
        }
        // The first clip with a given name wins; later clips with the same name from other folders
        // are ignored.
        foreach (AudioClip audioClip in array)
        {
            if (!m_AudioClipDictionary.ContainsKey(audioClip.name))
            {
                m_AudioClipDictionary.Add(audioClip.name, audioClip);
            }
        }
    }


    /// <summary>
    /// Only background textures are destroyed. Audio and head caches are kept, and any later
    /// GetTexture call meets a null dictionary.
    /// </summary>
    public void Dispose()
    {
        foreach (KeyValuePair<string, Texture> item in m_TextureDictionary)
        {
            if (item.Value != null)
            {
                GameObject.Destroy(item.Value);
            }
        }
        m_TextureDictionary.Clear(); m_TextureDictionary = null;
    }
}
