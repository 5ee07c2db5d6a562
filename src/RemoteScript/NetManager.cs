using System;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    public class NetManager : TSingleton<NetManager>
    {
        public void SendToServerPublicProtcol(int sub, params object[] datas)
        {
            throw new NotImplementedException("[network]");
        }

        public void SendToSeverMainProtcol(int sub, params object[] datas)
        {
            throw new NotImplementedException("[network]");
        }

        public void SendToServerCombatProtcol(int sub, params object[] datas)
        {
            throw new NotImplementedException("[network]");
        }

        public void OnNotifyRemoteEvent(BaseStructRev rev, short main, short sub)
        {
            throw new NotImplementedException("[network]");
        }
    }

    public static class RemoteEvent
    {
        public static void InitRemoteEvent()
        {
            throw new NotImplementedException("[network]");
        }
    }

    public static class zip
    {
        public static int Uncompress(byte[] source, int sourceLen, byte[] outStr, int outBuffLen)
        {
            throw new NotImplementedException("[network]");
        }

        public static int AFC02(byte[] source, int sourceLen, byte[] outStr, int outBuffLen)
        {
            throw new NotImplementedException("[network]");
        }

        public static int uncompress(byte[] source, int sourceLen, byte[] outStr, int outBuffLen)
        {
            throw new NotImplementedException("[network]");
        }
    }
}
