/*
 * Loads the current chapter's dialogue script from a JSON asset into the Dialogues list. Each
 * entry's raw Decide dictionary is then turned into a typed decide object, chosen by the
 * dialogue's type. Other managers index Dialogues by id minus one, so LoadInfo must run before
 * them. The class also filters dialogues through a predicate and tracks the chapter-one profession
 * choice made through two decide ids. It also fills in default web URLs on the resource manager
 * when they are empty.
 */
using System;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using selneRo.JsonFx;
using UnityEngine;
using selneRo;
using cybeZo;
using Assets.Scripts_Chapter_One.Data.Info.Info;

 public class InfoMgr : TSingleton<InfoMgr>, IDisposable
{
	/// <summary>
	/// Filled by LoadInfo in file order; null until then and cleared again by Dispose.
	/// </summary>
	public List<Dialogue> Dialogues;

	/// <summary>
	/// Set once either profession button is chosen; bprefession then tells which one was picked.
	/// </summary>
	private bool bChooseProfession = false;
	private bool bprefession = false;

	public InfoMgr()
	{
	}
	
	private object dictionaryToObject(Type type, Dictionary<object, object> dict) {
		object value = Activator.CreateInstance(type);
		
		FieldInfo[] arrayFieldInfos = type.GetFields();
		
		foreach (FieldInfo fi in arrayFieldInfos) {
			if (dict.ContainsKey(fi.Name))  {
				string tmpSource = dict[fi.Name].ToString();
				object tmpVal = null;
				if(!fi.FieldType.IsEnum)
				{
                    tmpVal = Convert.ChangeType(tmpSource, fi.FieldType); 
				}
				else
				{
                    tmpVal = Enum.Parse(fi.FieldType, tmpSource);
				}
				
				type.InvokeMember(fi.Name, BindingFlags.SetField, null, value, new object[] { tmpVal } );
			}
		}
		return value;
	}

    public void LoadInfo()
    {
        string path = GetInfoDialogPath();
        // Read from the asset path for the configured chapter; a null result logs an error and
        // leaves Dialogues and the URLs untouched.
        byte[] byData = FS.LoadCC_AB(null, path);
        if (byData == null)
        {
            Debug.LogError("LoadInfo: null data");
            return;
        }
        string strData = System.Text.Encoding.UTF8.GetString(byData);

        Dialogues = JsonReader.Deserialize(strData, typeof(List<Dialogue>)) as List<Dialogue>;

        foreach (Dialogue data in Dialogues)
        {
            // Decide is read as a string-keyed dictionary; it is replaced below with the typed
            // decide for the dialogue type, and types not listed keep the dictionary.
            Dictionary<string, object> decide = data.Decide as Dictionary<string, object>;
            if (data.Type == DialogueType.Button)
            {
                ButtonDecide btnData = TypeUtil.DictionaryToObject(typeof(ButtonDecide), decide) as ButtonDecide;
                data.Decide = btnData;
            }
            else if (data.Type == DialogueType.NotButton)
            {
                NoButtonDecide noBtnData = TypeUtil.DictionaryToObject(typeof(NoButtonDecide), decide) as NoButtonDecide;
                data.Decide = noBtnData;
            }
            else if (data.Type == DialogueType.MapButton)
            {
                MapButtonDecide mapData = TypeUtil.DictionaryToObject(typeof(MapButtonDecide), decide) as MapButtonDecide;
                data.Decide = mapData;
            }
            else if (data.Type == DialogueType.Animation)
            {
                AnimationDecide animData = TypeUtil.DictionaryToObject(typeof(AnimationDecide), decide) as AnimationDecide;
                data.Decide = animData;
            }
            else if (data.Type == DialogueType.OneButton)
            {
                OneButtonDecide oneBtnData = TypeUtil.DictionaryToObject(typeof(OneButtonDecide), decide) as OneButtonDecide;
                
                // A one-button decide is stored as a ButtonDecide with both sides set to the
                // single button. Code that reads Button decides, such as GetLastWordText, then
                // handles it with no separate case, and either choice leads to OneButtonIndex.
                ButtonDecide btnData = new ButtonDecide();
                btnData.LeftButtonText = btnData.RightButtonText = oneBtnData.OneButtonText;
                btnData.LeftIndex = btnData.RightIndex = oneBtnData.OneButtonIndex;
                btnData.SoundType = oneBtnData.SoundType;
                data.Decide = btnData;
            }
        }
        InitWebURL();
    }

    private string GetInfoDialogPath()
    {
        string pathKey = string.Empty;
        SystemConfigManager.ConfigChapter config = TSingleton<SystemConfigManager>.Instance.GetChapter();
        if (config == SystemConfigManager.ConfigChapter.Chapter_One)
        {
            return "Info/C1Info/Scenario_1";
        }
        else if (config == SystemConfigManager.ConfigChapter.Chapter_Two)
        {
            return "Info/C2Info/Scenario_2";
        }
        else
        {
            // Any chapter other than one or two is an error.
            throw new Exception("GetInfoDialogPath cannot find");
        }
    }

	public void Dispose()
	{
		Dialogues = null;
	}

    //获取配置表的数据
    public void GetDataArray(List<Dialogue> res)
    {
        // Keeps only dialogues with a positive Id; matches are appended to res, which is not
        // cleared first.
        this.GetDataList((Dialogue data)=>{
            if (data != null)
            {
                return data.Id > 0;
            }
            return false;
        }, res);
    }

	public void GetDataList(TDialogFilterFun func, List<Dialogue> temp)
	{
		// Needs LoadInfo to have filled Dialogues; matching entries go to temp in list order.
		IEnumerator<Dialogue> iter = Dialogues.GetEnumerator ();
		while (iter.MoveNext()) {
			if(func(iter.Current))
			{
				temp.Add(iter.Current);
			}
		}
	}

    #region TDialogFilterFun

    public delegate bool TDialogFilterFun(Dialogue arg0);

    #endregion

	public bool IsChoosePrefession
	{
		get
		{
			return bChooseProfession;
		}
		set
		{
			bChooseProfession = value;
		}
	}

	public bool IsPrefession
	{
		get
		{
			return bprefession;
		}
		set
		{
			bprefession = value;
		}
	}

	public void SetPreffession(int decidid)
	{
        // Outside chapter one the flags are never touched.
        if (!TSingleton<SystemConfigManager>.Instance.IsChapterOne())
        {
            return;
        }
		// Only the two profession button ids change state. ChooseAnying_btn (44) sets IsPrefession
		// false and ChooseLiulang_btn (45) sets it true, and both mark the choice as made; any
		// other id leaves the flags as they are.
		if(decidid == FilterDialogue.ChooseAnying_btn ||decidid == FilterDialogue.ChooseLiulang_btn)
		{
			bChooseProfession = true;
			if(decidid == FilterDialogue.ChooseAnying_btn)
			{
				bprefession = false;
			}
			else if(decidid == FilterDialogue.ChooseLiulang_btn)
			{
				bprefession = true;
			}
		}
	}

	public void InitWebURL(){
		// Each URL falls back to its Android default only when null or empty, so values set
		// earlier are kept.
		if (TSingleton<ResourseManager>.Instance.UrlZyzz == null || TSingleton<ResourseManager>.Instance.UrlZyzz.Equals (string.Empty)) {
            Debug.Log ("--------------UrlZyzz " + ResourseManager.ANDROID_ZYZZ_APP_URL);
			TSingleton<ResourseManager>.Instance.UrlZyzz = ResourseManager.ANDROID_ZYZZ_APP_URL;
		}
		if (TSingleton<ResourseManager>.Instance.UrlStoryline == null || TSingleton<ResourseManager>.Instance.UrlStoryline.Equals (string.Empty)) {
            Debug.Log ("--------------UrlZyzz " + ResourseManager.ANDROID_STORY_APP_URL);
			TSingleton<ResourseManager>.Instance.UrlStoryline = ResourseManager.ANDROID_STORY_APP_URL;
		}
	}
}
