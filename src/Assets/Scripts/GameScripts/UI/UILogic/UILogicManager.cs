/*
 * Dispatches UI logic events synchronously. The listeners for each event are combined into one
 * multicast Action<object>, and RaiseUIEvent calls them on the caller's thread, in the order they
 * were added, before it returns.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using selneRo.GameLogic.UILogic.UILogicEventDefine;

namespace selneRo.GameLogic.UILogic
{
    /// <summary>
    /// UI逻辑事件管理(同步分发)
    /// </summary>
    public class UILogicManager : TSingleton<UILogicManager>
    {
        //事件[回调]表
        private Dictionary<EUILogicEvent, Action<object>> _LogicEventDelegates = new Dictionary<EUILogicEvent, Action<object>>();

        /// <summary>
        /// 添加事件监听
        /// </summary>
        public void AddEventListener(EUILogicEvent eventType, Action<object> listener)
        {
            // Adding the same delegate twice subscribes it twice, so it then runs twice per raise.
            if (_LogicEventDelegates.ContainsKey(eventType))
            {
                _LogicEventDelegates[eventType] += listener;
            }
            else
            {
                _LogicEventDelegates.Add(eventType, listener);
            }
        }

        /// <summary>
        /// 移除事件监听
        /// </summary>
        public void RemoveEventListener(EUILogicEvent eventType, Action<object> listener)
        {
            // Removing a listener for an event that never had one does nothing.
            if (_LogicEventDelegates.ContainsKey(eventType))
            {
                // Removing the last listener leaves the key mapped to a null delegate, which is
                // why RaiseUIEvent checks for null as well as for the key.
                _LogicEventDelegates[eventType] -= listener;
            }
        }

        /// <summary>
        /// 触发事件,没有监听时不做处理
        /// </summary>
        public void RaiseUIEvent(EUILogicEvent eventType, object param)
        {
            Action<object> listener;
            if (_LogicEventDelegates.TryGetValue(eventType, out listener) && listener != null)
            {
                listener(param);
            }
        }
    }
}
