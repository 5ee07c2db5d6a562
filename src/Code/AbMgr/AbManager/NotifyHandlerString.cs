namespace AbMgr
{
    /// <summary>
    /// 资源加载完成通知
    /// </summary>
    /// <param name="path">资源路径</param>
    public delegate void NotifyHandlerString(string path);
}
