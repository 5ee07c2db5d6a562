/*
 * Creates, pools and initialises the scroll entries for the three dynamic dialogue types.
 * GetItemByType instantiates a prefab under a root and enqueues the new component. GetItemInPool
 * reuses a queued entry or builds one through GetItemByType. InitUIInfo hands a DialogueBox to the
 * concrete entry that matches its m_DynamicType.
 */
namespace Assets.Scripts_Chapter_One.GameUI.GameCorePanel.DynamicScroll
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Assets.Scripts_Chapter_One.GameUI.GameCorePanel;

    class DynamicUIManager : cybeZo.TSingleton<DynamicUIManager>, System.IDisposable
    {
        public void Dispose()
        {
        }

        public void InitUIInfo(DialogueBox dialog, DynamicScrollBase ui, DynamicScrollBase.UseType type)
        {
            // The ui passed in must be the component type matching m_DynamicType, because it is
            // cast with as before Init is called; any other type value does nothing.
            if (dialog.m_DynamicType == DynamicUIType.dt_button)//按钮
            {
                DynamicDialogButton button = ui as DynamicDialogButton;
                button.Init(dialog,type);
            }
            else if (dialog.m_DynamicType == DynamicUIType.dt_icon)//图标
            {
                DynamicDialogIcon icon = ui as DynamicDialogIcon;
                icon.Init(dialog, type);
            }
            else if (dialog.m_DynamicType == DynamicUIType.dt_item)//部件
            {
                DynamicDialogItem item = ui as DynamicDialogItem;
                item.Init(dialog, type);
            }
        }

        public void AddToPool(DynamicUIType dtype, DynamicScrollBase item, Queue<DynamicScrollBase> queue)
        {
            if (queue == null)
            {
                throw new System.Exception("DynamicScrollBase queue is wrong");
            }
            queue.Enqueue(item);
        }

        /// <summary>
        /// 从缓存池中获取，如果部件池中未有，则new出来
        /// </summary>
        /// <param name="dtype"></param>
        /// <param name="queue"></param>
        /// <returns></returns>
        public DynamicScrollBase GetItemInPool(DynamicUIType dtype, Queue<DynamicScrollBase> queue, GameObject root,GameObject prefab)
        {
            if (queue == null)
            {
                throw new System.Exception("DynamicScrollBase queue is wrong");
            }
            // An empty queue is refilled with exactly one new entry, so the Dequeue below returns
            // that freshly built one.
            if (queue.Count > 0)
            {
                return queue.Dequeue();
            }
            GetItemByType(dtype, queue, root, prefab);
            return queue.Dequeue();
        }

        public DynamicScrollBase GetItemByType(DynamicUIType dtype, Queue<DynamicScrollBase> queue, GameObject root, GameObject Prefab)
        {
            DynamicScrollBase ui = null;
            if (dtype == DynamicUIType.dt_button)
            {
                // NGUITools.AddChild instantiates the prefab as a child of root. dtype is recorded
                // so the entry can later go back to the right queue.
                ui = NGUITools.AddChild(root, Prefab).GetComponent<DynamicDialogButton>();
                ui.dtype = dtype;
            }
            else if (dtype == DynamicUIType.dt_icon)
            {
                ui = NGUITools.AddChild(root, Prefab).GetComponent<DynamicDialogIcon>();
                ui.dtype = dtype;
            }
            else if (dtype == DynamicUIType.dt_item)
            {
                ui = NGUITools.AddChild(root, Prefab).GetComponent<DynamicDialogItem>();
                ui.dtype = dtype;
            }
            else
            {
                throw new System.Exception("GetItemByType is wrong");
            }
            // The new entry is queued as well as returned, so it counts as pooled until someone
            // dequeues it.
            queue.Enqueue(ui);
            return ui;
        }
    }
}
