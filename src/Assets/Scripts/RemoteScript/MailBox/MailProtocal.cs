/*
 * Mail sub-commands, explicitly numbered 1 through 4 with no gaps.
 */
namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        enum EMailNoticeSubProtcol
        {
            MailSubProctcol_RequestMail = 1,    //请求邮件
            MailSubProctcol_MailOperation = 2,  //邮件操作
            MailSubProctcol_DeleteMail = 3,     //删除邮件
            MailSubProctcol_ReadMail = 4,       //阅读邮件
        }
    }
}
