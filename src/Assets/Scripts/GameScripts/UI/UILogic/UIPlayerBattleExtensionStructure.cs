/*
 * Plain parameter bundles built only from public fields. They cover teaching step progress,
 * country choice, new-player creation, equipment operations, login channel, hero selection, hero
 * swaps and a set of _yyb_ account fields. Being structs, they copy on assignment. A default
 * instance has zero numeric fields and null strings, so an unset name or device is null rather
 * than empty.
 */
namespace selneRo.GameLogic.UILogic
{
    public struct TeachParam
    {
        public short TeachStep;
        public byte JumpOver;
        public int CostTime;
    }
    public struct stCountryInfoParam
    {
        public int countryID;
        public byte costType;
    }
    public struct stCreatePlayerParam
    {
        public string name;
        public int iconIndex;
        public byte networkType;
        public string device;
        public byte languageType;
        public int countryID;
    }
    public struct stEquipPropParam
    {
        public int opp_type;
        public int hero_instanceID;
        public int equipInstanceID;
    }
    public struct stLoginParam
    {
        public int channel;
    }
    public struct stSelectHeroParam
    {
        public int CharId;
        public int RoleId;
        public int Pos;
    }
    public struct stSwapHeroInfoParam
    {
        public byte swapType;
        public int applyCharID;
        public int dealCharID;
    }
    public struct stYYBUserInfoParam
    {
        public string _yyb_openId;
        public byte _yyb_type;
        public string _yyb_openkey;
        public string _yyb_pay_token;
        public int _isNewPlayer;
        public string _yyb_pf;
        public string _yyb_pfKey;
    }
}
