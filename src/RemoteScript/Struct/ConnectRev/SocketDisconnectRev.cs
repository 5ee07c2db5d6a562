/*
 * Read records which kind of socket manager produced the disconnect notice. Invoke then raises
 * LogicEvent_Disconnect with that type, so UI listeners can tell which connection dropped.
 */
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Project.Assets.Scripts.RemoteScript;
using cybeZo;
using selneRo.Ui;

namespace selneRo.Generic.Assets.Scripts.RemoteScript.Struct.ConnectRev
{
    class SocketDisconnectRev : AutoIReceriver<SocketDisconnectRev>, IReceriver
    {
        SocketManagerType type;
        public bool Read(BaseStructRev mRev)
        {
            type = mRev.mSocket.mType;
            return true;
        }

        public void Invoke()
        {
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.LogicEvent_Disconnect, type);
        }

        public bool ShouldInvoke()
        {
            return true;
        }
    }
}
