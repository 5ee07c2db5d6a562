/*
 * Keeps a long dialogue log scrollable while instantiating only the entries near the visible area.
 * m_ListData holds every DialogueBox, m_UIListBase holds the live entries in index order from
 * m_firstItemIndex to m_lastItemIndex, and m_UIDicBase holds one queue of idle entries per type.
 * SetPrefab must come first, because it stores the prefabs and root and prewarms the pools.
 * InitData then places the newest line, and each UpdateItem call grows or trims both ends so that
 * about m_maxprefabnum invisible entries stay beyond the visible ones. UpdateBookMark, AllRemove
 * and Clear return every live entry to the pools.
 */
namespace Assets.Scripts_Chapter_One.GameUI.GameCorePanel.DynamicScroll
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using Assets.Scripts_Chapter_One.Data.Info.Info;

    class GameCoreViewManager : cybeZo.TSingleton<GameCoreViewManager>, System.IDisposable
    {
        public delegate void InitItem(DialogueBox data, DynamicScrollBase ui);

        private GameObject m_root;

        private List<DialogueBox> m_ListData;

        private Dictionary<DynamicUIType, Queue<DynamicScrollBase>> m_UIDicBase = new Dictionary<DynamicUIType, Queue<DynamicScrollBase>>();

        private List<DynamicScrollBase> m_UIListBase = new List<DynamicScrollBase>();

        public GameObject Dynamicbutton;
        public GameObject DynamicItem;
        public GameObject DynamicIcon;

        /// <summary>
        /// Number of off-screen entries kept past each visible edge. An index of -1 means nothing
        /// has been placed yet, which UpdateItem treats as a request to initialise.
        /// </summary>
        private int m_maxprefabnum = 5;
        private int m_firstItemIndex = -1;
        private int m_lastItemIndex = -1;

        public event InitItem m_InitItemEvent;

        private bool IsBookMark { get; set; }
        public bool IsInit { get; set;}

        public void Dispose()
        {
        }

        /// <summary>
        /// Counts the hidden entries at the start of the live list, up to the first visible one.
        /// Example with m_maxprefabnum 5: a count of 8 removes 3 entries from the front and
        /// advances m_firstItemIndex by 3; a count of 2 with m_firstItemIndex 10 adds indices 9, 8
        /// and 7 in front.
        /// </summary>
        private void UpdateLeft()
        {
            int count = 0;

            for (int i = 0; i < m_UIListBase.Count; ++i)
            {
                if (!m_UIListBase[i].IsVisible())
                {
                    ++count;
                }
                else
                {
                    break;
                }
            }

            if (count > m_maxprefabnum)
            {
                for (int j = 0; j < count - m_maxprefabnum; j++)
                {
                    RemoveItem(DirectionType.left);
                    ++m_firstItemIndex;
                }
            }
            else if(count < m_maxprefabnum)
            {
                for (int m = 0; m < m_maxprefabnum - count; m++)
                {
                    // Stops at index 0, so near the start of the log fewer entries are added.
                    if (m_firstItemIndex > 0)
                    {
                        --m_firstItemIndex;
                        AddItem(m_firstItemIndex,DirectionType.left);
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of UpdateLeft: it counts hidden entries backwards from the end of the live list
        /// and moves m_lastItemIndex.
        /// </summary>
        private void UpdateRight()
        {
            int count = 0;
            for (int i = m_UIListBase.Count; i > 0; --i)
            {
                if (!m_UIListBase[i - 1].IsVisible())
                {
                    ++count;
                }
                else
                {
                    break;
                }
            }

            if (count > m_maxprefabnum)
            {
                for (int j=0;j<count-m_maxprefabnum;j++)
                {
                    RemoveItem(DirectionType.right);
                    --m_lastItemIndex;
                }
            }
            else if (count < m_maxprefabnum)
            {
                for (int m = 0; m < m_maxprefabnum - count; m++)
                {
                    // Stops at the last DialogueBox, so near the end of the log fewer entries are
                    // added.
                    if (m_lastItemIndex < m_ListData.Count - 1)
                    {
                        ++m_lastItemIndex;
                        AddItem(m_lastItemIndex, DirectionType.right);
                    }
                }
            }
        }

        private GameObject GetPrefabByType(DynamicUIType dtype)
        {
            if (dtype == DynamicUIType.dt_button)
            {
                return Dynamicbutton;
            }
            else if (dtype == DynamicUIType.dt_icon)
            {
                return DynamicIcon;
            }
            else if (dtype == DynamicUIType.dt_item)
            {
                return DynamicItem;
            }
            // Any other type gets no prefab.
            return null;
        }

        /// <summary>
        /// 初始化第一个部件位置
        /// </summary>
        private void InitFirstItem()
        {
            // Both indexes start at the last line, so the log opens at its newest entry and
            // UpdateLeft fills in older ones. For an empty list both become -1 and nothing is
            // added, so UpdateItem calls this again on its next run.
            m_firstItemIndex = m_lastItemIndex = m_ListData.Count - 1;
            if (m_ListData == null || m_ListData.Count == 0)
            {
                return;
            }

            AddItem(m_firstItemIndex, DirectionType.right);
        }
        /// <summary>
        /// 初始化部件池
        /// </summary>
        private void InitQueue()
        {
            m_UIDicBase.Clear();
            m_UIListBase.Clear();

            // The three queues are keyed by casting 0, 1 and 2 to DynamicUIType. The later lookups
            // by dt_button, dt_icon and dt_item rely on those being the values.
            for (int i = 0; i < 3; i++)
            {
                Queue<DynamicScrollBase> t = new Queue<DynamicScrollBase>();

                m_UIDicBase.Add((DynamicUIType)i, t);
            }

            DynamicScrollBase ui = null;
            // Prewarms 20 buttons, 20 icons and 30 items, all inactive until AddItem takes them.
            for (int i = 0; i < 20; i++)
            {
                ui = cybeZo.TSingleton<DynamicUIManager>.Instance.GetItemByType(DynamicUIType.dt_button, m_UIDicBase[DynamicUIType.dt_button], m_root,GetPrefabByType(DynamicUIType.dt_button));
                ui.gameObject.SetActive(false);

                ui = cybeZo.TSingleton<DynamicUIManager>.Instance.GetItemByType(DynamicUIType.dt_icon, m_UIDicBase[DynamicUIType.dt_icon], m_root, GetPrefabByType(DynamicUIType.dt_icon));
                ui.gameObject.SetActive(false);
            }

            for (int i = 0; i < 30; i++)
            {
                ui = cybeZo.TSingleton<DynamicUIManager>.Instance.GetItemByType(DynamicUIType.dt_item, m_UIDicBase[DynamicUIType.dt_item], m_root, GetPrefabByType(DynamicUIType.dt_item));
                ui.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Takes an entry of the line's type from its pool and inserts it at the front or back of
        /// the live list, which keeps index order. It then binds the entry in game-log mode and
        /// sets its y to the negative of the value GameTool reports for that index.
        /// </summary>
        private void AddItem(int index, DirectionType direction)
        {
            if (m_ListData == null || index < 0 || index > m_ListData.Count)
            {
                Debug.Log("Wrong AddItem index: " + index);
                return;
            }

            DialogueBox dialog = m_ListData[index];
            Queue<DynamicScrollBase> que = m_UIDicBase[dialog.m_DynamicType];
            if (dialog == null)
            {
                throw new System.Exception("AddItem dialog is empty");
            }
            DynamicScrollBase ui = cybeZo.TSingleton<DynamicUIManager>.Instance.GetItemInPool(dialog.m_DynamicType, que, m_root,GetPrefabByType(dialog.m_DynamicType));
            if (ui == null)
            {
                throw new System.Exception("GetItemInPool is wrong");
            }

            if (direction == DirectionType.left)
            {
                m_UIListBase.Insert(0, ui);
            }
            else
            {
                m_UIListBase.Add(ui);
            }

            cybeZo.TSingleton<DynamicUIManager>.Instance.InitUIInfo(dialog,ui, DynamicScrollBase.UseType.UseType_GameCore);

            Vector3 pos = new Vector3(0, -GameTool.getItemHeight(ListDialogBox,index),0);

            // The object is named after its data index.
            ui.gameObject.name = index.ToString();

            ui.gameObject.transform.localPosition = pos;

            ui.gameObject.SetActive(true);
        }

        /// <summary>
        /// Detaches the first or last live entry, hides it and returns it to the queue for its
        /// dtype. The caller adjusts the matching index.
        /// </summary>
        private void RemoveItem(DirectionType direction)
        {
            DynamicScrollBase ui = null;
            if (direction == DirectionType.left)
            {
                ui = m_UIListBase[0];
                m_UIListBase.Remove(ui);
              
            }
            else
            {
                ui = m_UIListBase[m_UIListBase.Count-1];
                m_UIListBase.Remove(m_UIListBase[m_UIListBase.Count-1]);
            }

            ui.gameObject.SetActive(false);

            AddToPool(ui.dtype, ui);
        }

        private void AddToPool(DynamicUIType dtype, DynamicScrollBase item)
        {
            Queue<DynamicScrollBase> que = m_UIDicBase[dtype];
            if (que == null)
            {
                throw new System.Exception("DynamicScrollBase queue is wrong");
            }
            que.Enqueue(item);
        }

        public void SetPrefab(GameObject button, GameObject icon, GameObject item, GameObject root)
        {
            Dynamicbutton = button;
            DynamicItem = item;
            DynamicIcon = icon;
            m_root = root;
            InitQueue();
        }
        /// <summary>
        /// Coroutine. Setting IsInit false stops UpdateItem, and every live entry is pooled at
        /// once. A caller that yields on it resumes only after a further 1.5 seconds.
        /// </summary>
        public IEnumerator AllRemove()
        {
            IsInit = false;
            IsBookMark = false;
            DynamicScrollBase ui = null; 
            while (m_UIListBase.Count > 0)
            {
                ui = m_UIListBase[0];
                m_UIListBase.Remove(ui);
                ui.gameObject.SetActive(false);
                AddToPool(ui.dtype, ui);
            }
            yield return new WaitForSeconds(1.5f);
        }
        /// <summary>
        /// Stores the list by reference, places its newest line, then enables UpdateItem through
        /// IsInit. The InitItem callback is only stored here.
        /// </summary>
        public void InitData(List<DialogueBox> list, InitItem initEvent)
        {
            IsInit = false;
            m_ListData = list;
            m_InitItemEvent = initEvent;
            InitFirstItem();
            IsInit = true;
        }

        /// <summary>
        /// Rebuilds the log around a bookmarked line. The order minus one gives the list index, all
        /// live entries go back to the pools, and only that line is placed, with IsBookMark
        /// blocking UpdateItem meanwhile. The Debug.Log calls print the clock time of each step.
        /// </summary>
        public void UpdateBookMark(int order)
        {
            Debug.Log("UpdateBookMark:Minute/" + System.DateTime.Now.Minute + "Second/" + System.DateTime.Now.Second + "Millisecond/" + System.DateTime.Now.Millisecond);
            IsBookMark = true;
            m_firstItemIndex = m_lastItemIndex = order-1;

            DynamicScrollBase ui = null;
            while (m_UIListBase.Count > 0)
            {
                ui = m_UIListBase[0];
                m_UIListBase.Remove(ui);
                AddToPool(ui.dtype, ui);
                ui.gameObject.SetActive(false);
            }
            Debug.Log("UpdateBookMark:Minute/" + System.DateTime.Now.Minute + "Second/" + System.DateTime.Now.Second + "Millisecond/" + System.DateTime.Now.Millisecond);
            AddItem(m_firstItemIndex, DirectionType.right);
            Debug.Log("UpdateBookMark:Minute/" + System.DateTime.Now.Minute + "Second/" + System.DateTime.Now.Second + "Millisecond/" + System.DateTime.Now.Millisecond);
            IsBookMark = false;
        }
        public void UpdateItem()
        {
            // Runs only after InitData and outside a bookmark rebuild.
            if (IsInit && !IsBookMark)
            {
                if (m_firstItemIndex == -1)
                {
                    InitFirstItem();
                }
                else
                {
                    UpdateLeft();
                    UpdateRight();
                }
            }
        }

        /// <summary>
        /// Matches live entries by DialogueBox reference. A line that is not currently instantiated
        /// is left alone; for DynamicDialogItem, Init reads the flag from BookMarkPanel again when
        /// the entry is next bound.
        /// </summary>
        public void DelBookMarkFlag(DialogueBox dialog)
        {
            DynamicScrollBase ui = m_UIListBase.Find(data => (data.DyDialoguBox == dialog));
            if (ui != null)
            {
                ui.ShowBookMarkFlag(false);
            }
        }

        public List<DialogueBox> ListDialogBox
        {
            get { return m_ListData; }
        }

        /// <summary>
        /// m_ListData is the list that was passed to InitData, so clearing it empties the caller's
        /// list too. Live entries then go back to the pools.
        /// </summary>
        public void Clear()
        {
            IsInit = false;
            m_ListData.Clear();
            DynamicScrollBase ui = null;
            while (m_UIListBase.Count > 0)
            {
                ui = m_UIListBase[0];
                m_UIListBase.Remove(ui);
                AddToPool(ui.dtype, ui);
                ui.gameObject.SetActive(false);
            }
        }
    }
}
