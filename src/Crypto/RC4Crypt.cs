using System;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    class RC4Crypt : ICrypto
    {
        public static RC4Crypt RC4 = new RC4Crypt();

        public byte[] EncryptEx(byte[] data, string pass)
        {
            throw new NotImplementedException("[network]");
        }

        public byte[] DecryptEx(byte[] data, string pass)
        {
            throw new NotImplementedException("[network]");
        }

        public byte[] EncryptEx(byte[] data)
        {
            throw new NotImplementedException("[network]");
        }

        public byte[] DecryptEx(byte[] data)
        {
            throw new NotImplementedException("[network]");
        }
    }
}
