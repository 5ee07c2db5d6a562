/*
 * Checks that UI logic events raised through UILogicManager reach UIEventManager listeners as
 * NormalEvent notifications. They arrive only when UIEventManager.Update runs, and only if a
 * listener was registered before the event was raised.
 */
using System.Collections.Generic;
using cybeZo;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Project.UIScript;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class UIEventBusTests
    {
        [Fact]
        public void HttpDownloadSuccessReachesListenerOnUpdateOnly()
        {
            UIEventManager bus = UIEventManager.Instance;
            List<object> got = new List<object>();
            System.Action<object> listener = p => got.Add(p);
            bus.AddEventListener(UIEventDefine.NormalEvent.Http_Download_Success, listener);

            TSingleton<UILogicManager>.Instance.RaiseUIEvent(EUILogicEvent.UILogicEvent_NotifyHttpDownloadSuccess, "file.zip");
            // Delivery is deferred: the payload stays queued until Update.
            Assert.Empty(got);
            bus.Update(0.016f);
            Assert.Equal(new object[] { "file.zip" }, got);

            // Once the listener is removed it sees nothing more, so got keeps its single entry.
            bus.RemoveEventListener(UIEventDefine.NormalEvent.Http_Download_Success, listener);
            TSingleton<UILogicManager>.Instance.RaiseUIEvent(EUILogicEvent.UILogicEvent_NotifyHttpDownloadSuccess, "other.zip");
            bus.Update(0.016f);
            Assert.Single(got);
        }

        [Fact]
        public void EventWithoutListenerIsNotQueued()
        {
            UIEventManager bus = UIEventManager.Instance;
            TSingleton<UILogicManager>.Instance.RaiseUIEvent(EUILogicEvent.UILogicEvent_NotifyHttpDownNetError, "lost");
            List<object> got = new List<object>();
            // Registering after the raise is too late, because the earlier event was dropped
            // rather than held for this listener.
            bus.AddEventListener(UIEventDefine.NormalEvent.Http_DownloadNetError, p => got.Add(p));
            bus.Update(0.016f);
            Assert.Empty(got);
        }
    }
}
