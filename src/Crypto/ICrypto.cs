/*
 * Pairs an EncryptEx and a DecryptEx over byte arrays, each taking a string pass.
 */
namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        /// <summary>
        /// 加密算法接口
        /// </summary>
        interface ICrypto
        {
            byte[] EncryptEx(byte[] data, string pass);

            byte[] DecryptEx(byte[] data, string pass);
        }
    }
}
