/*
 * Renders one dialogue line as a pooled scroll entry used by both the in-game log and the bookmark
 * list. Init binds a DialogueBox, sets the speaker name and label colour, lays out the text, and
 * shows the bookmark flag and the delete button according to the use type. The flag button either
 * adds a bookmark (game log) or jumps to the bookmarked line (bookmark list). The delete button
 * clears the flag on the matching game-log entry before removing the bookmark. Values cached in
 * Awake act as defaults, because a pooled entry is re-initialised many times.
 */
namespace Assets.Scripts_Chapter_One.GameUI
{
    using System;
    using UnityEngine;
    using Assets.Scripts_Chapter_One.Data.Info.Info;
    using cybeZo;
    using Assets.Scripts_Chapter_One.GameUI.GameCorePanel;
    using Assets.Scripts_Chapter_One.GameUI.GameCorePanel.DynamicScroll;

    /// <summary>
    /// 动态部件
    /// </summary>
    class DynamicDialogItem : Assets.Scripts_Chapter_One.GameUI.GameCorePanel.DynamicScrollBase
    {
        /// <summary>
        /// 部件高
        /// </summary>
        private int dimensionY;
        private Color colorlabel { get; set; }

        /// <summary>
        /// 播放区域宽
        /// </summary>
        private int LabelWidth { get; set; }
        /// <summary>
        /// 播放区域内容字距
        /// </summary>
        private int labelSpace;

        private float unitHeight;

        /// <summary>
        /// 播放区域
        /// </summary>
        private UILabel m_label;

        /// <summary>
        /// 播放区域背景
        /// </summary>
        private UISprite m_lblBg;

        /// <summary>
        /// 播放区域背景物体
        /// </summary>
        private GameObject m_bgsprite;

        /// <summary>
        /// 书签标记
        /// </summary>
        private GameObject m_markflag;

        /// <summary>
        /// 删除标记
        /// </summary>
        private GameObject m_Delete;

        private UILabel m_DyTime;

        /// <summary>
        /// 人物名
        /// </summary>
        private UILabel m_Name;

        /// <summary>
        /// 人物名背景
        /// </summary>
        private GameObject m_Bg;

        private Color colorwhite = new Color(255f, 255f, 255f, 255);

        /// <summary>
        /// Caches child objects by path; GetObj throws if any path is absent from the prefab. The
        /// label's width, spacing and colour read here become the defaults that later calls restore
        /// or reuse.
        /// </summary>
        private void Awake()
        {
            m_bgsprite = GetObj("Bg/Bg", this.transform);

            m_Bg = GetObj("Bg", this.transform);

            m_markflag = GetObj("Bg/markflag", this.transform);

            m_lblBg = m_bgsprite.GetComponent<UISprite>();

            m_label = GetObj("Label", transform).GetComponent<UILabel>();

            m_DyTime = GetObj("delete/LabelTime", transform).GetComponent<UILabel>();

            m_Delete = GetObj("delete", this.transform);

            m_Name = GetObj("LabelName", transform).GetComponent<UILabel>();

            UIEventListener.Get(GetObj("btnSprite", this.transform)).onClick = this.OnClick_Flag;

            UIEventListener.Get(m_Delete).onClick = this.OnClick_DelBookMark;

            this.dimensionY = m_label.height;

            this.labelSpace = m_label.spacingX;

            this.colorlabel = this.m_label.color;

            // initLabel resets the label to this width on every use, because an earlier line may
            // have widened it.
            LabelWidth = this.m_label.gameObject.GetComponent<UIWidget>().width;
        }

        private void OnClick_DelBookMark(GameObject obj)
        {
            cybeZo.TSingleton<ResourseManager>.Instance.PlayAudioClipClose();

            //先调用，删除的时候会移除列表
            cybeZo.TSingleton<GameCoreViewManager>.Instance.DelBookMarkFlag(this.DyDialoguBox);
            BookMarkPanel.Instance.DelBookMark(this.DyDialoguBox);
        }

        private void OnClick_Flag(GameObject obj)
        {
            cybeZo.TSingleton<ResourseManager>.Instance.PlayAudioClipSure();

            if (this.UiUseType == DynamicScrollBase.UseType.UseType_GameCore)
            {
                // An active flag means this line is already bookmarked, so the click only shows a
                // notice.
                bool flag = m_markflag.gameObject.activeSelf;

                if (flag)
                {
                    MessageBoxPanel.Instance.SetMessageBoxInfo("已添加书签");
                    return;
                }

                // When the bookmark list is full, the flag stays hidden and nothing is added.
                bool state = BookMarkPanel.Instance.IsMarkBookMax();
                if (state)
                {
                    GameMgr.GetInstance().ShowBubbleLabel();
                    return;
                }

                this.m_markflag.SetActive(true);

                BookMarkPanel.Instance.AddBookMark(this.DyDialoguBox);
            }
            else if (this.UiUseType == DynamicScrollBase.UseType.UseType_BookMark)
            {
                // Rebuilds the game-log scroll view around the bookmarked line before jumping to
                // it, then closes the bookmark panel.
                cybeZo.TSingleton<GameCoreViewManager>.Instance.UpdateBookMark(this.DyDialoguBox.m_Order);
                GameMgr.GetInstance().gotoBookMark(this.DyDialoguBox.m_Order);

                BookMarkPanel.Instance.HidePanel();
            }
        }

        /// <summary>
        /// Sizes the label for the text, applies the spacing shared through the DialogueBox, and
        /// stores the entry's total height on it.
        /// </summary>
        private void initLabel(string content)
        {
            // Restores the default width, since a pooled entry may still carry a widened one.
            this.m_label.gameObject.GetComponent<UIWidget>().width = LabelWidth;
            int system_fontsize = m_label.fontSize + m_label.spacingX;
            // Characters per row by cell width. With width 600, font size 28 and spacing 2, each
            // cell is 30 and a row holds 20, so 41 characters leave a remainder of 1.
            int maxfontnum = LabelWidth / system_fontsize;
            int content_num = content.Length;
            int fontlinenum = content_num / maxfontnum;
            int fontnum = content_num % maxfontnum;
            // When that lone character is one of the four full-width marks, the width grows by one
            // cell (21 × 30 = 630). By this arithmetic 41 characters then split 21 and 20 instead
            // of 20, 20 and 1.
            if (fontnum == 1)//只有一个字图片带不出来，调整宽度
            {
                string str = content.Substring(content_num - 1, 1);
                if (str.Equals("，") || str.Equals("。") || str.Equals("？") || str.Equals("！"))
                {
                    this.m_label.gameObject.GetComponent<UIWidget>().width = (maxfontnum + 1) * system_fontsize;
                }
            }
            else
            {
                this.m_label.gameObject.GetComponent<UIWidget>().width = LabelWidth;
            }

            m_label.text = content;

            //统一所有DynamicDialogItem blg的长度
            if (this.DyDialoguBox.spacingx == int.MaxValue)
            {
                // int.MaxValue marks a spacing not yet recorded. The first render stores the
                // label's own spacing on the DialogueBox, and later renders of the same line reuse
                // it.
                this.DyDialoguBox.spacingx = this.m_label.spacingX;
            }
            else
            {
                this.m_label.spacingX = this.DyDialoguBox.spacingx;
            }

            // The text is set again after the spacing change, and ProcessText recomputes the
            // layout so m_label.height reflects both.
            this.m_label.text = content;

            this.m_label.ProcessText();

            // Total entry height: the label height plus the vertical distance between the
            // background's top and bottom anchor offsets.
            DyDialoguBox.height = m_label.height + System.Math.Abs(m_lblBg.topAnchor.absolute - m_lblBg.bottomAnchor.absolute);
        }

        private void ShowBookMarkUI(DynamicScrollBase.UseType type)
        {
            bool flag = type == DynamicScrollBase.UseType.UseType_BookMark ? true : false;
            m_Delete.SetActive(flag);
        }

        /// <summary>
        /// In Chapter_One the label always keeps its default colour. In Chapter_Two, lines with an
        /// empty or null speaker name turn white. For any other chapter the colour stays as the
        /// pooled entry last had it.
        /// </summary>
        private void SetName(string text)
        {
            m_Name.text = text;
            SystemConfigManager.ConfigChapter select = TSingleton<SystemConfigManager>.Instance.GetChapter();
            if (select == SystemConfigManager.ConfigChapter.Chapter_One)
            {
                this.m_label.color = colorlabel;
            }
            else if (select == SystemConfigManager.ConfigChapter.Chapter_Two)
            {
                if (text != string.Empty && text != null)
                {
                    this.m_label.color = colorlabel;
                }
                else
                {
                    this.m_label.color = colorwhite;
                }
            }
        }

        private void ShowBg()
        {
            bool flag = TSingleton<SystemConfigManager>.Instance.GetLife();
            this.m_Bg.SetActive(flag);
        }

        private void ShowBg(bool b)
        {
            this.m_Bg.SetActive(b);
        }

        /// <summary>
        /// UiUseType and DyDialoguBox are assigned before initLabel and SetFlagState, which read
        /// them.
        /// </summary>
        public void Init(DialogueBox dialog, DynamicScrollBase.UseType type)
        {
            ShowBg(true);

            this.UiUseType = type;

            DyDialoguBox = dialog;

            SetName(dialog.m_Name);

            this.initLabel(dialog.m_DialogueContent.m_Content);

            this.SetFlagState(dialog, this.m_markflag);

            ShowBookMarkUI(type);

            // The background was forced on at the start, but this call sets it from GetLife, so
            // that value is the one that remains.
            ShowBg();
        }

        public override void ShowBookMarkFlag( bool bshow )
        {
            m_markflag.SetActive(bshow);
        }

        /// <summary>
        /// Shows the saved time of the bookmark whose index matches this line's m_Order. It throws
        /// if no such bookmark exists, so callers must use it only on bookmarked lines.
        /// </summary>
        public override void SetBookMarkTime()
        {
            BookMarFlag book = TSingleton<ChapterMgr>.Instance.FindBookMarFlagByIndex(DyDialoguBox.m_Order);
            if (book != null)
            {
                this.m_DyTime.text = book.strTime;
            }
            else
            {
                throw new System.Exception("SetBookMarkTime is wrong");
            }
        }
    }
}
