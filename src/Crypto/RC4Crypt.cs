/*
 * Implements RC4. The key schedule permutes a 256-byte box using the UTF-8 bytes of the password,
 * then each data byte is XORed with the next keystream byte. A fresh box is built on every call,
 * so each call starts the keystream from its first byte, and encrypting and decrypting are the
 * same operation. The overloads without a password use GAME_KEY.
 */
using System.Text;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    /// <summary>
    /// RC4加解密,每次调用从密钥重新开始;不带密码的一对使用游戏密钥
    /// </summary>
    class RC4Crypt : ICrypto
    {
        //游戏密钥(与服务器一致)
        const string GAME_KEY = "selneRo.Net";

        public static RC4Crypt RC4 = new RC4Crypt();

        public byte[] EncryptEx(byte[] data, string pass)
        {
            // pass must not be empty, because key.Length is the modulus in the key schedule.
            byte[] key = Encoding.UTF8.GetBytes(pass);
            byte[] box = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                box[i] = (byte)i;
            }
            int j = 0;
            byte tmp;
            for (int i = 0; i < 256; i++)
            {
                j = (j + box[i] + key[i % key.Length]) & 0xff;
                tmp = box[i];
                box[i] = box[j];
                box[j] = tmp;
            }

            byte[] output = new byte[data.Length];
            int a = 0;
            int b = 0;
            for (int k = 0; k < data.Length; k++)
            {
                a = (a + 1) & 0xff;
                b = (b + box[a]) & 0xff;
                tmp = box[a];
                box[a] = box[b];
                box[b] = tmp;
                output[k] = (byte)(data[k] ^ box[(box[a] + box[b]) & 0xff]);
            }
            return output;
        }

        public byte[] DecryptEx(byte[] data, string pass)
        {
            return EncryptEx(data, pass);
        }

        public byte[] EncryptEx(byte[] data)
        {
            return EncryptEx(data, GAME_KEY);
        }

        public byte[] DecryptEx(byte[] data)
        {
            return DecryptEx(data, GAME_KEY);
        }
    }
}
