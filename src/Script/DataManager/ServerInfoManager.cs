using System;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    public class ServerInfo
    {
        public string Ip;
        public int Port;
    }

    public class ServerInfoManager : TSingleton<ServerInfoManager>
    {
        public string PhpRetIp = string.Empty;
        public string PhpRetPort = string.Empty;
        public bool Simple = false;

        public ServerInfo GetPublisGate()
        {
            throw new NotImplementedException("[network]");
        }

        public bool GetServerInfo(string name, out ServerInfo info)
        {
            throw new NotImplementedException("[network]");
        }

        public void AddGate(string ip, int port)
        {
            throw new NotImplementedException("[network]");
        }
    }
}
