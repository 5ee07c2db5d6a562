/*
 * Dialog for naming and adding a save. ShowPanel clears the input and centres the panel. Add
 * checks the typed name through MemoryConfigManager and then adds the current progress under that
 * name, while Del only hides the panel.
 */
using UnityEngine;
using Assets.Scripts_Chapter_One.Data.Info.Info;
using selneRo;
//
// 游戏进度存储/删除/读取
//
// 需求相关：
// 1. 存储当前游戏进度 
// 2. 删除游戏进度 
// 3. 读取游戏存档
//
//
public class AddProgressMessageBoxPanel : BasePanel 
{
    public static AddProgressMessageBoxPanel Instance { get; set; }
    UIInput m_input;
    protected override void Awake()
    {
        Instance = this;
        SetPanel(gameObject);
        m_input = GetObj("Name/Input").GetComponent<UIInput>();
        UIEventListener.Get(GetObj("Add")).onClick = OnClick_AddProgress;
        UIEventListener.Get(GetObj("Del")).onClick = OnClick_Close;
    }
    void OnClick_AddProgress(GameObject obj)
    {
        Check(obj);
        // An empty name shows a message box and keeps the panel open.
        if (m_input.value == string.Empty)
        {
            MessageBoxPanel.Instance.SetMessageBoxInfo("未输入存档名字");
            return;
        }

        // A false result from IsAddCurMemory is handled as a name clash, and the panel stays open
        // so that another name can be typed.
        if (!cybeZo.TSingleton<MemoryConfigManager>.Instance.IsAddCurMemory(m_input.value))
        {
            MessageBoxPanel.Instance.SetMessageBoxInfo("已有存档名字重新输入");
            return;
        }
        cybeZo.TSingleton<MemoryConfigManager>.Instance.AddCurMemory(m_input.value);
        HidePanel();
    }
    void OnClick_Close(GameObject obj)
    {
        HidePanel();
    }
    public override void ShowPanel()
    {
        // Clearing the input on every show means a name from an earlier save is never reused by
        // accident.
        m_input.value = string.Empty;
        transform.localPosition = Vector3.zero;
        base.ShowPanel();
    }
}
