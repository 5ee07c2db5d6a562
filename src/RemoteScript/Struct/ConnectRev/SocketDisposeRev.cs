/*
 * Read records the socket type, and Invoke asks RemoteManager to dispose the socket of that type.
 * Disposal therefore goes through RemoteManager's lookup by type, not through the manager object
 * carried in the struct.
 */
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Project.Assets.Scripts.RemoteScript;
using cybeZo;
using selneRo.Ui;

namespace selneRo.Generic.Assets.Scripts.RemoteScript.Struct.ConnectRev
{
    class SocketDisposeRev : AutoIReceriver<SocketDisposeRev>, IReceriver
    {
        SocketManagerType type;
        public bool Read(BaseStructRev mRev)
        {
            type = mRev.mSocket.mType;
            return true;
        }

        public void Invoke()
        {
            TSingleton<RemoteManager>.GetInstance().DisposeSocket(type);
        }

        public bool ShouldInvoke()
        {
            return true;
        }
    }
}
