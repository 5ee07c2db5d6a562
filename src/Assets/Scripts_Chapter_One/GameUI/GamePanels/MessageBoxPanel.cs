/*
 * Toast message: SetMessageBoxInfo shows the text, then a coroutine hides the panel after two
 * seconds.
 */
using UnityEngine;
public class MessageBoxPanel : BasePanel 
{
    public static MessageBoxPanel Instance { get; set; }
    private UILabel m_labelMessage;

    protected override void Awake()
    {
        Instance = this;
        this.SetPanel(this.gameObject);
        m_labelMessage = GetObj("Name/Label").GetComponent<UILabel>();       
    }

    public void SetMessageBoxInfo(string message)
    {
        Check(m_labelMessage);
        m_labelMessage.text = message;
        base.ShowPanel();
        this.transform.localPosition = Vector3.zero;
        // Stops the earlier timer so a new message gets its full two seconds instead of closing
        // early.
        StopAllCoroutines();
        StartCoroutine(ShowTime());
    }

    System.Collections.IEnumerator ShowTime()
    {
        yield return new WaitForSeconds(2f);
        HidePanel();
    }

}
