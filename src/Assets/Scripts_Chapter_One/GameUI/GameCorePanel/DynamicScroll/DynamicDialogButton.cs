/*
 * Shows one or two choice buttons for a DialogueBox in the scroll list. Init copies order, type
 * and saved choice from the box and fills the four labels, which are the on and open states of the
 * left and right buttons. It wires click handlers only while the choice is 0. A click reports the
 * choice to GameMgr, removes the handlers, and switches the visuals to the chosen state. Each
 * side's label spacing is packed as two signed 7-bit values into the box's spacingx, so a spacing
 * recorded once is reapplied whenever the row is rebuilt.
 */
using Assets.Scripts_Chapter_One.Data.Info.Info;
using System;
using UnityEngine;
using cybeZo;

namespace Assets.Scripts_Chapter_One.GameUI.GameCorePanel.DynamicScroll
{
    class DynamicDialogButton : DynamicScrollBase
    {
        private GameObject obj_left;
        private GameObject obj_right;

        private GameObject obj_left_on;
        private GameObject obj_left_open;

        private GameObject obj_right_on;
        private GameObject obj_right_open;

        private UILabel obj_left_open_Label;
        private UILabel obj_left_on_Label;

        private UILabel obj_right_on_Label;
        private UILabel obj_right_open_Label;

        private int labelSpaces;

        private Vector3 obj_left_pos = Vector3.zero;

        private Vector3 obj_right_pos = Vector3.zero;

        private DialogeBoxType DialogType { get; set; }

        public int DialogIndex { get; set; }

        private ButtonDecide m_buttonDecide;

        public DynamicDialogButton()
        {
        }

        /// <summary>
        /// Caches the child objects by path. Init, the click handlers and the state methods all
        /// rely on these references.
        /// </summary>
        private void Awake()
        {
            obj_left = GetObj("Left", this.transform);
            obj_left_on = GetObj("Left/on", this.transform);
            obj_left_open = GetObj("Left/open", this.transform);
            obj_left_on_Label = GetObj("Left/on/Label", this.transform).GetComponent<UILabel>();
            obj_left_open_Label = GetObj("Left/open/Label", this.transform).GetComponent<UILabel>();

            obj_right = GetObj("Right", this.transform);
            obj_right_on = GetObj("Right/on", this.transform);
            obj_right_open = GetObj("Right/open", this.transform);
            obj_right_on_Label = GetObj("Right/on/Label", this.transform).GetComponent<UILabel>();
            obj_right_open_Label = GetObj("Right/open/Label", this.transform).GetComponent<UILabel>();

            // Starting positions are kept so ShowButtonNum can restore the two-button layout after
            // a one-button layout has centred the right button.
            obj_left_pos = obj_left.gameObject.transform.localPosition;
            obj_right_pos = obj_right.gameObject.transform.localPosition;
            labelSpaces = encodeSpacing(obj_right_on_Label.spacingX, obj_right_open_Label.spacingX);
        }

        #region 按钮功能区

        private void OnClick_Left(GameObject obj)
        {
            // Left reports 1 and right reports 2, the same codes m_ButtonSelect and
            // ShowButtonState use; 0 means undecided.
            ChoosePrefession(DirectionType.left);
            ResourseManager.Instance.PlayAudioClipSure();
            GameMgr.GetInstance().Decided(m_buttonDecide.LeftIndex, 1);
            // Handlers are removed right after the decision, so a second click cannot make another
            // choice.
            RemoveEventListener();
            ShowButtonState(1);
        }

        private void OnClick_Right(GameObject obj)
        {
            ChoosePrefession(DirectionType.right);
            ResourseManager.Instance.PlayAudioClipSure();
            GameMgr.GetInstance().Decided(m_buttonDecide.RightIndex, 2);
            RemoveEventListener();
            ShowButtonState(2);
        }

        private void AddEventListener()
        {
            UIEventListener.Get(obj_left).onClick = OnClick_Left;
            UIEventListener.Get(obj_right).onClick = OnClick_Right;
        }

        private void RemoveEventListener()
        {
            UIEventListener.Get(obj_left).onClick = null;
            UIEventListener.Get(obj_right).onClick = null;
        }

        private void ChoosePrefession(DirectionType type)
        {
            if (!SystemConfigManager.Instance.IsChapterOne())
                return;
            // Only rows with order 381 or 382 in chapter one record the profession choice; the
            // left button sets IsPrefession to true.
            if (DialogIndex == 381 || DialogIndex == 382)
            {
                InfoMgr.Instance.IsChoosePrefession = true;
                InfoMgr.Instance.IsPrefession = type == DirectionType.left;
            }
        }

        /// <summary>
        /// Select 0 shows both buttons in the open state. Select 1 shows left on and right open,
        /// and select 2 the reverse. Any other value only updates the button count.
        /// </summary>
        private void ShowButtonState(int select)
        {
            ShowButtonNum(DialogType);
            if (select == 0)
            {
                obj_left_open.SetActive(true);
                obj_right_open.SetActive(true);
                obj_left_on.SetActive(false);
                obj_right_on.SetActive(false);
            }
            else if (select == 1)
            {
                obj_left_open.SetActive(false);
                obj_right_open.SetActive(true);
                obj_left_on.SetActive(true);
                obj_right_on.SetActive(false);
            }
            else if (select == 2)
            {
                obj_left_open.SetActive(true);
                obj_right_open.SetActive(false);
                obj_left_on.SetActive(false);
                obj_right_on.SetActive(true);
            }
        }

        /// <summary>
        /// A two-button type restores both saved positions. A one-button type hides the left button
        /// and moves the right one to x = 0, keeping its y and z.
        /// </summary>
        private void ShowButtonNum(DialogeBoxType type)
        {
            if (type == DialogeBoxType.button)
            {
                obj_right.SetActive(true);
                obj_left.SetActive(true);
                obj_right.transform.localPosition = obj_right_pos;
                obj_left.transform.localPosition = obj_left_pos;
            }
            else if (type == DialogeBoxType.onebutton)
            {
                obj_right.SetActive(true);
                obj_left.SetActive(false);
                obj_right.transform.localPosition = new Vector3(0, obj_right_pos.y, obj_right_pos.z);
            }
        }

        private void initLabel(UILabel lab, string content, Boolean isleft)
        {
            // DialogIndex is the box's 1-based m_Order, so subtracting 1 gives its list index.
            DialogueBox box = GameMgr.GetInstance().GetDialogbox(DialogIndex - 1);
            int spacingL = box.spacingx;
            int spacingMyLeft = 0;
            int spacingMyRight = 0;
            decodeSpacing(spacingL, out spacingMyLeft, out spacingMyRight);

            int spacingLabelLeft = 0;
            int spacingLabelRight = 0;
            decodeSpacing(labelSpaces, out spacingLabelLeft, out spacingLabelRight);

            lab.text = content;

            int mySpacing = isleft ? spacingMyLeft : spacingMyRight;
            // A stored side value of -127 makes the code record the label's current spacing into
            // that side of the box and keep the other side. Any other value is applied to the
            // label instead.
            if (mySpacing == -127)
            {
                if (isleft)
                    box.spacingx = encodeSpacing(lab.spacingX, spacingMyRight);
                else
                    box.spacingx = encodeSpacing(spacingMyLeft, lab.spacingX);
            }
            else
                lab.spacingX = isleft ? spacingMyLeft : spacingMyRight;
            // ProcessText makes the label rebuild its layout with the text and spacing just set.
            lab.text = content;
            lab.ProcessText();
        }

        /// <summary>
        /// Packs left into bits 8 to 14 with its sign in bit 15, and right into bits 0 to 6 with
        /// its sign in bit 7. Each magnitude must be at most 127 to stay in its field. Example:
        /// left 3, right -2 gives 768 | 128 | 2 = 898.
        /// </summary>
        private int encodeSpacing(int left, int right)
        {
            int value = 0;

            if (left >= 0)
            {
                value &= 0x7fff;
                value |= (left << 8);
            }
            else
            {
                value |= 0x8000;
                value |= (-left << 8);
            }
            if (right >= 0)
            {
                value &= 0xff7f;
                value |= (right);
            }
            else
            {
                value |= 0x80;
                value |= (-right);
            }
            return value;
        }

        /// <summary>
        /// Reverses encodeSpacing. For example, 898 yields magnitudes 3 and 2, and bit 7 is set, so
        /// the result is left 3 and right -2.
        /// </summary>
        private void decodeSpacing(int spacing, out int left, out int right)
        {
            int l = (spacing & 0x7f00) >> 8;
            int r = (spacing & 0x7f);
            if ((spacing & 0x8000) != 0)
                left = -l;
            else
                left = l;
            if ((spacing & 0x80) != 0)
                right = -r;
            else
                right = r;
        }

        private void initUI()
        {
            initLabel(obj_left_on_Label, m_buttonDecide.LeftButtonText, true);
            initLabel(obj_left_open_Label, m_buttonDecide.LeftButtonText, true);
            initLabel(obj_right_on_Label, m_buttonDecide.RightButtonText, false);
            initLabel(obj_right_open_Label, m_buttonDecide.RightButtonText, false);
        }

        private void initUI(string leftText, string rightText)
        {
            initLabel(obj_left_on_Label, leftText, true);
            initLabel(obj_left_open_Label, leftText, true);
            initLabel(obj_right_on_Label, rightText, false);
            initLabel(obj_right_open_Label, rightText, false);
        }
        #endregion

        /// <summary>
        /// Awake must already have run, because the labels and button objects it caches are used
        /// here.
        /// </summary>
        public void Init(DialogueBox dialog, DynamicScrollBase.UseType type)
        {
            UiUseType = type;
            DyDialoguBox = dialog;
            DialogIndex = dialog.m_Order;
            DialogType = dialog.m_Type;

            if (dialog.m_SelectButton != null)
            {
                initUI(dialog.m_SelectButton.m_LeftText, dialog.m_SelectButton.m_RightText);
                if (dialog.m_SelectButton.m_ButtonSelect == 0)
                {
                    // An undecided box needs m_Dialogid of at least 1, because it is used as a
                    // 1-based index into the loaded dialogues.
                    if (dialog.m_Dialogid < 1)
                        throw new Exception("dialog.m_Dialogid <=1");

                    Dialogue diag = InfoMgr.Instance.Dialogues[dialog.m_Dialogid - 1];
                    if (diag != null)
                        m_buttonDecide = diag.Decide as ButtonDecide;
                    AddEventListener();
                }
                else
                    RemoveEventListener();

                ShowButtonState(dialog.m_SelectButton.m_ButtonSelect);
                ShowButtonNum(dialog.m_Type);
            }
            // Writes the row's widget height into the box; the manager's list keeps the box, so
            // the height goes wherever that list is saved.
            UIWidget wg = base.gameObject.transform.GetComponent<UIWidget>();
            dialog.height = wg.height;
        }

        /// <summary>
        /// Button rows have no bookmark flag, so there is nothing to show or hide.
        /// </summary>
        public override void ShowBookMarkFlag(bool bshow)
        {

        }
    }
}
