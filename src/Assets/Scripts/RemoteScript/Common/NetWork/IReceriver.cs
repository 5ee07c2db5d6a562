namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        /// <summary>
        /// 数据接收接口
        /// </summary>
        public interface IReceriver
        {
            /// <summary>
            /// 读取数据
            /// </summary>
            /// <param name="mRev">协议实例</param>
            /// <returns>true表示读取成功，false表示读取失败</returns>
            bool Read(BaseStructRev mRev);

            /// <summary>
            /// 调用处理
            /// </summary>
            void Invoke();

            /// <summary>
            /// 判断是否该调用处理
            /// </summary>
            /// <returns>是否该调用处理</returns>
            bool ShouldInvoke();
        }
    }
}
