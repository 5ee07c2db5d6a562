/*
 * Logs receiver read failures and sender write failures through TDebug.LogError, naming the
 * concrete runtime type and including the exception.
 */
using System;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    public static class ConnectProtocoolHelper
    {
        public static void ReadError(IReceriver reader, Exception e)
        {
            // GetType reports the concrete class rather than the interface, and a null reader
            // throws NullReferenceException here.
            TDebug.LogError(string.Format("{0} read failed {1}",reader.GetType().Name,e));
        }

        public static void WriteError(ISender writer, Exception e)
        {
            TDebug.LogError(string.Format("{0} write failed {1}", writer.GetType().Name, e));
        }
    }
}
