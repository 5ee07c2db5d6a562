/*
 * Public login sub-commands 13 to 15 and 20 to 21. Values 16 to 19 are unassigned, and nothing
 * uses 0.
 */
namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        enum EPubliSubProtcol
        {
            PUBLIC_LOGIN_SUB_LOGIN = 13, // 公共请求登录
            PUBLIC_LOGIN_SUB_SERVERLIST = 14,//服务器列表
            PUBLIC_LOGIN_SUB_SELECT_SERVER = 15,//选择服务器
            PUBLIC_LOGIN_SUB_GET_RAND_ACC = 20, // 随机账号
            PUBLIC_LOGIN_SUB_REGISTER = 21, // 公共请求创建角色

        }
    }
}
