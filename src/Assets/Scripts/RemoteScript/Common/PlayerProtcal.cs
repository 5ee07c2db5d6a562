/*
 * Sub-command numbers for player, account and inventory messages: heartbeat, login, character and
 * hero data, inscriptions, store, missions, talents, power, charging, amulets, settings and
 * similar. Every member has an explicit value, so numbering never depends on position. Values run
 * from 1 to 133 with gaps, and they are not always declared in ascending order. A new member's
 * value must be checked against all existing ones, because C# accepts duplicate enum values
 * without complaint.
 */
namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        /// <summary>
        /// Numbering starts at 1, and no member has the value 0.
        /// </summary>
        enum EPlayerSubProtcol
        {
            LOGIN_SUB_HEART = 1,        //心跳  请求--》无返回
            LOGIN_SUB_COMMAND_LOGIN = 2, // 请求登录 
            LOGIN_SUB_CREATE_CHAR = 3,  // 创建角色  
            LOGIN_SUB_GET_CHAR_INFO = 4,        //获得角色信息
            LOGIN_SUB_UPDATE_CHAR_INFO = 5,        //角色信息更新通知
            LOGIN_SUB_CHOOSE_MAP = 6,        //选择地图

            /// <summary>
            /// Values 8 to 10 are unassigned between choosing a map and the hero request.
            /// </summary>
            LOGIN_SUB_HERO_INFO = 7,  //请求英雄信息

            LOGIN_SUB_SKIN_INFO = 11, //请求皮肤信息

            LOGIN_SUB_SERVEROFFLINE = 13, //向匹配服发下线请求


            LOGIN_SUB_FRISTLOGIN = 14,//首次登陆
            LOGIN_SUB_VERSION = 15,    //获取版本号
            LOGIN_SUB_TEACH = 16,    //获取教学ID
            /// <summary>
            /// TEACH_REWARD lacks the LOGIN_SUB_ prefix but continues the run from 14 to 17.
            /// </summary>
            TEACH_REWARD = 17,  //获取新手奖励
            ///////////////////////////////////////////////////////////
            ///////////////////////////////////////////////////////////
            ///////////////////////////////////////////////////////////
            LOGIN_SUB_BATTLE_INFO = 26,  //获得角色PVE信息
            /// <summary>
            /// Pairs with LOGIN_SUB_BATTLE_INFO at 26. Values 18 to 25 are unassigned.
            /// </summary>
            LOGIN_SUB_UPDATE_BATTLE_INFO = 27,  //更新角色PVE信息


            ///////////////////////////////////////////////////////////
            ///////////////////////////////////////////////////////////
            ///////////////////////////////////////////////////////////
            //玩家铭文
            USER_REQUEST_INSCRIPTION = 32,  //请求铭文列表
            /// <summary>
            /// The inscription operations fill the contiguous run 32 to 39, together with the list
            /// request at 32.
            /// </summary>
            USER_EQUIP_INSCRIPTION = 33,// 铭文穿戴
            USER_FUSION_INSCRIPTION = 34,// 铭文合成
            USER_POLISH_INSCRIPTION = 35,// 铭文打磨
            USER_BUY_INSCRIPTION = 36,//购买铭文
            USER_REQUEST_INSCRIPTION_PAGE = 37,//请求铭文页
            USER_REPAIR_INSCRIPTION = 38, // 铭文修复
            USER_NEW_INSCRIPTION_PAGE = 39, //铭文页新建
            /////////////////////////////////////////////////////////
            /////////////////////////////////////////////////////////
            ///////////////////////////////////////////////////////////
            LOGIN_SUB_UPDATE_CHARSTATUS = 40,//角色状态变化通知
            USER_BUYSTORITEM = 41,//购买商店道具
            USER_UPDATEPLAYERDEPOT = 42,//玩家道具列表更新通知
            USER_UPDATEHERO = 43,/////英雄信息更新
            HERO_EQUIP_PROP = 44, // 装备穿戴道具
            /// <summary>
            /// 45 is skipped between HERO_EQUIP_PROP at 44 and this member at 46.
            /// </summary>
            SELL_PROP_OUT_BATTLE = 46, // 出售背包道具
            USER_STRENGTHEN_PROP = 47 ,// 强化道具
            USER_WASH_PROP = 48, // 洗练道具
            USER_LEVEL_UP_STORE_HERO = 49,  //请求升级商店英雄
            USER_MISSION = 50,//请求任务
            USER_MISSION_REWARD = 51,//任务奖励
            USER_STOREITEM_BUY_COUNT = 52,//限购信息

            USER_OPEN_BOX = 53 , //开启箱子
            UER_REQUSET_ALL_DEPOT_INFO = 54, //查询玩家全部背包信息
            USER_NOTIFY_ERROR = 55,//通知玩家信息
            USER_UPDATE_SKIN = 56 , //更新皮肤信息
            USER_SERVER_MESSAGE = 57 , //服务器通知用户
            USER_REQUEST_SHAPE_FRAME = 58 , //请求称号列表
            USER_UPDATE_SHAPEFRAME = 59 , //称号列表更新
            USER_SET_USING_FRAME = 60 , //设置当前称号
            ///////////////////////////////////////////////////////////
            ///////////////////////////////////////////////////////////
            ///////////////////////////////////////////////////////////
            //武魂
            USER_REQUEST_WEAPON = 61,        //请求武魂列表
            USER_UPDATE_WEAPON = 62,        //通知客户端武魂变化
            //天赋相关
            TALENT_GET_STONE = 63,        //请求天赋石包
            TALENT_UPDATE_STONE = 64,        //通知客户端天赋石变化
            TALENT_ACTIVE = 65,        //天赋激活
            TALENT_RESET = 66,        //天赋重置
            //体力相关
            USER_GET_POWER = 67, //请求体力信息
            /// <summary>
            /// 69 is unassigned between this member and USER_CHARGE at 70.
            /// </summary>
            USER_BUY_POWER = 68, //购买体力
            //VIP相关
            USER_CHARGE = 70,//充值
            USER_CHARGE_UPDATE_COUNT = 71,//充值冷却
            USER_UPDATE_MONTHCARD_TIME = 72,//月卡时间更新
            USER_SYNC_SERVER_TIME = 73,//服务器同步时间

            USER_NOTIFY_REFRESH_WEEKFREE = 74,//通知客户端刷新每周一免

            USER_REQUEST_WEEKFREE = 75,//请求商店每周一免状态

            USER_CHARGE_BY_MONEY = 76, //充值货币

            //充值配置
            USER_CHARGE_CONFIG_DATA = 77,

            //天梯结算
            USER_COMBAT_RESULT = 78,

            USER_STORE_CONFIG = 79, //商店等级影响

            BATTLE_REPORT = 80,

            //发送对玩家未读消息
            USER_UNREAD_CHAT_MESSAGE = 81, //客户端请求对玩家信息

            //炫耀
            USER_SHARE_SUCCESS = 82,

            //绑玩家领取绑定奖励
            USER_REQ_BIND_ACCOUNT_AWARD = 83,//客户端请求绑定游戏账号

            //商城活动道具通知
            USER_NOTIFY_STOREUPDATE = 84 , //清除所有商城道具
            //请求天梯购票
            BUY_TIANTI_TICKET = 85,
            //请求天梯购票
            USER_REQUSET_GETTILI = 86,
            //军团续签核心成员
            USER_RENEW_CREDIT = 87,
            //请求军团聊天消息
            REQUEST_CORPS_CHAT_MSG = 88, 



            /// <summary>
            /// Values 89 to 98 are unassigned before this member at 99.
            /// </summary>
            UER_REQUSET_GM_CMD = 99, //请求使用GM指令

            //玩家护符
            USER_REQUEST_LEVELUP_AMULET = 100, //升级护符
            USER_REQUEST_EQUIP_AMULET = 101, // 装备护符
            USER_UPDATA_AMULET = 102, // 更新护符
            USER_REQUEST_DISPOSE_AMULET = 103, // 处理护符
            USER_NOTIFY_CHAR_AMULET = 104, // 更新护符

            //请求改变召唤师头像
            UPDATE_SUMMONER_ICON = 105,

            /// <summary>
            /// Values 106 to 108 are unassigned after UPDATE_SUMMONER_ICON at 105.
            /// </summary>
            USER_NOTIFY_CHAR_HANGUP = 109 , //玩家挂机通知
            USER_CHAR_INFORMATION = 110, //玩家游戏内信息

            USER_NAME_CHANGE = 111,            //请求玩家改名
            
            USER_SUGGEST_CONFIG = 112,         //请求客户端意见选项配置
            
            USER_COMMIT_SUGGEST = 113 ,         //提交玩家意见


            /// <summary>
            /// These three members carry the PUBLIC_LOGIN_SUB_ prefix but belong to this enum, not
            /// to EPubliSubProtcol.
            /// </summary>
            PUBLIC_LOGIN_SUB_NOTIFYACTIVE = 114,//激活码
            PUBLIC_LOGIN_SUB_GAMEACTIVE = 115,//激活码验证结果
            PUBLIC_LOGIN_SUB_NOTIFYUPDATA = 116,//爆破版本更新

            USER_MODIFY_INSCRIPTION_PAGE_NAME = 117,        //铭文命名
            
            INSCRIPTION_UPDATE_DURATION = 118,        //铭文长期化
            USER_NOTIFY_DURATION = 119,        //铭文长期化通知

            SERVER_ICON_PATH = 120,            //请求获取服务器头像id
            COMBAT_SERVER_PINGLIST = 121,      //请求combatserverpinglist
            USER_NOTIFY_GOTOAPPSTAR = 122,      //引导玩家去应用市场给予好评

            YYB_USER_INFO                   = 123,
            YYB_PAY_SUC                     = 124,
            YYB_PRE_PURCHASE_PRODUCT        = 125,
            USER_REQUEST_NORMALVERSION = 126,//请求is_normalVersion(用于军团说明接受邀请)
            /// <summary>
            /// Declared before 128. Source order does not affect explicit values, so COUNTRY_FLAG
            /// is 129 and CORPS_INVITE_LIST is 128.
            /// </summary>
            COUNTRY_FLAG = 129,
            CORPS_INVITE_LIST = 128,
            COIN_AWARD_RATE_TIME = 130,   //更新金币对战奖励时间

            USER_LANGUAGE_TYPE = 131, //玩家上次自主修改语言类型

            USER_CONFIG = 132, //更新玩家UI设置类别

            /// <summary>
            /// 133 is the highest value, so the next free one is 134.
            /// </summary>
            EXCHANGE_MONEY = 133, // Android使用兑换码
        }
    }
}
