/*
 * Creates one hidden instance of each common panel prefab under a given parent and keeps each
 * instance keyed by its prefab path. InitPanel clears the map first, then loads, instantiates,
 * parents and deactivates the panels in array order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Tools;
using Assets.Scripts_Chapter_One.Data.Cache;
using Assets.Scripts_Chapter_One.Panel;
using cybeZo;
using Assets.Scripts_Chapter_One.Tools;
namespace Assets.Scripts_Chapter_One.Data.Info.Info
{
    class UIManager : TSingleton<UIManager>, IDisposable
    {
        /// <summary>
        /// Paths relative to a Resources folder. Each path is also the dictionary key, so a
        /// repeated path would make Add throw.
        /// </summary>
        public static string[] m_CommonUIPanel = {"PrefabUI/Base/BottomSetting",
        "PrefabUI/Base/DeadSetting","PrefabUI/Base/RestartPanel","PrefabUI/Base/CoverPanel",
        "PrefabUI/Base/MakeSurePanel","PrefabUI/Base/listPanel","PrefabUI/Base/SaveLoadPanel",
        "PrefabUI/Base/GameOverChoice","PrefabUI/C2UI/AddProgressPanel","PrefabUI/Base/QuickPanel",
            "PrefabUI/C2UI/MessageBoxPanel","PrefabUI/C1UI/ChapterOnePrefacePanel","PrefabUI/C2UI/ChapterTwoPrefacePanel"};

        public bool bInit { get; set; }

        private Dictionary<string, GameObject> m_listPanle = new Dictionary<string, GameObject>();

        public void Dispose()
        {
            m_listPanle.Clear();
        }

        public void InitPanel(GameObject parent)
        {
            m_listPanle.Clear();
            for (int i = 0; i < m_CommonUIPanel.Length; i++)
            {
                GameObject go_res = Resources.Load(m_CommonUIPanel[i], typeof(GameObject)) as GameObject;
                // A prefab that fails to load is skipped without any message, and its path gets no
                // entry.
                if (go_res != null)
                {
                    GameObject go_ins = GameObject.Instantiate(go_res, Vector3.zero, Quaternion.identity) as GameObject;
                    if (go_ins != null)
                    {
                        m_listPanle.Add(m_CommonUIPanel[i],go_ins);
                        go_ins.transform.parent = parent.transform;
                        // The prefab's world position is reused as the instance's local position
                        // under the parent.
                        go_ins.transform.localPosition = go_res.transform.position;
                        go_ins.transform.localScale = go_res.transform.localScale;
                        go_ins.SetActive(false);
                        go_ins.layer = go_res.layer;
                    }
                }
            }
        }
    }
}
