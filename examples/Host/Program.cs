// Unity's part for the Login scene and no more (README.md, "Start"): the persistent-data folder, the scene's two
// objects (ThirdPtfMgr with ThirdPtfCallBack_Android, and LoginPanel), and frames. The game asks for the Story
// scene at once; Unity would then go on running the objects kept across loads (ThirdPtfMgr, which pumps the
// network) while it loads that scene, so the host steps frames until the login's connection is closed too,
// or the time limit. Start stubs/GameServer first on the port that StreamingAssets/ServerInfo.xml names.
using System;
using System.IO;
using System.Threading;
using selneRo.Project.Assets.Scripts.RemoteScript;
using UnityEngine;

/// <summary>
/// Runs the Login scene's objects frame by frame and exits with 0 once the game has asked for
/// another scene and the login connection has closed, or 1 at the time limit.
/// </summary>
static class Program
{
    /// <summary>
    /// 30 frames a second: each step advances 1/30 s, and the sleep below truncates 33.3 ms to 33
    /// ms.
    /// </summary>
    const float FrameTime = 1f / 30f;
    const double TimeLimitSeconds = 10;

    static int Main()
    {
        string persistent = Path.Combine(Path.GetTempPath(), "story-host");
        Directory.CreateDirectory(persistent);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", persistent);
        Console.WriteLine("Host: persistent data in " + persistent);

        string level = null;
        PlayerLoop.LevelRequested += delegate(string requested)
        {
            level = requested;
            Console.WriteLine("Host: the game asks for the " + requested + " scene, which is not part of this project");
        };

        GameObject sdk = new GameObject("ThirdPtfMgr");
        sdk.AddComponent<ThirdPtfMgr>();
        sdk.AddComponent<ThirdPtfCallBack_Android>();
        GameObject panel = new GameObject("LoginPanel");
        panel.AddComponent<LoginPanel>();

        RemoteManager remote = RemoteManager.GetInstance();
        DateTime limit = DateTime.Now.AddSeconds(TimeLimitSeconds);
        // Both conditions must hold: the scene request alone is not enough, because ThirdPtfMgr
        // keeps pumping the network until RemoteManager drops publishSocket.
        while (DateTime.Now < limit && (level == null || remote.publishSocket != null))
        {
            PlayerLoop.Step(FrameTime);
            Thread.Sleep((int)(FrameTime * 1000));
        }

        if (level == null || remote.publishSocket != null)
        {
            Console.WriteLine("Host: time limit reached before the login was done (is stubs/GameServer running?)");
            // Closes whatever is still open so the process does not end with a live connection.
            remote.CloseSockets(0);
            return 1;
        }
        Console.WriteLine("Host: login done, ending");
        return 0;
    }
}
