/*
 * Save button: builds a memory from GetLastWordText and adds it to MemoryConfigManager's list,
 * skipping empty text. It refreshes SaveLoadPanel in every case.
 */
using UnityEngine;
using Assets.Scripts_Chapter_One.Data.Info.Info;

internal class MemoryButton:Assets.Scripts_Chapter_One.GameUI.GameCorePanel.DynamicScrollBase 
{

    private void Awake()
    {
         UIEventListener.Get(GetObj("Left",transform)).onClick = OnClick_Add;
    }

    private void OnClick_Add(GameObject obj)
    {
        ResourseManager.Instance.PlayAudioClipSure();
        string textStr = MemoryConfigManager.Instance.GetLastWordText();
        if (textStr != string.Empty)
        {
           MemoryData mData = MemoryConfigManager.Instance.AddCurMemory(textStr);
           MemoryConfigManager.Instance.AddMemoryToList(mData);
        }

        SaveLoadPanel.Instance.UpdateRecord();
        return;
    }
   
}
