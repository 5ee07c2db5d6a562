/*
 * Singleton holding the combat server address, port and transport flag, plus the selected server
 * index, which is -1 until a server is chosen.
 */
using System;
using cybeZo;

namespace selneRo.RemoteScript.DataMgr
{
    /// <summary>
    /// 服务器下发的连接数据
    /// </summary>
    public class RemoteDataMgr : TSingleton<RemoteDataMgr>
    {
        public string CombatServerIp = string.Empty;
        public int CombatServerPort = 0;
        public bool CombatTcp = true;
        public TSimpleNotifier<int> CurrentSelectServerIndex = new TSimpleNotifier<int>(-1);
    }
}
