/*
 * Builds the login request for the public channel. Init takes the channel from its first argument
 * and reads the Simple flag from ServerInfoManager. Write then serialises the channel as an int,
 * followed by a flags byte and a language byte.
 */
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.RemoteScript;
using cybeZo;

namespace selneRo.Generic.Assets.Scripts.RemoteScript.Struct.UserDataSend
{
    class UserLoginSend : AutoISender<UserLoginSend>, ISender
    {
        private string userName;
        private string userPassword;
        int channel;
        string version;
        byte isSimple;
        byte lang;
        public bool Write(BaseStructSend send)
        {
            try
            {
                // On the wire: the channel int, then a flag byte with only bit 0 used, then the
                // lang byte. For example, a simple server gives flag 0x01, and otherwise 0x00.
                send.WriteInt(channel);
                byte flag = 0x00;
                if (this.isSimple == 1)
                    flag |= 1 << 0;
                send.WriteByte(flag);
                send.WriteByte(lang);
            }
            catch (System.Exception e)
            {
                ConnectProtocoolHelper.WriteError(this, e);
                return false;
            }
            return true;
        }

        public bool Init(object[] datas)
        {
            if (datas.Length < 1)
            {
                return false;
            }
            // The length check only rejects an empty array. datas[0] must hold a boxed int,
            // because the unboxing cast throws for any other type.
            channel = (int)datas[0];
            if (TSingleton<ServerInfoManager>.GetInstance().Simple)
            {
                isSimple = 1;
            }
            else
            {
                isSimple = 0;
            }
            // The language byte is always written as 0.
            lang = 0;
            return true;
        }

        public bool ShouldSend(object[] datas)
        {
            return true;
        }
    }
}
