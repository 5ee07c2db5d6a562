/*
 * Turns saved game progress into the ordered list of dialogue boxes the UI shows. The
 * GameProgressMgr constructor looks up each progress entry's dialogue through GetDecide. For each
 * one it appends a text box per Words or Head word, then a button box when the dialogue is not
 * game over and has Button or OneButton type. Saved line data then fills each box's height and
 * spacing in list order. Every box takes m_Order as the list count plus one when created, so
 * orders run 1, 2, 3 while boxes are only appended, and GetDialogueBox depends on that.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using Assets.Scripts_Chapter_One.Data.Info.Info;
using Object = System.Object;
using Assets.Scripts_Chapter_One.Data.Cache;
using Assets.Scripts_Chapter_One.Panel;
using Assets.Scripts.Tools;
using Assets.Scripts_Chapter_One.Tools;

/// <summary>
/// 行数据的封装
/// </summary>
class LineData
{
    public int waittingtime; //等待时间
    public int nextdialogid; //下一个对话id
    public int decideid; //决策Id,-1,1,2
    public int order; //对话中的顺序
    public int backid; // 回退Id
    public int mapposindex; // 地图的显示针脚
    public string lefttext; //左按钮上的文字
    public string righttext; //右按钮上的文字
    public string content; //文字的内容
    public string info; //文字上方的备注内容
    public string gameovertext;//如果确定按钮的id为None(代表要终止对话),那么此文字会显示在"选择"后换页中
    public string mutisound;//特效
    public string name;//人
    public LineType type;//对话类型
    public SoundType soundtype;//右部按钮音效
    public GameOverType gtype;//游戏对话是否结束
    public LineData()
    {
    }
}


public class Dialogue
{

    public int Id; //对话编号
    public bool burl; //是否为剧情线
    /// <summary>
    /// When true, AddDecideToDialogueBoxs still adds the text boxes but adds no button box.
    /// </summary>
    public bool GameOver; //是否为一段或一系列的剧情一次性展现
    public GameOverType GType;//游戏一系列对话结束类型
    public int BackId;//回退最近的选择Id
    public string GameOverText;//如果玩家选择的选项按钮输入的没有下一段对话，则显示该内容
    /// <summary>
    /// Only words whose ShowType is Words or Head become dialogue boxes; other words are skipped.
    /// </summary>
    public List<Word> WordsList; //拆分文字后的列表
    public DialogueType Type; //对话类型
    /// <summary>
    /// Read as ButtonDecide when a button box is built from this dialogue, for both Button and
    /// OneButton types.
    /// </summary>
    public Object Decide; //决策类型

    public override string ToString()
    {
        return Id.ToString();
    }
}

public class ButtonDecide
{
    public string RightButtonText; //右边按钮文本
    public int RightIndex; //右边按钮针脚
    public ButtonBackground RightBackground;//右边按钮的背景图
    public string LeftButtonText; //左边按钮文本
    public int LeftIndex; //左边按钮针脚
    public ButtonBackground LeftBackground;//左边按钮的背景图
    public SoundType SoundType; //选择后的声音
}

public class NoButtonDecide
{
    public int WaittintTime;
    public int NextDialogueId; //下一句对话Id
}

public class MapButtonDecide //地图按钮的决策
{
    public string name;//地图的名称
    public int NextDialogueId; //下一句对话Id
    public int PositionIndex;//地图显示的Panel类型

}

public class AnimationDecide//动画决策
{
    public string name;//动画的名称
    public int NextDialogueId; //下一句对话Id
    public int PositionIndex;//地图显示的Panel类型
    public SoundType SoundType; //点击后的声音
}

public class OneButtonDecide
{
    public string OneButtonText; //一个按钮的文本
    public int OneButtonIndex; //一个按钮的针脚
    public SoundType SoundType; //点击后的声音
}

public class Word
{
    //一段文本中的词对象
    public int Order; //当前词的顺序
    public string Content; //当前词的内容
    public ShowType ShowType; //显示类型，ShowType决定由哪个角色说话
    public SoundType SoundType;//当前词的声音
    //顶部，如果有为不显示
    public string Info;
    public string SoundInfo;//特效
    public string name;

    public override string ToString()
    {
        return Order.ToString();
    }
}

public class GeneraSoundType
{
    public const string surebtn="surebtn";
    public const string closbtn="closbtn";
}

/// <summary>
/// One displayed entry. Text boxes carry m_DialogueContent and keep the default m_Type. Button
/// boxes carry m_SelectButton and have m_Type button or onebutton.
/// </summary>
public class DialogueBox
{
    /// <summary>
    /// 1-based position in DialogeBoxs at the moment the box was added; GetDialogueBox searches by
    /// this value.
    /// </summary>
    public int m_Order;
    public int m_Dialogid;
    public DialogeBoxType m_Type;
    public SelectButton m_SelectButton;
    public DialogueContent m_DialogueContent;
    public string m_Info;
    public string m_Name;

    public DynamicUIType m_DynamicType;
    /// <summary>
    /// Filled from saved line data in the GameProgressMgr constructor; a box with no saved pair
    /// keeps height 0 and spacingx Int32.MaxValue.
    /// </summary>
    public int height;
    public int spacingx = Int32.MaxValue;
}

public class SelectButton//按钮
{
    public int m_ButtonSelect;//当前按钮的选择
    public string m_LeftText;
    public string m_RightText;
}

public class DialogueMgr
{
    public List<DialogueBox> DialogeBoxs;

    public DialogueMgr()
    {
        DialogeBoxs = new List<DialogueBox>();

    }

    /// <summary>
    /// A null gps leaves the list empty and skips loading line data.
    /// </summary>
    public DialogueMgr(GameProgressMgr gps)
    {
        DialogeBoxs = new List<DialogueBox>();
        if (gps == null)
            return;

        foreach (var progress in gps.GameProgresses)
        {
            // Null when DecideId is past the end of the dialogue table, and such progress entries
            // add no boxes.
            Dialogue dialogue = GetDecide(progress.DecideId);

            if (dialogue != null)
            {
                AddDecideToDialogueBoxs(dialogue, progress.SelectButton);
            }
        }
        // Flat list holding two values per box, height then spacing. For [40, 12, 60, 8], box 0
        // gets height 40 and spacingx 12, and box 1 gets 60 and 8.
        List<int> listheight = GameTool.LoadLineDatas();

        if (listheight != null)
        {
            for (int i = 0, j = 0; i < DialogeBoxs.Count; i++, j += 2)
            {
                // j always equals i * 2. The loop stops at the first null box or once the list has
                // no entry at index j, and every later box keeps its defaults.
                if (DialogeBoxs[i] != null && i * 2 < listheight.Count)
                {
                    DialogeBoxs[i].height = listheight[j];
                    DialogeBoxs[i].spacingx = listheight[j + 1];
                }
                else
                {
                    break;
                }
            }
        }

    }

    /// <summary>
    /// 将一个对话放到UI显示的决策集合中
    /// </summary>
    /// <param name="dialogue">决策对象</param>
    /// <param name="selectId">行选择按钮</param>
    public void AddDecideToDialogueBoxs(Dialogue dialogue, int selectId)
    {
        // Words yields a plain box and Head yields a box with the word's Info as header; other
        // show types add nothing.
        foreach (Word word in dialogue.WordsList)
        {
            if (word.ShowType == ShowType.Words)
            {
                DialogeBoxs.Add(createDialogueBox(word.Content));
            }

            if (word.ShowType == ShowType.Head)
            {
                DialogeBoxs.Add(createDialogueBox(word.Content, word.Info));

            }
        }

        // The button box is appended after all text boxes, so it ends this dialogue's run and
        // UpdataButtonSelect later finds it as the newest button.
        if (dialogue.GameOver != true)
        {
            if (dialogue.Type == DialogueType.Button || dialogue.Type == DialogueType.OneButton)
            {
                AddIdalogueToDialogueBoxs(dialogue, selectId);

            }
        }
    }

    public void AddIdalogueToDialogueBoxs(Dialogue dialog, int selectId)
    {
        DialogeBoxs.Add(createDialogueBox(dialog,selectId));
    }

    public void AddDialogueToDialogueBoxs(string content)
    {
        DialogeBoxs.Add(createDialogueBox(content));
    }

    public void AddDialogueToDialogueBoxs(string content, string headinfo)
    {
        DialogeBoxs.Add(createDialogueBox(content, headinfo));
    }

    /// <summary>
    /// Always creates a box of type button, whatever dialogue it belongs to.
    /// </summary>
    public void AddButtonToDialogueBox(string left, string right,int selectId)
    {

        DialogeBoxs.Add(createDialogueBox(left, right, selectId));
    }

    //更新针脚

    public void UpdataButtonSelect(int select)
    {
        if (DialogeBoxs.Count == 0)
        {
            return;
        }
        // Walks backward so only the most recently added button or onebutton box is updated; if
        // the list has no such box, nothing changes.
        for (int i = DialogeBoxs.Count; i > 0; i--)
        {
            if (DialogeBoxs[i - 1].m_Type == DialogeBoxType.button ||
                DialogeBoxs[i - 1].m_Type == DialogeBoxType.onebutton)
            {
                DialogeBoxs[i - 1].m_SelectButton.m_ButtonSelect = select;
                return;
            }
        }
    }

    /// <summary>
    /// Ids are 1-based, so id 1 reads Dialogues[0]. Ids greater than the count return null.
    /// </summary>
    public Dialogue GetDecide(int id)
    {
        if (id > TSingleton<InfoMgr>.Instance.Dialogues.Count)
        {
            return null;
        }
        return TSingleton<InfoMgr>.Instance.Dialogues[id - 1];
    }

    public DialogueBox GetDialogueBox(int order)
    {
        // Returns the first box with that order, or null when none matches.
        return DialogeBoxs.Find((DialogueBox x) => { return x.m_Order == order; });
    }

    //创建对话管理器中操作对话消息的结构体
    private DialogueBox createDialogueBox(string Content)
    {
        // Count is read before the caller adds the box, so the first box gets order 1; m_Type
        // stays at its default.
        DialogueBox dialogueBox = new DialogueBox() { m_Order = DialogeBoxs.Count + 1, m_Info = string.Empty };

        DialogueContent dialoguecontent = new DialogueContent() { m_Content = Content };
        dialogueBox.m_DialogueContent = dialoguecontent;
        return dialogueBox;
    }

    private DialogueBox createDialogueBox(string Content, string headinfo)
    {
        DialogueBox dialogueBox = createDialogueBox(Content);
        dialogueBox.m_Info = headinfo;
        return dialogueBox;
    }


    private DialogueBox createDialogueBox(string leftButtonText, string rightButtonText, int select)
    {
        DialogueBox dialogueBox = new DialogueBox() { m_Order = DialogeBoxs.Count + 1, m_Type = DialogeBoxType.button };
        SelectButton selectButton = new SelectButton() { m_ButtonSelect = select, m_LeftText = leftButtonText, m_RightText = rightButtonText};
        dialogueBox.m_SelectButton = selectButton;
        return dialogueBox;
    }

    private DialogueBox createDialogueBox(Dialogue dialog, int selectId)
    {
        ButtonDecide decide = dialog.Decide as ButtonDecide;
        DialogueBox dialogueBox = new DialogueBox() { m_Order = DialogeBoxs.Count + 1, m_Info = string.Empty };
        // Button maps to button and every other type maps to onebutton; from
        // AddDecideToDialogueBoxs only Button and OneButton reach here.
        dialogueBox.m_Type = dialog.Type == DialogueType.Button ? DialogeBoxType.button : DialogeBoxType.onebutton;
        SelectButton selectButton = new SelectButton() { m_ButtonSelect = selectId,m_RightText = decide.RightButtonText,m_LeftText = decide.LeftButtonText };
        dialogueBox.m_SelectButton = selectButton;
        return dialogueBox;
    }
}
