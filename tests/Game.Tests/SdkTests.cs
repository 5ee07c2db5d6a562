/*
 * Drives the platform-SDK bridge as the Login scene would: a ThirdPtfMgr and a
 * ThirdPtfCallBack_Android sit on one GameObject, and each test feeds OnGameSdkCallback a JSON
 * string built by Callback, then checks the flags and ids the manager holds. The constructor
 * points persistent data at a fresh temp folder and clears ThirdPtfMgr.Instance before adding the
 * components, so each test gets its own manager. Dispose undoes this, also resetting
 * LoginMgr.Instance.IsLogin and deleting the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using selneRo.Project.Assets.Scripts.RemoteScript;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// The SDK's side of the Login scene: ThirdPtfMgr and ThirdPtfCallBack_Android on one GameObject,
    /// the SDK's callbacks arriving as the JSON it sends to OnGameSdkCallback.
    public class SdkTests : IDisposable
    {
        /// <summary>
        /// Named with a Guid in "N" format (32 hex digits, no dashes), so separate test instances
        /// don't share persisted files.
        /// </summary>
        private readonly string dataPath = Path.Combine(Path.GetTempPath(), "sdk-tests-" + Guid.NewGuid().ToString("N"));
        private readonly GameObject sdkObject;
        private readonly ThirdPtfMgr mgr;
        private readonly ThirdPtfCallBack_Android sdk;

        public SdkTests()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
            // Cleared before AddComponent so the new ThirdPtfMgr becomes the instance; the
            // duplicate check in InitCallbackWithCodeZeroInitialises expects the first manager set
            // to keep it.
            ThirdPtfMgr.Instance = null;
            sdkObject = new GameObject("ThirdPtfMgr");
            mgr = sdkObject.AddComponent<ThirdPtfMgr>();
            sdk = sdkObject.AddComponent<ThirdPtfCallBack_Android>();
        }

        public void Dispose()
        {
            // A login reaches RemoteManager.ConnectPublishServer; close what it opened.
            RemoteManager.GetInstance().Dispose();
            // DestroyImmediate rather than Destroy, so the object is gone before the next test's
            // constructor runs.
            UnityEngine.Object.DestroyImmediate(sdkObject);
            ThirdPtfMgr.Instance = null;
            LoginMgr.Instance.IsLogin = false;
            if (Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }
        }

        private static string Callback(string type, int code, string data)
        {
            // Built by plain concatenation with no escaping, so type and data must not hold quotes
            // or backslashes; ("Login", 0, "uid7,session7") gives
            // {"callbackType":"Login","code":0,"data":"uid7,session7"}.
            return "{\"callbackType\":\"" + type + "\",\"code\":" + code + ",\"data\":\"" + data + "\"}";
        }

        [Fact]
        public void InitCallbackWithCodeZeroInitialises()
        {
            bool finished = false;
            mgr.OnSDKInitFinished = delegate { finished = true; };

            sdk.OnGameSdkCallback(Callback("InitSDK", 0, ""));

            Assert.True(mgr.IsInit);
            Assert.True(finished);

            // the scene loaded again: its manager goes at once, with nothing added to it afterwards
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            // Output is captured while the second manager is created, so the test can check that
            // no exception text was logged.
            Console.SetOut(log);
            new GameObject("ThirdPtfMgr").AddComponent<ThirdPtfMgr>();
            Console.SetOut(console);
            Assert.Same(mgr, ThirdPtfMgr.Instance);
            Assert.DoesNotContain("Exception", log.ToString());
        }

        [Fact]
        public void LoginCallbackLogsInAndLogoutClearsIt()
        {
            int loggedIn = 0;
            mgr.OnSDKLoginIn = delegate { loggedIn++; };

            sdk.OnGameSdkCallback(Callback("Login", 0, "uid7,session7"));
            Assert.Equal("uid7", mgr.UserId);
            Assert.Equal("session7", mgr.SessionId);
            Assert.True(mgr.IsSDKLoginIn);
            Assert.Equal(1, loggedIn);

            sdk.OnGameSdkCallback(Callback("Logout", 0, ""));
            Assert.False(mgr.IsSDKLoginIn);
        }

        [Fact]
        public void LoginFailedOrWithoutSessionLogsInNobody()
        {
            int loggedIn = 0;
            mgr.OnSDKLoginIn = delegate { loggedIn++; };

            // A nonzero code and a data string without a comma-separated session are both
            // rejected; neither sets UserId nor fires OnSDKLoginIn.
            sdk.OnGameSdkCallback(Callback("Login", 1, "uid7,session7"));
            sdk.OnGameSdkCallback(Callback("Login", 0, "uid7"));

            Assert.False(mgr.IsSDKLoginIn);
            Assert.Equal(string.Empty, mgr.UserId);
            Assert.Equal(0, loggedIn);
        }

        [Fact]
        public void CallbackWithoutTypeThrows()
        {
            // The JSON has no callbackType, and the failed key lookup surfaces as
            // KeyNotFoundException instead of being swallowed.
            Assert.Throws<KeyNotFoundException>(() => sdk.OnGameSdkCallback("{\"code\":0,\"data\":\"\"}"));
        }

        [Fact]
        public void ChannelTypeIsAskedOnceAndKept()
        {
            StringWriter log = new StringWriter();
            TextWriter stdout = Console.Out;
            Console.SetOut(log);
            try
            {
                // Both calls must return 1, yet only one GetChannelType line may appear in the
                // captured output, which shows the value is kept after the first query.
                Assert.Equal(1, mgr.GetChannelType());
                Assert.Equal(1, mgr.GetChannelType());
            }
            finally
            {
                Console.SetOut(stdout);
            }
            // The SDK stand-in prints each call it gets.
            Assert.Single(Array.FindAll(log.ToString().Split('\n'), delegate(string line) { return line.StartsWith("AndroidJavaClass com.channel.sdk.ThirdPtf.GetChannelType("); }));
        }

        [Fact]
        public void LoginSuccessOnChannelOneLogsInWithoutSdk()
        {
            LoginMgr.Instance.IsLogin = false;

            // The assertions that follow read the results right away, so the login must finish
            // within StartCoroutine; on channel 1 the ids are fixed values, and IsInit stays false
            // because no InitSDK callback arrived.
            mgr.StartCoroutine(LoginMgr.Instance.LoginSuccess());

            Assert.True(LoginMgr.Instance.IsLogin);
            Assert.True(mgr.IsSDKLoginIn);
            Assert.Equal("123456", mgr.UserId);
            Assert.Equal("222222", mgr.SessionId);
            Assert.False(mgr.IsInit);
        }
    }
}
