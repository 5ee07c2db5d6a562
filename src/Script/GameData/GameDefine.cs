/*
 * Collects the game's constants: scene names, dialogue timing and layout numbers, storage keys and
 * file names, resource paths, Chinese UI text, and dialogue ids that mark choices and endings.
 * They are compile-time constants, so changing one means rebuilding the code that reads it.
 */
using UnityEngine;

public class SceneName
{
    public const string Scence_Login = "Login";
    public const string Scence_Story = "Story";
}

/// <summary>
/// Dialogue pacing, counts and spacing values, plus waits for the game-over panel, the web view and
/// the pre-animation.
/// </summary>
public class GlobalDefine
{
    public const float DialogeTime = 2.0f;
    public const int DialogeitemShow_num = 5;
    public const int DialogeitemPrev_num = 5;
    public const float Dialogespacing_time = 1.0f;
    public const float Dialogespacing_quicktime = 3.0f;
    public const float Dialogespaceveryword_time = 0.18f;
    public const float Dialogespacequickword_time = 0.5f;
    public const float DialogewordFeature_time = 5.0f;
    public const float DialogewordFeature_quicktime = 2.0f;
    public const float Dialogeitemdistance = -170f;

    public const float DialogeLineSpace = 40f;
    public const float DecideLineSpace = 1f;
    public const float DialogeIconSpace = 20f;

    public const float DIalogeButtonHeight = 100f;
    public const int DialogeScrollViewHeight = 170;

    public const float GameOverPanelWaittime = 3.0f;
    public const float GameOverPanelWordwaittime = 6.0f;
    public const float GameOverPanelWordwaittimetwo = 2.0f;
    public const float GameOverPanelWordshowtime = 2.0f;

    public const float GameWebWaittime = 30f;
    public const float GamePreAnimatime = 8f;
}


public class PlayData
{
    public const string dialogbgword = "ff0033";
	public const string Level = "Level";
	public const string Id = "Id";
	public const string Name = "Name";
	public const string Icon = "Icon";
	public const string IsFirstLogion = "IsFirstLogion";
	public const string PassWord = "PassWord";
    public const string IsGameOver = "GameOver";
	public const string SaveInfo = "SaveInfo.txt";
    public const string LineHeights = "LineHeights.txt";
    public const string NextLogionTime = "LogionTime.txt";
    public const string BookMarkHeights = "BookMarkHeights.txt";
    /// <summary>
    /// IsWaitting is the PlayerPrefs key that PlayerPrefsMgr reads and writes for the waiting flag.
    /// </summary>
    public const string IsWaitting = "IsWaitting";
    public const string BookMarkPath = "BookMarkPath.txt";
    public const string MusicPath = "MutiMusic.txt";
    public const string MusicRePath = "MutiMusic";
    public const string MutiGameOver = "GameOverData.txt";
    public const string MutiReGameOver = "GameOverData";
    public const string WebURL = "WebURL";
	/// <summary>
	/// Resource paths for chapter-two hero textures and the UI animation folder.
	/// </summary>
	public const string Tex_Hero1 = "Hero/C2Hero/Hero1";
	public const string Tex_Hero2 = "Hero/C2Hero/Hero2";
    public const string Tex_Hero3 = "Hero/C2Hero/Hero3";
	public const string AnimPath = "UIAnimation";
    public const string SystemPath = "SystemConfig.txt";
    public const string MemoryPath = "MemoryPath.txt";

    /// <summary>
    /// Chapter data names; InfoMgr builds its dialogue asset paths with the same Scenario_1 and
    /// Scenario_2 names written out.
    /// </summary>
    public const string Datapath_Chapter1 = "Scenario_1";
    public const string Datapath_Chapter2 = "Scenario_2";
    public const string Progress_Chapter1 = "Chapter_1";
    public const string Progress_Chapter2 = "Chapter_2";
}

public class SystemData
{
    public const string path = "SystemInfo.txt";
}

/// <summary>
/// Player-facing Chinese text for chapter titles, music and sound toggles, and save and bookmark
/// messages; HaveMemoryMax is the popup shown by MemoryConfigManager.IsMax.
/// </summary>
public class SettingText{
    public const string title_chapterone = "第一章：纷争之始";
    public const string title_chaptertwo = "第二章：逝者之灰";
    public const string openmusic= "开启音乐";
    public const string closemusic = "关闭音乐";
    public const string opensound= "开启音效";
    public const string closesound = "关闭音效";
    public const string inputtext = "未输入存档名字";
    public const string keepsuces = "存档成功在存档栏查看";
    public const string HaveSameName = "已有存档名字重新输入";
    public const string HaveMemoryMax = "存档到达上限";
    public const string ListFinish = "（完成）";
    public const string ListNotOpen = "（未开启）";
    public const string bookmarkmax = "书签已达到上限";
    public const string chapterone = "是否要跳转到第一章";
    public const string chaptertwo = "是否要跳转到第二章";
    public const string Havebookmark = "已添加书签";
}


/// <summary>
/// Dialogue ids used by story logic. ChooseAnying_btn and ChooseLiulang_btn are the decide ids
/// InfoMgr.SetPreffession checks, and each ending group lists two plain ids and two each for the
/// Liulang and Anying paths.
/// </summary>
public class FilterDialogue{
    //按钮一的关键字
    public const  int ChooseLiulang_btn = 45;
    public const  int ChooseAnying_btn = 44;
    public const  int ChooseLiulang = 381;
    public const int ChooseAnying = 382;

	//第一个结局
	public const int DialogeOne = 239;
	public const int DialogeTwo = 240;
	public const int Dialoge_OT_Liulang_1 = 313;
	public const int Dialoge_OT_Liulang_2 = 314;
	public const int Dialoge_OT_Anying_1 = 241;
	public const int Dialoge_OT_Anying_2 = 242;
	
	//第二个结局
	public const int DialogeThree = 276;
	public const int DialogeFour = 277;
	public const int Dialoge_TF_Liulang_1 = 342;
	public const int Dialoge_TF_Liulang_2 = 343;
	public const int Dialoge_TF_Anying_1 = 278;
	public const int Dialoge_TF_Anying_2 = 279;
    public const int ChapterOne_TrueEnd = 271;
}
