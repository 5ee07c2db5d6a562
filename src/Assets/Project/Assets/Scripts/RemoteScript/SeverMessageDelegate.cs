/*
 * Turns UI login requests into login messages to the server. The constructor subscribes two
 * handlers to UILogicManager events, and Dispose removes the same two. Both handlers cast the
 * event parameter to stLoginParam and send its channel with the public login subprotocol; only
 * _OnRequestLogin checks the publish socket first.
 */
using System;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.RemoteScript.DataMgr;
using UILogicEventDefine = selneRo.GameLogic.UILogic.UILogicEventDefine;
using cybeZo;

namespace selneRo.RemoteScript
{
    class SeverMessageDelegate : TSingleton<SeverMessageDelegate>, IDisposable
    {
        public SeverMessageDelegate()
        {
            _RegistEvents();
        }

        public void Dispose()
        {
            _UnRegistEvents();
        }

        private void _RegistEvents()
        {
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UILogicEvent_RequestLogin, _OnRequestLogin);
            TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.UILogicEvent_RequestLoginChannel, _OnRequestLoginChannel);
        }

        private void _UnRegistEvents()
        {
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UILogicEvent_RequestLogin, _OnRequestLogin);
            TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.UILogicEvent_RequestLoginChannel, _OnRequestLoginChannel);
            
        }

        /// <summary>
        /// Sends only while the publish socket exists and is connected; otherwise the request is
        /// dropped. The selected server index is reset to -1 before sending.
        /// </summary>
        private void _OnRequestLogin(object param)
        {
          
           // param must be an stLoginParam, or the cast throws.
           stLoginParam info = (stLoginParam)param;
           if (TSingleton<RemoteManager>.GetInstance().publishSocket != null && TSingleton<RemoteManager>.GetInstance().publishSocket.Isconnected())
           {
               TSingleton<RemoteDataMgr>.GetInstance().CurrentSelectServerIndex.Value = -1;
               TSingleton<NetManager>.GetInstance().SendToServerPublicProtcol((int)EPubliSubProtcol.PUBLIC_LOGIN_SUB_LOGIN, info.channel);
           }
        }

        /// <summary>
        /// Sends without checking the connection and without touching the selected server index.
        /// </summary>
        private void _OnRequestLoginChannel(object param)
        {
            stLoginParam info = (stLoginParam)param;
            TSingleton<NetManager>.GetInstance().SendToServerPublicProtcol((int)EPubliSubProtcol.PUBLIC_LOGIN_SUB_LOGIN, info.channel); 
        }
        
    }
}
