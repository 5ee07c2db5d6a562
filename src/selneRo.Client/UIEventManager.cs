/*
 * Defines UI event ids and a process-wide dispatcher that maps each event id to a combined
 * Action<object> callback. RaiseEvent runs the listeners at once, while RaiseAsyncEvent queues the
 * event under a lock. Update later drains that queue and dispatches each entry synchronously. The
 * static constructor creates the single instance and subscribes it to four download notifications
 * from the UI logic manager, turning them into async UI events, so their listeners run only when
 * Update is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// UI事件定义
    /// </summary>
    public class UIEventDefine
    {
        public enum ButtonEvent
        {
            ClickBattleShopButton = 1,//点击商城按钮
            ClickNormalAttackButton = 2,//点击普通攻击按钮
            /// <summary>
            /// ButtonEvent stays at or below 1000 and NormalEvent starts at 1001, so the two enums
            /// never share a number.
            /// </summary>
            Max = 1000,
        }
        public enum NormalEvent
        {
            Login_StartLogoEnd = 1001,//Logo动画播放完成
            BattleLoadingEnd = 1002,//战场加载完成, 通知界面替换准备战斗的UI
            SelectHero_SelectSkin = 1003,//选皮肤
            SelectHero_SelectWeapon = 1004,//选武器
            SelectHero_SelectSkinImm = 1005,//选皮肤但不检测前置条件
            SelectHero_SelectWeaponImm = 1006,//选武器但不检测前置条件

            BattleShop_NotifyChangeItemType = 1007,//通知改变类型
            BattleShop_OnSelectItem = 1008,//选中道具
            BattleShop_OnClearAllSelection = 1009,//点击清空选项
            BattleShop_OnDrawLineStart = 1010,//开始绘制路径(选中物品时)
            BattleShop_OnDrawLineFinish = 1011,//完成绘制路径(选中物品时)
            BattleShop_ShowPanel = 1012,//显示商店面板
            BattleShop_HidePanel = 1013,//隐藏商店面板
            BattleShop_RequestBuyItem = 1014,//请求购买
			
			
			
			Inscription_ClickType = 1015,//符文选择
			
			//缓冲消息
			Http_Download_Success = 1016,//bitdownloader download ok
			Http_DownloadAb_Success = 1017,//downlaod ab ok
			Http_DownloadNetError = 1018,
			Http_GetPublishGateSuc = 1019,
			Http_DownloadComplete = 1020,
        }
    }

    //异步事件
    public class AsyncEvent
    {
        /// <summary>
        /// Typed as the base Enum so one queue can carry values of either event enum; the value is
        /// boxed and later used as the dictionary key.
        /// </summary>
        public Enum eventType;
        public object param = null;
    }

    /// <summary>
    /// UI事件监听管理
    /// </summary>
    public class UIEventManager : IDisposable
    {
        private static UIEventManager _instance = null;

        //事件[回调]表
        private Dictionary<Enum, Action<object>> _UIEventDelegates = new Dictionary<Enum, Action<object>>();
        //异步事件队列
        private Queue<AsyncEvent> _asyncQueue = new Queue<AsyncEvent>();

        static UIEventManager()
        {
            // The static constructor runs once before first use of the class, and init is called
            // only here, so the download subscriptions are made once.
            _instance = new UIEventManager();
            _instance.init();
        }
        public UIEventManager()
        {
            
        }
        public static UIEventManager Instance
        {
            get
            {
                return _instance;
            }
        }

        private void init()
        {
            // Each handler below only re-raises asynchronously, so download results reach UI
            // listeners during Update, not inside the UI logic manager's own dispatch.
            cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.Instance.AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UILogicEvent_NotifyHttpDownloadSuccess, _OnNotifyHttpDownloadSuccess);
            cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.Instance.AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UILogicEvent_NotifyHttpDownloadAbSuccess, _OnNotifyHttpDownloadAbSuccess);
            cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.Instance.AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UILogicEvent_NotifyHttpDownNetError, _OnNotifyHttpDownloadNetError);
            cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.Instance.AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UILogicEvent_NotifyHttpDownComplete, _OnNotifyHttpDownloadComplete);
        }

        void _OnNotifyHttpDownloadSuccess(object param)
        {
            RaiseAsyncEvent(UIEventDefine.NormalEvent.Http_Download_Success, param);
        }

        void _OnNotifyHttpDownloadAbSuccess(object param)
        {
            RaiseAsyncEvent(UIEventDefine.NormalEvent.Http_DownloadAb_Success, param);
        }

        void _OnNotifyHttpDownloadNetError(object param)
        {
            RaiseAsyncEvent(UIEventDefine.NormalEvent.Http_DownloadNetError, param);
        }
        void _OnNotifyHttpDownloadComplete(object param)
        {
            RaiseAsyncEvent(UIEventDefine.NormalEvent.Http_DownloadComplete, param);
        }
        
        /// <summary>
        /// 释放析构
        /// </summary>
        public void Dispose()
        {
            // Clears listeners and pending events, but the subscriptions made in init remain, so
            // later download notifications are queued again once listeners are re-added.
            _UIEventDelegates.Clear();
            _asyncQueue.Clear();
        }

        /// <summary>
        /// 添加事件监听
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="listener"></param>
        public void AddEventListener(Enum eventType, Action<object> listener)
        {
            if (_UIEventDelegates.ContainsKey(eventType))
            {
                // Adding combines delegates, so a listener added twice runs twice per raise.
                _UIEventDelegates[eventType] += listener;
            }
            else
            {
                _UIEventDelegates.Add(eventType, listener);
            }
        }
        /// <summary>
        /// 移除事件监听
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="listener"></param>
        public void RemoveEventListener(Enum eventType, Action<object> listener)
        {
            if (_UIEventDelegates.ContainsKey(eventType))
            {
                // Removing the last listener leaves the key mapped to null instead of deleting it,
                // which is why both raise methods test for null.
                _UIEventDelegates[eventType] -= listener;
            }
        }

        /// <summary>
        /// 触发同步事件
        /// </summary>
        /// <param name="eventType"></param>
        public void RaiseEvent(Enum eventType, object param)
        {
            if (_UIEventDelegates.ContainsKey(eventType) && _UIEventDelegates[eventType] != null)
            {
                _UIEventDelegates[eventType](param);
            }
        }

        /// <summary>
        /// 触发异步事件(下一帧触发)
        /// </summary>
        /// <param name="eventType"></param>
        public void RaiseAsyncEvent(Enum eventType, object param)
        {
            // The listener check happens at raise time, so an event with no listener is dropped
            // even if a listener is added before Update runs.
            if (_UIEventDelegates.ContainsKey(eventType) && _UIEventDelegates[eventType] != null)
            {
                AsyncEvent ae = new AsyncEvent();
                ae.eventType = eventType;
                ae.param = param;
                // This lock pairs with the one in Update, so enqueue and dequeue from different
                // threads never touch the queue at the same moment.
                lock (_asyncQueue)
                {
                    _asyncQueue.Enqueue(ae);
                }
            }
        }

        /// <summary>
        /// 更新异步事件分发
        /// </summary>
        /// <param name="fElpaseTime"></param>
        public void Update(float fElpaseTime)
        {
            // The loop rechecks Count after each dispatch, so events queued by a handler during
            // the drain are delivered in this same call.
            while(_asyncQueue.Count > 0)
            {
                AsyncEvent ae;
                lock(_asyncQueue)
                {
                    ae = _asyncQueue.Dequeue();
                }
                // Dispatch runs outside the lock, so a handler can queue new events without
                // waiting on it.
                RaiseEvent(ae.eventType, ae.param);
            }
        }
    }
}
