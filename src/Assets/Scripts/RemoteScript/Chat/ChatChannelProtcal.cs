/*
 * Chat and QA sub-command numbers. QA_RequestQuestionRecord has no initializer, so it takes 3.
 */
namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        enum EChatSubProtcol
        {
            ChatSubProtcol_Chat = 1,       //代理服 聊天
            QA_NotifyNewReply  = 2,         //答疑反馈通知
            QA_RequestQuestionRecord       //请求玩家所有答疑记录
        }
    }
}
