/*
 * Receiver for the connected notification. Read captures the socket manager carried by the
 * received struct. Invoke matches it against the three sockets held by RemoteManager and raises
 * the UI success event for whichever one connected.
 */
using System;
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Project.Assets.Scripts.RemoteScript;
using cybeZo;

namespace selneRo.Generic.Assets.Scripts.RemoteScript.Struct.ConnectRev
{
    class SocketConnectedRev : AutoIReceriver<SocketConnectedRev>, IReceriver
    {
        private SocketManager mSocket;

        public bool Read(BaseStructRev mRev)
        {
            try
            {
                // The manager is kept until Invoke because Read and Invoke are separate calls on
                // the same instance.
                mSocket = mRev.mSocket;
            }
            catch (System.Exception e)
            {
                ConnectProtocoolHelper.ReadError(this, e);
                return false;
            }
            return true;
        }

        public void Invoke()
        {
            // These are reference comparisons. A manager that is none of the public, game or
            // combat sockets raises no event at all.
            if (mSocket == TSingleton<RemoteManager>.GetInstance().publishSocket)//主连接成功
            {
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.UILogicEvent_ConnectSuccess, null);
            }
            else if (mSocket == TSingleton<RemoteManager>.GetInstance().gameSocket)
            {
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.UILogicEvent_ConnectGameSuccess, null);
            }
            else if (mSocket == TSingleton<RemoteManager>.GetInstance().combatSocket)
            {
                TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.UILogicEvent_ConnectCombatSuccess, null);
            }
            // Clearing the field means this receiver keeps no reference to the manager after it
            // has been dispatched.
            mSocket = null;
        }

        public bool ShouldInvoke()
        {
            return true;
        }
    }
}
