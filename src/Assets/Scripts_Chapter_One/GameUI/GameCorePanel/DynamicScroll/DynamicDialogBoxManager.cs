/*
 * Builds and holds the ordered list of DialogueBox entries that the dynamic scroll view shows:
 * plain text items, items with a head picture, and choice boxes with buttons. InitData rebuilds
 * the list from saved progress. For each recorded decision it looks up the dialogue and appends
 * its words, then appends a button box carrying the saved choice unless the dialogue ends the
 * game. It then applies saved height and spacing pairs to the boxes in order. During play the Add
 * methods append new entries, and UpdataButtonSelect records a choice on the newest button box.
 */
using Assets.Scripts_Chapter_One.Data.Info.Info;
using System;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;

namespace Assets.Scripts_Chapter_One.GameUI.GameCorePanel.DynamicScroll
{
    class DynamicDialogBoxManager : TSingleton<DynamicDialogBoxManager>, IDisposable
    {
        /// <summary>
        /// 列表
        /// </summary>
        private List<DialogueBox> m_ListDialogBox = new List<DialogueBox>();
        public DynamicDialogBoxManager()
        {

        }

        /// <summary>
        /// 添加对话框
        /// </summary>
        /// <param name="dialog"></param>
        /// <param name="selectId"></param>
        private void AddDecideToDialogueBoxs(Dialogue dialog, int selectId)
        {
            // Words entries become plain items and Head entries become head-picture items; any
            // other ShowType adds nothing to the list.
            foreach (var item in dialog.WordsList)
            {
                if (item.ShowType == ShowType.Words)
                {
                    AddDyItem(item.Content, item.name);
                }
                else if (item.ShowType == ShowType.Head)
                {
                    AddDyIcon(item.Content, item.Info, item.name);
                }
            }
            // A game-over dialogue gets no button box, so its words are the last entries it
            // contributes.
            if (dialog.GameOver)
                return;
            // Only Button and OneButton dialogues get a choice box; selectId is the saved choice,
            // and DynamicDialogButton treats 0 as not yet chosen.
            if (dialog.Type == DialogueType.Button || dialog.Type == DialogueType.OneButton)//带按钮的对话框
                m_ListDialogBox.Add(CreateDynamicButton(dialog, selectId));
        }

        /// <summary>
        /// 生成对话框
        /// </summary>
        /// <param name="context"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private DialogueBox CreateDynamicItem(string context, string name)
        {
            // m_Order is Count + 1, read before the caller adds the box, so it equals the box's
            // 1-based position in the list. For example, the first box gets 1. This holds only
            // because every box is added right after it is created.
            DialogueBox dyItem = new DialogueBox
            {
                m_Order = m_ListDialogBox.Count + 1,
                m_Info = string.Empty
            };
            DialogueContent dyContent = new DialogueContent
            {
                m_Content = context,
            };
            dyItem.m_DialogueContent = dyContent;
            dyItem.m_DynamicType = DynamicUIType.dt_item;
            dyItem.m_Name = name;
            return dyItem;
        }

        /// <summary>
        /// 生成带头像的对话框
        /// </summary>
        /// <param name="context"></param>
        /// <param name="headinfo"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private DialogueBox CreateDynamicIcon(string context, string headinfo, string name)
        {
            // Reuses the plain item so order, content and name are set the same way. m_Info then
            // holds the head info, which DynamicDialogIcon splits on '|' and which needs at least
            // three parts.
            DialogueBox dyItem = CreateDynamicItem(context, name);
            dyItem.m_Info = headinfo;
            dyItem.m_DynamicType = DynamicUIType.dt_icon;
            return dyItem;
        }

        /// <summary>
        /// 生成带按钮的对话框
        /// </summary>
        /// <param name="rightButtonText"></param>
        /// <param name="leftButtonText"></param>
        /// <param name="select"></param>
        /// <param name="buttontype"></param>
        /// <param name="dialogid"></param>
        /// <returns></returns>
        private DialogueBox CreateDynamicButton(string rightButtonText, string leftButtonText, int select, DialogeBoxType buttontype, int dialogid)
        {
            // Unlike the overload that takes a Dialogue, this one records dialogid, which
            // DynamicDialogButton uses as a 1-based index to fetch the Dialogue while the choice
            // is still 0.
            DialogueBox dyButton = new DialogueBox
            {
                m_Order = m_ListDialogBox.Count + 1,
                m_Type = buttontype,
                m_Dialogid = dialogid
            };
            SelectButton dyContent = new SelectButton()
            {
                m_ButtonSelect = select,
                m_LeftText = leftButtonText,
                m_RightText = rightButtonText
            };
            dyButton.m_SelectButton = dyContent;
            dyButton.m_DynamicType = DynamicUIType.dt_button;
            dyButton.m_Type = buttontype;
            return dyButton;
        }

        /// <summary>
        /// 生成带按钮的对话框
        /// </summary>
        /// <param name="dialog"></param>
        /// <param name="selectId"></param>
        /// <returns></returns>
        private DialogueBox CreateDynamicButton(Dialogue dialog, int selectId)
        {
            // The dialogue's Decide must be a ButtonDecide; otherwise decide is null and reading
            // its button texts throws.
            ButtonDecide decide = dialog.Decide as ButtonDecide;
            DialogueBox dyButton = new DialogueBox
            {
                m_Order = m_ListDialogBox.Count + 1,
                m_Info = string.Empty
            };
            // Button maps to the two-button type; the only other type that reaches here is
            // OneButton, which maps to onebutton.
            dyButton.m_Type = dialog.Type == DialogueType.Button ?
                DialogeBoxType.button : DialogeBoxType.onebutton;
            SelectButton dyContent = new SelectButton()
            {
                m_ButtonSelect = selectId,
                m_RightText = decide.RightButtonText,
                m_LeftText = decide.LeftButtonText
            };
            dyButton.m_SelectButton = dyContent;
            dyButton.m_DynamicType = DynamicUIType.dt_button;
            return dyButton;
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {

        }

        /// <summary>
        /// 获取对话框
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Dialogue GetDialog(int index)
        {
            // index is 1-based. With 10 dialogues, index 10 reads element 9 and index 11 returns
            // null.
            if (index > InfoMgr.Instance.Dialogues.Count)
            {
                return null;
            }
            return InfoMgr.Instance.Dialogues[index - 1];
        }

        #region 自定义UI对外接口
        /// <summary>
        /// 初始化进度记录
        /// </summary>
        /// <param name="gps"></param>
        public void InitData(GameProgressMgr gps)
        {
            // A null progress manager leaves the list as it is. The list is not cleared here, so
            // any boxes already present stay in front of the rebuilt ones.
            if (null == gps)
                return;
            foreach (Progress progress in gps.GameProgresses)
            {
                Dialogue dialog = GetDialog(progress.DecideId);
                if (dialog != null)
                    AddDecideToDialogueBoxs(dialog, progress.SelectButton);
            }
            // lineDatas is a flat list with two numbers per box, height then spacingx, so box i
            // uses elements 2i and 2i+1.
            List<int> lineDatas = GameTool.LoadLineDatas();
            if (null != lineDatas)
            {
                for (int i = 0, index = 0; i < m_ListDialogBox.Count; ++i, index += 2)
                {
                    if (null != m_ListDialogBox[i] && i * 2 < lineDatas.Count)
                    {
                        // Trace with data [40, 3, 60, 5] and three boxes: box 0 gets height 40 and
                        // spacing 3, box 1 gets 60 and 5, and box 2 stops the loop because 4 is
                        // not below 4.
                        m_ListDialogBox[i].height = lineDatas[index];
                        m_ListDialogBox[i].spacingx = lineDatas[index + 1];
                    }
                    else
                        break;
                }
            }
        }

        /// <summary>
        /// 增加正常的对话框
        /// </summary>
        /// <param name="content"></param>
        /// <param name="name"></param>
        public void AddDyItem(string content, string name)
        {
            m_ListDialogBox.Add(CreateDynamicItem(content, name));
        }

        /// <summary>
        /// 增加带头像的对话框
        /// </summary>
        /// <param name="content"></param>
        /// <param name="head"></param>
        /// <param name="name"></param>
        public void AddDyIcon(string content, string head, string name)
        {
            m_ListDialogBox.Add(CreateDynamicIcon(content, head, name));
        }

        /// <summary>
        /// 增加带按钮的对话框
        /// </summary>
        /// <param name="rightButtonText"></param>
        /// <param name="leftButtonText"></param>
        /// <param name="select"></param>
        /// <param name="buttontype"></param>
        /// <param name="dialogid"></param>
        public void AddDyButton(string rightButtonText, string leftButtonText, int select, DialogeBoxType buttontype, int dialogid)
        {
            m_ListDialogBox.Add(CreateDynamicButton(rightButtonText, leftButtonText, select, buttontype, dialogid));
        }

        /// <summary>
        /// 更新选择选项
        /// </summary>
        /// <param name="select"></param>
        public void UpdataButtonSelect(int select)
        {
            if (m_ListDialogBox.Count == 0)
                return;
            // Scans from the end so only the newest button-type box takes the choice; earlier
            // button boxes keep theirs.
            for (int i = m_ListDialogBox.Count; i > 0; --i)
            {
                if (m_ListDialogBox[i - 1].m_Type == DialogeBoxType.button ||
                    m_ListDialogBox[i - 1].m_Type == DialogeBoxType.onebutton)
                {
                    m_ListDialogBox[i - 1].m_SelectButton.m_ButtonSelect = select;
                    break;
                }
            }
        }

        /// <summary>
        /// 保存列表数据
        /// </summary>
        public void SaveLineDatas()
        {
            // Hands over the live list. InitData reads saved data back as height and spacingx
            // pairs in list order.
            GameTool.SaveLineDatas(ListDialogBox);
        }

        /// <summary>
        /// 得到列表
        /// </summary>
        public List<DialogueBox> ListDialogBox
        {
            // Returns the manager's own list rather than a copy. Adding to it changes the Count
            // that later m_Order values are derived from.
            get { return m_ListDialogBox; }
        }
        #endregion
    }
}
