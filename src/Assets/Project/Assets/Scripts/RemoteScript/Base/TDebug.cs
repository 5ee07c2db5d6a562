namespace selneRo
{
    /// <summary>
    /// The single place these scripts send error text to Unity's log.
    /// </summary>
    public static class TDebug
    {
        public static void LogError(string msg)
        {
            UnityEngine.Debug.LogError(msg);
        }
    }
}
