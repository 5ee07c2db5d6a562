/*
 * Manages the list of named save slots, persisted through GameTool, together with the save files
 * the slots point to. A slot's file name joins its creation time and a number based on the slot
 * count. Creating the file and listing the slot are separate steps: AddCurMemory writes the file
 * and returns the data, and a caller adds it with AddMemoryToList. The class also holds the slot
 * chosen for a restart, and uses ChapterMgr's last progress and InfoMgr's dialogues to find the
 * text a new save would resume on. Init must run first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;

namespace Assets.Scripts_Chapter_One.Data.Info.Info
{
    class MemoryConfigManager : TSingleton<MemoryConfigManager>, IDisposable
    {
        /// <summary>
        /// Null until Init; every list method uses it without a check.
        /// </summary>
        private MemoryMgr m_MemoryMgr;

        public void Dispose()
        {

        }

        public void Init()
        {
            m_MemoryMgr = GameTool.ReadMemroyConfig();
            if (m_MemoryMgr == null)
            {
                m_MemoryMgr = new MemoryMgr();
            }
        }

        public bool IsAddCurMemory(string info)
        {
            MemoryData data = m_MemoryMgr.ListMemoryConfig.Find(delegate(MemoryData mdata)
                {
                    return mdata.name == info;
                });
			// True when no slot has this name, meaning the name is still free.
			return data == null ? true:false;
        }

        public MemoryData AddCurMemory(string info)
        {
			// The new slot's number is the current slot count, so with 3 slots it gets filename
			// "3".
			int newid = Enumerable.Count(m_MemoryMgr.ListMemoryConfig);
            // Time is year.month.day.hour.minute.second without padding; chapter stores the
            // configured chapter as an int.
            MemoryData data = new MemoryData { time = DateTime.Now.Year.ToString() + "." + DateTime.Now.Month.ToString() + "." + DateTime.Now.Day.ToString() + "."+DateTime.Now.Hour.ToString()+"."+DateTime.Now.Minute.ToString()+"."+DateTime.Now.Second.ToString(), name = info,filename = newid.ToString(), chapter = (int)TSingleton<SystemConfigManager>.Instance.GetChapter()  };
            // Only the file is created here; the slot is not added to the list.
            GameTool.AddCurrentMemeroy(GetFileName(data));
            return data;
        }

        public void RemoveMemroy(MemoryData info)
        {
            MemoryData data = m_MemoryMgr.ListMemoryConfig.Find(delegate(MemoryData mdata)
                {
                    // Matched with ==, so the same MemoryData object must be passed in.
                    return mdata == info;
                });
            if (data != null)
            {
                // Deletes the slot's file before removing the slot from the list and saving.
                GameTool.RemoveCurrentMemeroy(GetFileName(data));
                RemoveMemroyToList(info);
            }
        }

        /// <summary>
        /// 删除存档数据
        /// </summary>
        /// <param name="info">Info.</param>
        public void RemoveMemroyToList(MemoryData info)
        {
            MemoryData data = m_MemoryMgr.ListMemoryConfig.Find(delegate(MemoryData mdata)
                {
                    return mdata == info;
                });
            if (data != null)
            {
                m_MemoryMgr.ListMemoryConfig.Remove(data);
                GameTool.SaveMemoryConfig(m_MemoryMgr);
            }
        }

		public void AddMemoryToList(MemoryData data)
		{
			m_MemoryMgr.ListMemoryConfig.Add (data);
			GameTool.SaveMemoryConfig (m_MemoryMgr);
		}

		public void AddMemoryToList(MemoryData data,int index)
		{
			if (data == null) {
				return;
			}

			// index is 1-based: past the end it appends, 0 is treated as 1 and inserts first, and
			// with 3 slots index 2 inserts as the second. A negative index makes Insert throw.
			if (index > m_MemoryMgr.ListMemoryConfig.Count) {
				AddMemoryToList(data);
			} else {
				index = index == 0?1:index;
				m_MemoryMgr.ListMemoryConfig.Insert(index-1,data);
			}
			
			GameTool.SaveMemoryConfig (m_MemoryMgr);
		}

		public MemoryData GetMemoryData(string info)
		{
			
			MemoryData data = m_MemoryMgr.ListMemoryConfig.Find(delegate(MemoryData mdata)
			                                                    {
				return mdata.name == info;
			});
			if (data != null) {
				return data;
			}
			return null;
		}
        public void ClearMemoryRestartInfo()
        {
            MemoryRestart = false;
            Memorydata = null;
        }

        /// <summary>
        /// Restart state set by callers and reset together by ClearMemoryRestartInfo.
        /// </summary>
        public bool MemoryRestart { get; set; }
        public MemoryData Memorydata{ get; set; }
        public MemoryMgr MemoryManage { get { return m_MemoryMgr; } }

        public string GetFileName(MemoryData data)
        {
            if (data == null)
            {
                throw new Exception("GetFileName MemoryData cannot find");
            }
            // For time "T" and filename "3" this gives "T_3"; a null slot throws instead.
            return data.time + "_" + data.filename;
        }

        public string GetFileName()
        {
            return GetFileName(Memorydata);
        }

        public bool IsMax()
        {
            // Ten slots is the limit, and reaching it also shows the limit message, so every
            // caller of IsMax gets the popup as a side effect.
            if (m_MemoryMgr.ListMemoryConfig.Count >= 10)
            {
                MessageBoxPanel.Instance.SetMessageBoxInfo(SettingText.HaveMemoryMax);
                return true;
            }
            return false;
        }

        public string GetLastWordText()
        {
            string strShow = string.Empty;
            // A full slot list returns an empty string after the message is shown.
            if (IsMax())
            {
                return strShow;
            }
            int nextid = -1;
            Progress lastPg = TSingleton<ChapterMgr>.Instance.GetLastProgress();
            if (lastPg != null)
            {
                int id = lastPg.DecideId;
                int flag = lastPg.SelectButton;
                // Dialogue ids are 1-based positions in InfoMgr.Dialogues, so id N sits at index
                // N-1.
                Dialogue dialog = TSingleton<InfoMgr>.Instance.Dialogues[id - 1];
                if (dialog.Type == DialogueType.Animation)
                {
                    AnimationDecide animData = dialog.Decide as AnimationDecide;
                    nextid = animData.NextDialogueId;
                }
                else if (dialog.Type == DialogueType.Button || dialog.Type == DialogueType.OneButton)
                {
                    ButtonDecide btnData = dialog.Decide as ButtonDecide;
                    // SelectButton 1 follows the left button and any other value the right; after
                    // LoadInfo, a OneButton decide has both sides equal.
                    nextid = flag == 1 ? btnData.LeftIndex : btnData.RightIndex;
                }
                else if (dialog.Type == DialogueType.MapButton)
                {
                    MapButtonDecide mapData = dialog.Decide as MapButtonDecide;
                    nextid = mapData.NextDialogueId;
                }
                else if (dialog.Type == DialogueType.NotButton)
                {
                    NoButtonDecide noBtnData = dialog.Decide as NoButtonDecide;
                    nextid = noBtnData.NextDialogueId;
                }
                // A next id of 0 or -1 means none was set, so the text comes from the progress
                // dialogue itself.
                if (nextid == -1 || nextid == 0)
                {
                    nextid = id;
                }
            }
            else
            {
                // With no progress yet, the first dialogue is used.
                nextid = 1;
            }
            Dialogue dialognext = TSingleton<InfoMgr>.Instance.Dialogues[nextid - 1];
            if (dialognext == null)
            {
                throw new Exception("GetLastWordText dialognext is null");
            }
            int length = dialognext.WordsList.Count;
            // Returns the last word of that dialogue. For example, last progress id 12 with
            // SelectButton 2 on a Button whose RightIndex is 15 reads the final word of
            // Dialogues[14].
            strShow = dialognext.WordsList[length - 1].Content;
            return strShow;
        }
    }
}
