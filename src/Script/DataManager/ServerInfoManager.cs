/*
 * Fills the name-to-address table once, in the constructor, so the first Instance read is what
 * loads the file. GetServerInfo looks names up, and the public gate stays null until AddGate sets
 * it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    public class ServerInfo
    {
        public string Ip;
        public int Port;

        public override string ToString()
        {
            return Ip + ":" + Port;
        }
    }

    /// <summary>
    /// 服务器列表(StreamingAssets/ServerInfo.xml)与公共服网关
    /// </summary>
    public class ServerInfoManager : TSingleton<ServerInfoManager>
    {
        const string SERVER_INFO_FILE = "ServerInfo.xml";

        public string PhpRetIp = string.Empty;
        public string PhpRetPort = string.Empty;
        public bool Simple = false;

        private Dictionary<string, ServerInfo> mServerInfos = new Dictionary<string, ServerInfo>();
        private ServerInfo mPublisGate = null;

        public ServerInfoManager()
        {
            XmlNodeList records = FS.loadXmlNodeListFromStreamingAssetsPath(SERVER_INFO_FILE);
            // When the loader returns null, the table stays empty and every lookup fails.
            if (records == null)
            {
                return;
            }
            // Only the first node in the list is read, and only its RECORD children. Each of those
            // needs Ip, Port and Name children, or the indexer gives null and InnerText throws.
            foreach (XmlNode record in records[0].ChildNodes)
            {
                if (record.Name != "RECORD")
                {
                    continue;
                }
                ServerInfo info = new ServerInfo();
                info.Ip = record["Ip"].InnerText;
                // Non-numeric Port text makes Convert.ToInt32 throw out of the constructor.
                info.Port = Convert.ToInt32(record["Port"].InnerText);
                // A repeated Name overwrites the earlier record instead of throwing.
                mServerInfos[record["Name"].InnerText] = info;
            }
        }

        public ServerInfo GetPublisGate()
        {
            return mPublisGate;
        }

        public bool GetServerInfo(string name, out ServerInfo info)
        {
            return mServerInfos.TryGetValue(name, out info);
        }

        public void AddGate(string ip, int port)
        {
            // Each call builds a new object, so a ServerInfo returned earlier keeps the old
            // address.
            mPublisGate = new ServerInfo();
            mPublisGate.Ip = ip;
            mPublisGate.Port = port;
        }
    }
}
