/*
 * Shows one spoken line with a head picture on either the left or the right side, together with
 * the speaker's name, a bookmark flag and, in the bookmark view, a delete button and a time label.
 * Init splits the box's m_Info into picture file, side and index, and then InitHead activates one
 * side. InitHead splits the text across that side's two labels and loads the picture. Clicking the
 * line adds a bookmark in the game view, or jumps back to that line and closes the panel in the
 * bookmark view. Spacing and height measured during layout are written into the DialogueBox so
 * later layouts can reuse them.
 */
using Assets.Scripts_Chapter_One.Data.Info.Info;
using System;
using UnityEngine;
using cybeZo;

namespace Assets.Scripts_Chapter_One.GameUI.GameCorePanel.DynamicScroll
{
    class DynamicDialogIcon : DynamicScrollBase
    {
        /// <summary>
        /// Tells InitLabel which side's base width and second label to use; InitHead sets it before
        /// InitLabel runs.
        /// </summary>
        public enum ShowType
        {
            ShowType_Left = 0,
            ShowType_Right = 1
        }

        //ui
        /// <summary>
        /// 左边
        /// </summary>
        private GameObject m_Left;

        /// <summary>
        /// 右边
        /// </summary>
        private GameObject m_Right;

        /// <summary>
        /// 左边标记书签
        /// </summary>
        private GameObject m_Left_Flag;

        /// <summary>
        /// 右边标记书签
        /// </summary>
        private GameObject m_Right_Flag;

        /// <summary>
        /// 左边标记文本
        /// </summary>
        private UILabel m_Left_Label;

        /// <summary>
        /// 右边标记文本
        /// </summary>
        private UILabel m_Right_Label;

        /// <summary>
        /// 左边标记头像
        /// </summary>
        private UITexture m_Left_Texture;

        /// <summary>
        /// 右边标记头像
        /// </summary>
        private UITexture m_Rihgt_Texture;

        /// <summary>
        /// 左边标记背景
        /// </summary>
        private UISprite m_Left_Bg;

        /// <summary>
        /// 右边标记背景
        /// </summary>
        private UISprite m_Right_Bg;

        /// <summary>
        /// 左边标记文本
        /// </summary>
        private UILabel m_Left_Label_Two;

        /// <summary>
        /// 右边标记文本
        /// </summary>
        private UILabel m_Right_Label_Two;

        /// <summary>
        /// 删除
        /// </summary>
        private GameObject m_Left_Delete;

        /// <summary>
        /// 删除
        /// </summary>
        private GameObject m_Right_Delete;

        /// <summary>
        /// 时间文本
        /// </summary>
        private UILabel m_Left_Time;

        /// <summary>
        /// 时间文本
        /// </summary>
        private UILabel m_Right_Time;

        /// <summary>
        /// 左边标记文本
        /// </summary>
        private UILabel m_Left_Label_Name;

        /// <summary>
        /// 右边标记文本
        /// </summary>
        private UILabel m_Right_Label_Name;

        private GameObject m_LeftBg;
        private GameObject m_RightBg;
        private int labelSpace;

        private ShowType DyUiShowType { get; set; }

        private DynamicScrollBase.UseType DyUiUseType { get; set; }

        //Value
        private int LabelLeftWidth { get; set; }

        private int LabelRightWidth { get; set; }

        public DynamicDialogIcon()
        {

        }

        private void Awake()
        {
            m_Left = GetObj("Left", this.transform);
            m_Right = GetObj("Right", this.transform);
            m_Left_Flag = GetObj("Left/Bg/markflag", this.transform);
            m_Right_Flag = GetObj("Right/Bg/markflag", this.transform);
            m_Left_Label = GetObj("Left/Label", this.transform).GetComponent<UILabel>();
            m_Right_Label = GetObj("Right/Label", this.transform).GetComponent<UILabel>();
            m_Left_Texture = GetObj("Left/Texture", this.transform).GetComponent<UITexture>();
            m_Rihgt_Texture = GetObj("Right/Texture", this.transform).GetComponent<UITexture>();
            m_Left_Bg = GetObj("Left/Bg/Bg", this.transform).GetComponent<UISprite>();
            m_Right_Bg = GetObj("Right/Bg/Bg", this.transform).GetComponent<UISprite>();
            m_Left_Label_Two = GetObj("Left/LabelTwo", this.transform).GetComponent<UILabel>();
            m_Right_Label_Two = GetObj("Right/LabelTwo", this.transform).GetComponent<UILabel>();
            m_Left_Delete = GetObj("Left/delete", this.transform);
            m_Right_Delete = GetObj("Right/delete", this.transform);
            m_Left_Time = GetObj("Left/delete/LabelTime", this.transform).GetComponent<UILabel>();
            m_Right_Time = GetObj("Right/delete/LabelTime", this.transform).GetComponent<UILabel>();
            m_Left_Label_Name = GetObj("Left/LabelName", this.transform).GetComponent<UILabel>();
            m_Right_Label_Name = GetObj("Right/LabelName", this.transform).GetComponent<UILabel>();
            m_LeftBg = GetObj("Left/Bg", this.transform);
            m_RightBg = GetObj("Right/Bg", this.transform);

            // Both sides share the same handlers; only the active side can be clicked.
            UIEventListener.Get(GetObj("Left/btnSprite", this.transform)).onClick = OnClick_Dialog;
            UIEventListener.Get(GetObj("Right/btnSprite", this.transform)).onClick = OnClick_Dialog;
            UIEventListener.Get(m_Left_Delete).onClick = OnClick_DelMark;
            UIEventListener.Get(m_Right_Delete).onClick = OnClick_DelMark;
            // Base widths are read once from the prefab. InitLabel may widen the labels later, but
            // it always splits lines against these stored values.
            LabelLeftWidth = m_Left_Label.gameObject.GetComponent<UIWidget>().width;
            LabelRightWidth = m_Right_Label.gameObject.GetComponent<UIWidget>().width;
        }

        /// <summary>
        /// Removes the bookmark both from the game view's flag and from the bookmark panel.
        /// </summary>
        private void OnClick_DelMark(GameObject obj)
        {
            ResourseManager.Instance.PlayAudioClipClose();
            GameCoreViewManager.Instance.DelBookMarkFlag(DyDialoguBox);
            BookMarkPanel.Instance.DelBookMark(DyDialoguBox);
        }

        /// <summary>
        /// Only the game-core and bookmark use types act on a click; any other use type just plays
        /// the sound.
        /// </summary>
        private void OnClick_Dialog(GameObject obj)
        {
            ResourseManager.Instance.PlayAudioClipSure();
            if (DynamicScrollBase.UseType.UseType_GameCore == UiUseType)
                Opera_AddBookMark();
            else if (DynamicScrollBase.UseType.UseType_BookMark == UiUseType)
            {
                Opera_BackDialog();
                BookMarkPanel.Instance.HidePanel();
            }
        }

        private void Opera_BackDialog()
        {
            ResourseManager.Instance.PlayAudioClipSure();
            // m_Order is the key for both the bookmark update and the jump.
            GameCoreViewManager.Instance.UpdateBookMark(DyDialoguBox.m_Order);
            GameMgr.GetInstance().gotoBookMark(DyDialoguBox.m_Order);
        }

        private void Opera_AddBookMark()
        {
            // The left flag alone tells whether the line is bookmarked, because ShowBookMarkFlag
            // always switches both flags together.
            Boolean bHaveAdd = m_Left_Flag.gameObject.activeSelf;
            if (bHaveAdd)
            {
                MessageBoxPanel.Instance.SetMessageBoxInfo("已添加书签");
                return;
            }
            // When the bookmark limit is reached, a bubble message is shown and no flag is set.
            if (BookMarkPanel.Instance.IsMarkBookMax())
            {
                GameMgr.GetInstance().ShowBubbleLabel();
                return;
            }
            ShowBookMarkFlag(true);
            BookMarkPanel.Instance.AddBookMark(DyDialoguBox);
        }

        #region 功能区
        private void InitWidth(UILabel one, UILabel two, int width)
        {
            one.gameObject.GetComponent<UIWidget>().width = width;
            two.gameObject.GetComponent<UIWidget>().width = width;
        }
        private void InitLabel(string content, UILabel label, UITexture texture, UISprite sprite)
        {
            UILabel twoLabel = null;
            Int32 labWidth = 0;
            String labTextOne = String.Empty;
            String labTextTwo = String.Empty;
            if (ShowType.ShowType_Left == DyUiShowType)
            {
                labWidth = LabelLeftWidth;
                twoLabel = m_Left_Label_Two;
            }
            else if (ShowType.ShowType_Right == DyUiShowType)
            {
                labWidth = LabelRightWidth;
                twoLabel = m_Right_Label_Two;
            }
            InitWidth(label, twoLabel, labWidth);
            // Characters per line equal the base width divided by the font size plus spacing.
            // Example: width 300, font 28 and spacing 2 give 10 characters per line.
            int labelSpace = label.fontSize + label.spacingX;
            int lineLength = labWidth / labelSpace;
            int allLength = content.Length;
            // Short text goes into the first label, and both second labels are cleared so no old
            // text remains.
            if (allLength <= lineLength)
            {
                label.text = content;
                m_Left_Label_Two.text = String.Empty;
                m_Right_Label_Two.text = String.Empty;
            }
            else
            {
                int lineCount = allLength / lineLength;
                int lastLineLength = allLength % lineLength;
                String lastChar = content.Substring(allLength - 1, 1);
                // A remainder of 1 means exactly one character would spill onto the next line. For
                // example, 21 characters at 10 per line leave 1 over.
                if (lastLineLength == 1)
                {
                    // When the spilling character is a full-width comma, period, question mark or
                    // exclamation mark, both labels are widened by one character so it stays on
                    // the line. In the example the labels grow to 11 × 30 = 330, the first label
                    // takes 11 characters and the second takes 10.
                    if (lastChar.Equals("，") || lastChar.Equals("。") || lastChar.Equals("？") || lastChar.Equals("！"))
                    {
                        label.gameObject.GetComponent<UIWidget>().width = (lineLength + 1) * labelSpace;
                        twoLabel.gameObject.GetComponent<UIWidget>().width = (lineLength + 1) * labelSpace;
                        if (allLength <= lineLength + 1)
                        {
                            labTextOne = content;
                            labTextTwo = String.Empty;
                        }
                        else
                        {
                            labTextOne = content.Substring(0, lineLength + 1);
                            labTextTwo = content.Substring(lineLength + 1, allLength - lineLength - 1);
                        }
                    }
                    else
                    {
                        // Otherwise text of length lineLength + 1 stays whole in the first label,
                        // and longer text is cut after lineLength characters. The widths are reset
                        // to the base width.
                        if (allLength <= lineLength + 1)
                        {
                            labTextOne = content;
                            labTextTwo = String.Empty;
                        }
                        else
                        {
                            labTextOne = content.Substring(0, lineLength);
                            labTextTwo = content.Substring(lineLength, allLength - lineLength);
                        }
                        label.gameObject.GetComponent<UIWidget>().width = labWidth;
                        twoLabel.gameObject.GetComponent<UIWidget>().width = labWidth;
                    }
                }
                else
                {
                    // Any other remainder uses the same cut: the first lineLength characters go to
                    // the first label and the rest to the second.
                    if (allLength <= lineLength + 1)
                    {
                        labTextOne = content;
                        labTextTwo = String.Empty;
                    }
                    else
                    {
                        labTextOne = content.Substring(0, lineLength);
                        labTextTwo = content.Substring(lineLength, allLength - lineLength);
                    }
                    label.gameObject.GetComponent<UIWidget>().width = labWidth;
                    twoLabel.gameObject.GetComponent<UIWidget>().width = labWidth;
                }
                label.text = labTextOne;
                if (ShowType.ShowType_Left == DyUiShowType)
                    m_Left_Label_Two.text = labTextTwo;
                else if (ShowType.ShowType_Right == DyUiShowType)
                    m_Right_Label_Two.text = labTextTwo;
            }
            // Int32.MaxValue in the box means no spacing has been saved yet, so the label's
            // spacing is recorded; otherwise the saved spacing is applied. The line split above
            // has already used the label's spacing from before this step.
            if (DyDialoguBox.spacingx == Int32.MaxValue)
                DyDialoguBox.spacingx = label.spacingX;
            else
                label.spacingX = DyDialoguBox.spacingx;
            // Row height is the second label's height plus the background's top anchor offset
            // minus its bottom anchor offset.
            if (ShowType.ShowType_Left == DyUiShowType)
                DyDialoguBox.height = m_Left_Label_Two.height + m_Left_Bg.topAnchor.absolute - m_Left_Bg.bottomAnchor.absolute;
            else if (ShowType.ShowType_Right == DyUiShowType)
                DyDialoguBox.height = m_Right_Label_Two.height + m_Right_Bg.topAnchor.absolute - m_Right_Bg.bottomAnchor.absolute;
            Debug.Log("IconHeight: " + DyDialoguBox.height);
        }

        private void InitHead(string content, string file, string index, string side)
        {
            // Only the exact string "Left" selects the left side; any other value selects the
            // right.
            bool bLeft = (side == "Left") ? true : false;
            m_Left.gameObject.SetActive(bLeft);
            m_Right.gameObject.SetActive(!bLeft);
            if (bLeft)
            {
                // The second label is cleared first, so a row reused for shorter text shows no
                // leftover line.
                m_Left_Label_Two.text = String.Empty;
                DyUiShowType = ShowType.ShowType_Left;
                InitLabel(content, m_Left_Label, m_Left_Texture, m_Left_Bg);
                m_Left_Texture.mainTexture = ResourseManager.Instance.GetHeadTexture(file, index);
            }
            else
            {
                m_Right_Label_Two.text = String.Empty;
                DyUiShowType = ShowType.ShowType_Right;
                InitLabel(content, m_Right_Label, m_Rihgt_Texture, m_Right_Bg);
                m_Rihgt_Texture.mainTexture = ResourseManager.Instance.GetHeadTexture(file, index);
                // The right-side picture is mirrored horizontally with an x scale of -1.
                m_Rihgt_Texture.transform.localScale = new Vector3(-1, 1, 1);
            }
        }

        /// <summary>
        /// Delete buttons and their time labels show only in the bookmark view.
        /// </summary>
        private void ShowBookMarkUI(DynamicScrollBase.UseType type)
        {
            bool bShow = (type == DynamicScrollBase.UseType.UseType_BookMark) ? true : false;
            m_Left_Delete.SetActive(bShow);
            m_Right_Delete.SetActive(bShow);
        }

        /// <summary>
        /// Both names are set because only the active side is visible.
        /// </summary>
        private void SetName(string text)
        {
            m_Left_Label_Name.text = text;
            m_Right_Label_Name.text = text;
        }

        private void ShowBg()
        {
            // Init forces the backgrounds on before layout and calls this last, so the final
            // visibility follows GetLife.
            bool b = SystemConfigManager.Instance.GetLife();
            m_LeftBg.SetActive(b);
            m_RightBg.SetActive(b);
        }

        private void ShowBg(bool b)
        {
            m_LeftBg.SetActive(b);
            m_RightBg.SetActive(b);
        }
        #endregion

        public void Init(DialogueBox dialog, DynamicScrollBase.UseType type)
        {
            ShowBg(true);
            UiUseType = type;
            DyDialoguBox = dialog;
            // m_Info must be non-empty and split into at least three '|' parts, in the order
            // picture file, side, index.
            if (dialog.m_Info.Length <= 0)
                throw new System.Exception("dialog.m_Info.Length < 0");
            string[] ary = dialog.m_Info.Split('|');
            if (ary.Length < 3)
                throw new System.Exception("ary.Length >= 3");
            // The second part is passed as the side and the third as the index, which matches
            // InitHead's parameter order.
            InitHead(dialog.m_DialogueContent.m_Content, ary[0], ary[2], ary[1]);
            SetFlagState(dialog, m_Left_Flag);
            SetFlagState(dialog, m_Right_Flag);
            SetName(dialog.m_Name);
            ShowBookMarkUI(type);
            ShowBg();
        }

        public override void ShowBookMarkFlag(bool bshow)
        {
            m_Left_Flag.SetActive(bshow);
            m_Right_Flag.SetActive(bshow);
        }

        public override void SetBookMarkTime()
        {
            // The lookup uses m_Order and throws if this line has no bookmark, so it must be
            // called only for bookmarked rows.
            BookMarFlag bookMarkTime = ChapterMgr.Instance.FindBookMarFlagByIndex(DyDialoguBox.m_Order);
            if (bookMarkTime != null)
            {
                m_Left_Time.text = m_Right_Time.text = bookMarkTime.strTime;
            }
            else
                throw new System.Exception("SetBookMarkTime is wrong");
        }
    }
}
