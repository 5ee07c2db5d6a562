namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        /// <summary>
        /// The ids are explicit and out of numeric order, so source position means nothing. C#
        /// accepts duplicate enum values without error, so check a new number against every member
        /// before adding it.
        /// </summary>
        enum EPvpSubProtcol
        {
            /**********以下消息仅供Pvn(说明有跳号)**********/
            PVP_SUB_HEART = 70,//心跳
            /// <summary>
            /// Below 119 the values are scattered; free low numbers include 1, 2, 5, 7, 8 and 10.
            /// </summary>
            PVP_SUB_PVPCOMBATINIT = 32,//构造战斗
            PVP_SUB_PVPCOMBATSTART = 6,// 准备战斗

            PVP_SUB_PVPCOMBATEND = 39,//战斗结束
            PVP_SUB_PVPTEAM = 11,//队伍信息
            PVP_SUB_PVPHERO = 67,//战斗中个人信息

            PVP_SUB_QUITPVP = 82,//退出战斗
            PVP_SUB_PVPROLEBORN = 58,  //角色出生
            PVP_SUB_PVPROLEMOVE = 76,      //角色运动

            PVP_SUB_HERO_ATTRIBUTE_SYN = 85,          //玩家属性同步
            PVP_SUB_PVPROLEDIE = 14,      //角色消失
            PVP_SUB_TEAM_ATTRIBUTE_SYN = 74,      //队伍属性同步
            //角色死亡伤害表(目前使用只有One-Hit模式没有伤害列表)
            PVP_SUB_ONDAMAGE = 13,      //角色死亡伤害列表
            PVP_SUB_PVP_HERO_REVIVE_SYN = 21,    //英雄复活
            PVP_SUB_PVP_UPGRADE_SKILL = 52,    //升级游戏内技能
            PVP_SUB_PVPUSESKILL_UPDATE = 100,        //战斗中技能释放更新

            PVP_SUB_PVPEFFECT_UPDATE = 20,      //状态跳数更新
            PVP_SUB_PVPADDEFFECT_SYN = 60,  //添加状态
            PVP_SUB_PVPREMOVEEFFECT_SYN = 112,        //移除状态
            PVP_SUB_PVPADDHEAL_UPDATE = 45,        //回复角色状态更新

            PVP_SUB_PVP_OPMSG = 93,      //玩家操作信息，用于观战
            PVP_SUB_ERROR = 107,    //错误

            PVP_SUB_USEPROP_SYN = 104,    //使用道具
            PVP_SUB_PICKUP_ITEM_SYN = 68,    //拾取地上的道具
            PVP_SUB_LOADING_PROGRESS = 27,     //combat loading进度
            PVP_SUB_GAME_PAUSE = 69,   //暂停
            PVP_SUB_BUY_HERO_PROP = 81,//购买道具
            PVP_SUB_SELL_HERO_PROP = 105,//出售道具
            PVP_SUB_AIOBJECT_TARGET = 17,//选择目标
            PVP_SUB_UPDATE_BACK = 31,    //更新后台
            PVP_SUB_RELOGIN = 87,       //断线重连
            PVP_SUB_SYNC_BING = 86,     //断线重连绑起来
            PVP_SUB_TARGET_SYN = 92,        //点击选中目标同步消息
            PVP_SUB_ROLE_INIT = 109,        //构造角色
            PVP_SUB_RESET = 84,         //复位
            PVP_SUB_SYN_ACTION_STATE = 117,         //行为状态


            PVP_SUB_LOGIN_SERVER = 3,    //登陆Combat Server
            PVP_SUB_HERO_SELECT = 44,    //英雄选择
            PVP_SUB_COMBAT_RESULT = 62,    //势力天梯结算
            PVP_SUB_CONFIG_HEROSELECT = 73,    //英雄预设
            PVP_SUB_SOLDIER_MOVE = 80,    //野怪巡逻

            PVP_SUB_SKILLKEY_START = 115,    //施法普攻的基础技能键位信息
            PVP_SUB_ABNORMAL_JOY_SYN = 16,        //操纵杆异常输入
            PVP_SUB_SOLISER_POS = 15,        //士兵位置
            PVP_SUB_MINIMAP_WARN = 114,        //小地图标记警报
            PVP_SUB_SELECTHERO_READY = 51,        //选人完毕进入战斗
            PVP_SUB_ROLE_VISIBLE_SYN = 53,        //角色可视状态同步(目前只审判者优拉副技能实现这个功能)
            PVP_SUB_GM_COMMAND = 25,    //GM指令
            PVP_SUB_BORN_BEAST_SYN = 26,    //刷野怪
            PVP_SUB_PVPHEROPOSTION = 9,    //选人位置图


            PVP_PARTNER_INFO = 4,    //组队PVP队伍信息
            PVP_PARTNERCONFIRM_SEL = 49,    //所有人选英雄完毕
            PVP_CHANGETEAMLEADER = 79,    //改变队长

            PVP_SET_CURCOMBATSKIN = 12,    //设置当前战斗皮肤
            PVP_BUY_SKIN = 77,    //购买皮肤
            PVP_CONFIRM_SELHERO_ALL = 72,    //全部选定英雄通知
            PVP_BATTLE_NOTICE = 75,    //战斗中渐变文字提示
            PVP_CHOOSE_INSCRIPTION_PAGE = 55, //选择铭文页
            PVP_BUY_WEAPON = 59,    //购买战魂
            PVP_SET_HERO_WEAPON = 65,    //装备战魂通知
            PVP_BROADCAST = 19,    //广播信息

            PVP_COMBAT_IDLE = 97,        //战斗空闲
            PVP_COMBAT_KILL_BOSS = 34,    //杀死大Boss

            /// <summary>
            /// The PVN_ ids 200–202 sit above every PVP_ id, the highest of which is 163.
            /// </summary>
            PVN_SUB_SOLDIER_MOVE = 200,    // Pvn 怪物运动
            PVN_SUB_COMBATEND = 201,    // Pvn 战斗结束
            PVN_SUB_ADDGOLD = 202,    // Pvn 增加金币，暂时无用
            /// <summary>
            /// Despite the PVN_ prefix, this id is 35, among the low PVP_ ids.
            /// </summary>
            PVN_SUB_CDEH    = 35,    // 对敌人减CD
            /**********以上消息仅供Pvn**********/
            PVP_SUB_PVP_HERO_RESETPOS = 119,    //玩家重置位置
            PVP_SUB_PVP_COMBATDISP = 120,       //战斗物体淡入淡出
            PVP_SUB_BOXBORN = 121,        //宝箱出生
            PVP_SUB_BOXDESTROY = 122,       //宝箱消失

            PVP_SUB_BUYRELIVE = 36,         //购买复活

            PVP_SUB_ACTIVE_CAPITULATE = 22,  //判断是否快速退出主动投降战斗队伍成功
            PVP_SUB_PROPOSE_CAPITULATE = 23, //向队友提出快速投降
            PVP_SUB_CAPITULATE_CHOICE = 24,  //客户端选择是否退出
            PVP_SUB_UPDATE_CAPITULATE_VOTE = 28,//主投降战斗
            PVP_SUB_UPDATE_CONNECTNUM = 29,// 刷新room server connection

            PVP_SUB_RESYNCSOLIDER = 90, //resync小兵
            PVP_SUB_RESYNCOTHERS = 91,  //resync其他物体

            /// <summary>
            /// From here the ids run contiguously from 123 to 155 in source order.
            /// </summary>
            PVP_SUPERKILLNOTICE = 123, //超音杀状态通知

            PVP_BUYSUPEREQUIP = 124, // 请求购买道具
            PVP_SUB_FREE_EQUIP_LIST = 125,//发送免费装备列表
            PVP_SUB_CHANGE_FREE_EQUIP = 126,// 修改免费装备
            PVP_SUB_GET_FREE_EQUIP = 127,// 请求免费装备
            PVP_SUB_CAN_NOT_BUY_ITEM = 128,// 通知客户端道具购买权限

            PVP_SUB_BATTLE_TIPS = 129,// 通知客户顿嘎指令

            PVP_SUB_CAN_BUY_GOD = 130,//是否可以购买神级装备
            PVP_SUB_GOD_BOSS_BORN = 131,//神BOSS出生

            PVP_SUB_NOTIFY_WARNINGGOD = 132,//发送神BOSS警告
            PVP_SUB_UPDATE_CHAR_INFO = 133,//更新角色信息
            PVP_SUB_COMBATSHOP_EX = 134,

            PVP_SUB_CHAT = 135, //pvp聊天

            PVP_SUB_PLAYER_TO_BAN = 136,      //旁观者websocket协议
            PVP_SUB_SELECT_BAN = 137,         //ban人websocket协议
            PVP_SUB_NOTIFY_SELECT_BAN = 138,  //广播ban人信息websocket协议
            PVP_SUB_CONFIRM_BAN = 139,        //ban 人确认websocket协议
            PVP_SUB_NOTIFY_CONFIRM_BAN = 140, //广播ban人信息websocket协议
            PVP_SUB_PLAYER_TO_SELECT = 141,   //选人者websocket协议
            PVP_SUB_BAN_HERO_LIST = 142,      //ban人者websocket协议
            PVP_SUB_NOTIFY_SELECTHERO = 143,  //广播选人者信息websocket协议
            PVP_SUB_HEROFLASH = 144,          //战斗开始的时候刷新双方的队伍和英雄信息
            PVP_SUB_COMMON_BATTLE_TIPS = 145,   // 公共的警示通知

            PVP_SUB_ROLE_MOVESTATE_OPEN = 146, //开启移动

            PVP_SUB_BAN_HERO_REFRESH = 147, //ban英雄刷新剩余时间
            PVP_SUB_BAN_HERO_RESET = 148, //ban英雄刷新剩余时间

            PVP_SUB_DELAYDEAD = 149,        //延后复活通知

            PVP_SUB_OBALL_ATTRIBUTE_SYN = 150,      //观众队伍状态同步
            PVP_SUB_OBTEAM_ATTRIBUTE_SYN = 151,     //观众队伍属性同步
            PVP_SUB_OBPLAYER_ATTRIBUTE_SYN = 152,   //观众状态属性同步

            PVP_SUB_HERO_ATTRIBUTE_ALL_INFO = 153, //英雄的状态属性全部信息

            PVP_SUB_HERO_ATTRIBUTE_INFO = 154, //英雄的状态属性信息

            PVP_SUB_HERO_USE_ITEMSKILL = 155, //英雄使用道具技能

            /// <summary>
            /// 156 to 159 are unassigned.
            /// </summary>
            PVP_SUB_SWAP_HERO_REQUEST = 160,//申请
            PVP_SUB_SWAP_HERO_DEAL    = 161,//答复
            PVP_SUB_SWAP_HERO_NOTIFY  = 162,//通知

            /// <summary>
            /// This is the highest PVP_ id; a new id above it must also avoid 200 to 202.
            /// </summary>
            PVP_SUB_TEAM_HERO_LIST     = 163,//战斗双方英雄列表信息
        }
    }
}
