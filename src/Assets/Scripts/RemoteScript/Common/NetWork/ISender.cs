namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        /// <summary>
        /// 数据发送接口
        /// </summary>
        public interface ISender
        {
            /// <summary>
            /// 写入协议数据
            /// </summary>
            /// <param name="send">协议实例</param>
            /// <returns>true表示写入成功，false表示写入失败</returns>
            bool Write(BaseStructSend send);

            /// <summary>
            /// 协议发送条件
            /// </summary>
            /// <param name="datas">参数</param>
            /// <returns>true表示允许发送，false表示禁止发送</returns>
            bool ShouldSend(object[] datas);

            /// <summary>
            /// 初始化协议实例
            /// </summary>
            /// <param name="datas">初始化参数</param>
            /// <returns>true表示初始化成功，false表示初始化失败</returns>
            bool Init(object[] datas);
        }
    }
}
