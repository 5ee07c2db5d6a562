/*
 * Base component shared by the three scroll entry types. It carries the bound DialogueBox, the
 * entry type and the use type, and offers child lookup, visibility testing and bookmark flag
 * handling. RemoveSingleWordLine and GetCharPositionByIndex share two static buffers, so character
 * positions hold only for the latest layout call.
 */
namespace Assets.Scripts_Chapter_One.GameUI.GameCorePanel
{
    using System;
    using UnityEngine;

    class DynamicScrollBase : MonoBehaviour
    {
        public enum UseType
        {
            UseType_GameCore,
            UseType_BookMark
        }

        private static BetterList<Vector3> mTempVerts = new BetterList<Vector3>();
        private static BetterList<int> mTempIndices = new BetterList<int>();
        public UseType UiUseType { get; set;}

        /// <summary>
        /// Looks up a child by relative path and throws with the path and parent name when it is
        /// missing.
        /// </summary>
        public GameObject GetObj(string objName, Transform trans)
        {
            Transform target = trans.transform.Find(objName);
            if (target == null)
            {
                throw new System.Exception("GetObj " + objName + " cannot find " + trans.name);
            }
            return target.gameObject;
        }

        /// <summary>
        /// Reads the UIWidget on the entry's own object; the managers treat false as off-screen.
        /// </summary>
        public bool IsVisible()
        {
            return transform.GetComponent<UIWidget>().isVisible;
        }

        public void SetFlagState(DialogueBox dialog, GameObject flag)
        {
            if (flag == null)
            {
                throw new System.Exception("SetFlgState flag is null");
            }
            bool isFlag = BookMarkPanel.Instance.IsBookMarkFlag(dialog);
            flag.SetActive(isFlag);
        }

        public virtual void ShowBookMarkFlag( bool bshow )
        {
            
        }

        public virtual void SetBookMarkTime()
        {

        }

        public DialogueBox DyDialoguBox { get; set; }

        public DynamicUIType dtype { get; set; }

        /// <summary>
        /// Lays the text out through NGUIText and walks the characters backwards, turning each y
        /// into a row by dividing by the line height, until the row changes. At that point i is the
        /// first character of the last row. For single-row text i ends at 0 and 0 is returned.
        /// </summary>
        protected float RemoveSingleWordLine(UILabel lab, string text, int defaultSpacing)
        {
            lab.text = text;
            float unitHeight = lab.fontSize + lab.effectiveSpacingY;

            mTempVerts.Clear();
            mTempIndices.Clear();

            lab.UpdateNGUIText();

            NGUIText.Update(false);
            string macText = string.Empty;
            // Uses exact positions for labels taller than two rows or fonts below 20, and
            // approximate ones otherwise.
            if (lab.height > unitHeight * 2 || lab.fontSize < 20)
                NGUIText.PrintExactCharacterPositions(text, mTempVerts, mTempIndices);
            else
                NGUIText.PrintApproximateCharacterPositions(text, mTempVerts, mTempIndices);
            int key = -1;
            int i = 0;
            for (i = text.Length - 1; i > 0; --i)
            {
                Vector2 v = GetCharPositionByIndex(i);


                if (unitHeight > 0f)
                {
                    int row = Mathf.CeilToInt(System.Math.Abs(v.y) / unitHeight);
                    if (key < 0)
                    {
                        key = row;
                    }
                    else if (row != key)
                    {
                        i += 1;
                        break;
                    }
                }
            }

            if (i > 0 && i < text.Length)
            {
                string str = text.Substring(i, 1);
                if (str.Equals("，") || str.Equals("。") || str.Equals("？") || str.Equals("！"))
                {
                    // A last row that opens with a full-width mark tightens spacing by fontSize/7
                    // rounded down: font 28 gives 4, so spacing 2 becomes -2. The line height is
                    // returned unless that row starts more than 8 characters before the end.
                    int sub = (int)System.Math.Floor(lab.fontSize / 7f);
                    lab.spacingX = defaultSpacing - sub;

                    if (i < text.Length - sub * 2)//防止溢出
                    {
                        unitHeight = 0f;
                    }

                    return unitHeight;
                }

                lab.spacingX = defaultSpacing;
            }
            unitHeight = 0f;

            return unitHeight;
        }

        /// <summary>
        /// Reads the vertex buffer filled by the last layout, taking entry index × 2 for the
        /// character; an index out of range gives the zero vector.
        /// </summary>
        public static Vector3 GetCharPositionByIndex(int index)
        {
            Vector3[] list = mTempVerts.ToArray();
            if (list != null && list.Length > index * 2)
            {
                return list[index * 2];
            }
            return new Vector3(0, 0, 0);
        }
    }
}
