/// <summary>
/// 对话行的类型
/// </summary>
enum LineType
{
    word,
    head,
    feature,
    effectone,
    effecttwo,
    button,
    onebutton,
    wait,
    mapbutton,
    animation,
    gameover,
}

/// <summary>
/// 音效,名字即声音资源名
/// </summary>
public enum SoundType
{
    None = 0,
    Sound9,
    Sound17,
    Sound34,
    Sound47,
    Sound50,
    Sound52,
    Sound101,
}

/// <summary>
/// 词的显示类型,决定由哪个角色说话
/// </summary>
public enum ShowType
{
    Words,
    Head,
    Feature,
    effectone,
    effecttwo,
}

/// <summary>
/// 对话的决策类型
/// </summary>
public enum DialogueType
{
    Button,
    OneButton,
    NotButton,
    MapButton,
    Animation,
}

/// <summary>
/// 对话框类型
/// </summary>
public enum DialogeBoxType
{
    Saying = 0,
    button,
    onebutton,
}

/// <summary>
/// 动态列表项的类型
/// </summary>
public enum DynamicUIType
{
    dt_button = 0,
    dt_icon = 1,
    dt_item = 2,
}

/// <summary>
/// 左右方向
/// </summary>
enum DirectionType
{
    left,
    right,
}

/// <summary>
/// 一段对话的结束类型
/// </summary>
public enum GameOverType
{
    None = 0,
    Dead,
    GameOver,
}

/// <summary>
/// 按钮的背景图
/// </summary>
public enum ButtonBackground
{
    None = 0,
}

/// <summary>
/// 增加进度的方式
/// </summary>
public static class AddProgressType
{
    public const int Type_Auto = 0;
}

/// <summary>
/// 对话框中的文字内容
/// </summary>
public class DialogueContent
{
    public string m_Content;
}
