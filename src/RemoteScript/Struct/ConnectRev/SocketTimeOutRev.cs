/*
 * Timeout receiver with no payload. Read consumes nothing and always succeeds. Invoke raises
 * LogicEvent_TimeOut with a null argument, so listeners cannot tell which socket timed out.
 */
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Project.Assets.Scripts.RemoteScript;
using cybeZo;

namespace selneRo.Generic.Assets.Scripts.RemoteScript.Struct.ConnectRev
{
    class SocketTimeOutRev: AutoIReceriver<SocketTimeOutRev>, IReceriver
    {
        public bool Read(BaseStructRev mRev)
        {
            return true;
        }

        public void Invoke()
        {
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.LogicEvent_TimeOut, null);
        }

        public bool ShouldInvoke()
        {
            return true;
        }
    }
}
