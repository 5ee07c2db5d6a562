/*
 * Declares an empty singleton with no state whose Dispose does nothing.
 */
using System;
using Assets.Scripts_Chapter_One.Tools;
using cybeZo;

namespace Assets.Scripts_Chapter_One.Data.Info.Info
{
    class TargetLineMgr : TSingleton<TargetLineMgr>, IDisposable
    {
        public void Dispose()
        {
        }
    }
}
