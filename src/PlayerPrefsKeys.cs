/// <summary>
/// Collects PlayerPrefs key strings as static read-only fields, grouped by topic: sound, music and
/// vibration toggles, the tutorial flag, ad and prize counters, free marbles, reward dates, tip
/// flags, the pro flag, checkpoint level, best score, unlocked ids, cloud user id, total points and
/// the selected and extra marble ids. Some values carry version suffixes; CheckPointLevel_old
/// ("CheckP_v4") sits beside CheckPointLevel ("CheckP_v5") so both stored entries can be reached
/// separately. Changing a string here makes data already saved under the old string unreachable
/// through that field.
/// </summary>
public class PlayerPrefsKeys
{
    public static readonly string LastPicturePath = "LastPicturePath";

    public static readonly string SoundsOn = "SoundsOn";
    public static readonly string MusicOn = "MusicOn";
    public static readonly string VibroOn = "VibroOn";

    public static readonly string ShowTutorial = "ShowTut_v1";

    public static readonly string VideoAdsCounter = "VideoAdsCounter";
    public static readonly string PrizeCounter = "PrizeCounter";

    public static readonly string FreeExtraMarble = "FreeExtraMarble";
    public static readonly string FreeMarble = "FreeMarble";

    public static readonly string DailyPrice_LastDate = "DailyPrice-LastDate";

    public static readonly string VideoReward_Date = "VideoDate";


    public static readonly string Tip_ShowToggle = "TipShowToggle";
    public static readonly string Tip_MarblesList = "TipMarblesList";
    public static readonly string Tip_PlayerCollection = "TipCollection";
    public static readonly string Tip_MarbleFeatures = "TipMarbleFeatures";
    public static readonly string Tip_OfflineMarbleUnlocked = "TipOfflineUnlocked";
    public static readonly string Tip_OfflineEndGame = "TipOfflineEndGame";
    public static readonly string Tip_ExtraMarble = "TipExtraMarble";

    public static readonly string IsProVersion = "IsPro";

    public static readonly string CheckPointLevel_old = "CheckP_v4";
    public static readonly string CheckPointLevel = "CheckP_v5";

    public static readonly string BestScore = "BestScore_int";

    public static readonly string MarbleIdsUlocked = "IdsUlocked";

    public static readonly string CloudUserId = "CloudUserId";

    public static readonly string TotalPoints = "TotalPoints";

    public static readonly string MarbleId = "MarbleId";

    public static readonly string ExtraMarbleA_ID = "ExtraMarbleA_ID";
    public static readonly string ExtraMarbleB_ID = "ExtraMarbleB_ID";
}
