/*
 * Base behaviour for UI panels. A subclass hands its root object to SetPanel, and child lookup,
 * visibility and Check all work through that object. The lifecycle methods are empty virtual hooks
 * for subclasses to override.
 */
using System;
using Assets.Scripts_Chapter_One.Data.Info.Info;
using Assets.Scripts_Chapter_One.Tools;
using UnityEngine;
using UnityEngine.UI;

public class BasePanel : MonoBehaviour
{
    
    
    
    #region 导入导出
    //导入：子类主动导入基本panel
    protected virtual void Awake()
    {
        
    }

    //导出：默认不导出，需要覆盖导出
    protected virtual void Start()
    {

    }

    //帧时间//导出：默认不导出，需要覆盖导出
    protected virtual void Update()
    {
 
    }

    //注销内存空间//导出：默认不导出，需要覆盖导出
    protected virtual void Destroy()
    {

    }

    #endregion

    /// <summary>
    /// Null until SetPanel is called; every member that reads it throws before then.
    /// </summary>
    private GameObject Panel { get; set; }


    /// <summary>
    /// Throws on a null object, with the panel's name in the message; otherwise always returns
    /// true.
    /// </summary>
    protected bool Check(System.Object obj)
    {
        //在导出前检查
        if(obj == null)
            throw new Exception("obj" + Panel.name + "is empty");
        return true;
    }

    protected void SetPanel(GameObject obj)
    {

        Panel = obj;

    }

    public virtual void ShowPanel()
    {
        bActiveState = true;
    }

    public virtual void HidePanel()
    {
        bActiveState = false;
    }

    /// <summary>
    /// Finds a child by name or relative path under the panel root, and throws naming both when
    /// nothing matches.
    /// </summary>
    public GameObject GetObj(string objName)
    {

        Transform trans = Panel.transform.Find(objName);
        if (trans == null)
            throw new Exception("GetObj " + objName + " cannot find " + Panel.name);
        return trans.gameObject;
    }

    /// <summary>
    /// Reflects activeSelf, so it can read true while a parent object is inactive.
    /// </summary>
    public bool bActiveState
    {
        get
        {
            return Panel.activeSelf;
        }
        set
        {
            Panel.SetActive(value);
        }
    }
}
