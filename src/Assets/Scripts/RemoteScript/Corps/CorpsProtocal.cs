/*
 * Sub-command numbers for corps messages: creation, listing, search, joining and leaving, member
 * management, notifications, applications, invitations, rankings and league matching. Values run
 * from 1 to 40 in declaration order, with 24 skipped, and a common error notice sits apart at 99.
 */
namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        enum ECorpsSubProtocol
        {
            CorpsSubProtocol_CreateCorps = 1,
            CorpsSubProtocol_GetCorpsBaseInfo = 2,
            CorpsSubProtocol_GetCorpsMemberList = 3,
            CorpsSubProtocol_GetCorpsList = 4,
            CorpsSubProtocol_JoinCorps = 5,
            CorpsSubProtocol_SearchCorps = 6,
            CorpsSubProtocol_UploadIcon = 7,
            CorpsSubProtocol_ModifyMemberStatus = 8,
            CorpsSubProtocol_ModifyCorpsInfo = 9,
            CorpsSubProtocol_KickMember = 10,
            CorpsSubProtocol_LeaveCorps = 11,
            CorpsSubProtocol_NotifyCorpsInfoUpdate = 12,
            CorpsSubProtocol_NotifyAddMemeber = 13,
            CorpsSubProtocol_NotifyRemoveMember = 14,
            CorpsSubProtocol_NotifyMemberInfoUpdate = 15,
            CorpsSubProtocol_NotifyDisbandCorps = 16,
            CorpsSubProtocol_DisbandCorps = 17,

            /// <summary>
            /// Applications occupy 18 to 21, directly after DisbandCorps at 17.
            /// </summary>
            CorpsSubProtocol_ApplyJoinCorpsList = 18,
            CorpsSubProtocol_NotifyJoinApply = 19,
            CorpsSubProtocol_ReadApply = 20,
            CorpsSubProtocol_DealApply = 21,

            CorpsSubProtocol_InviteJoinCorps = 22,
            CorpsSubProtocol_NotifyInviteJoin = 23,
            /// <summary>
            /// 24 is unassigned, so DealInvite is 25 rather than the next number after
            /// NotifyInviteJoin.
            /// </summary>
            CorpsSubProtocol_DealInvite = 25,
            CorpsSubProtocol_CorpsRankList = 26,

            /// <summary>
            /// League and match messages run without gaps from 27 to 40.
            /// </summary>
            CorpsSubProtocol_GetLeagueConfigInfo = 27,
            CorpsSubProtocol_FindCorpsLeagueInfo = 28,
            CorpsSubProtocol_CheckingLeague = 29,
            CorpsSubProtocol_SetMatchPlayer = 30,
            CorpsSubProtocol_InvitePlayerMatch = 31,
            CorpsSubProtocol_DealMatchInvite = 32,
            CorpsSubProtocol_NotifyMatchPlayerState = 33,
            CorpsSubProtocol_RequestMatch = 34,
            CorpsSubProtocol_MatchOverNotice = 35,
            CorpsSubProtocol_SearchMatchPlayerState = 36,
            CorpsSubProtocol_FindCorpsLeagueRank = 37,
            CorpsSubProtocol_FindCorpsIdToLeagueRank = 38,
            CorpsSubProtocol_NotifyLeagueMatching = 39,
            CorpsSubProtocol_RecommendCoprs = 40,

             /// <summary>
             /// Placed at 99, well above the 1 to 40 run, so that run can grow up to 98 without
             /// colliding with it.
             /// </summary>
             CorpsSubProtocol_CommonErrorNotice = 99,
        }

       
    }
}
