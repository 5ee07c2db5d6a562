/*
 * Lists the events that UILogicManager keys its listener table on. They cover login requests,
 * connecting to the public, game and combat servers, disconnects and timeouts, a share result and
 * HTTP download notices.
 */
namespace selneRo.GameLogic.UILogic.UILogicEventDefine
{
    /// <summary>
    /// UI逻辑事件定义
    /// </summary>
    public enum EUILogicEvent
    {
        /// <summary>
        /// Values are implicit positions starting at 0, so inserting a member shifts every later
        /// value.
        /// </summary>
        UILogicEvent_RequestLogin,
        UILogicEvent_RequestLoginChannel,
        UILogicEvent_ConnectPublicServer,
        UILogicEvent_RequestPublicGate,
        UILogicEvent_ConnectGameServer,
        UILogicEvent_ReConnectGameServer,
        UILogicEvent_ConnectCombatServer,
        LogicEvent_Disconnect,
        LogicEvent_TimeOut,
        UILogicEvent_CombatTimeOut,
        UILogicEvent_GameTimeOut,
        UILogicEvent_RevCombatHeart,
        UILogicEvent_ConnectSuccess,
        UILogicEvent_ConnectGameSuccess,
        UILogicEvent_ConnectCombatSuccess,
        UILogicEvent_NotifyPublicLoginSuccess,
        UILogicEvent_WeChatShareResult,
        UILogicEvent_NotifyHttpDownloadSuccess,
        UILogicEvent_NotifyHttpDownloadAbSuccess,
        UILogicEvent_NotifyHttpDownNetError,
        UILogicEvent_NotifyHttpDownComplete,
    }
}
