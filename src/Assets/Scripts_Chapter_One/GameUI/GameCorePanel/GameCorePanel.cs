/*
 * Singleton panel that records its starting local position. It moves to the origin when shown and
 * back to that position when hidden, before the base panel logic runs.
 */
using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using Assets.Scripts_Chapter_One.Data.Info.Info;

public class GameCorePanel : BasePanel
{
    private List<string> prefaceList;
    private List<string> prfaceList1;
    /// <summary>
    /// 序言多行文本
    /// </summary>
    public List<GameObject> PrefaceGameLists;
    private Animation anima;

    private Vector3 LocalPos { get; set; }

    public static GameCorePanel Instance { get; set; }

    protected override void Awake()
    {
        Instance = this;

        SetPanel(this.gameObject);

        // Awake requires a child named LoginPanel that has an Animation component.
        anima = this.transform.Find("LoginPanel").GetComponent<Animation>();
    }

    protected override void Start()
    {
        LocalPos = this.transform.localPosition;
    }

    public override void HidePanel()
    {
        this.transform.localPosition = LocalPos;

        base.HidePanel();    
    }

    public override void ShowPanel()
    {
        this.gameObject.transform.localPosition = Vector3.zero;

        base.ShowPanel();
    }
}
