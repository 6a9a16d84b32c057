/*
 * Declares the shapes of the server's JSON replies as plain classes with public settable
 * properties and public parameterless constructors. Most reply types derive from GenericJSON,
 * which supplies status and description, and add a data property whose type holds the
 * call-specific fields. TransactionJSON, StorePurchaseJSON and StoreItemJSON declare status and
 * description themselves instead. Nested types follow the JSON nesting, for example GameInfoJSON
 * to GameInfoData to AdsMenu to GameInfoAds to the lists of slide and popup entries. Property
 * names keep the server's snake_case keys, and several numeric-looking values are declared as
 * strings.
 */
using System.Collections.Generic;

namespace LANRAREX.Classes
{
    //Generic Response for status and description
    public class GenericJSON
    {
        /// <summary>
        /// These defaults stand until a reply supplies the fields. A reply without status reads as
        /// "999", and one without description reads as "empty", rather than null. Derived classes
        /// keep these defaults because their empty constructors implicitly call this one.
        /// </summary>
        public GenericJSON()
        {
            status = "999";
            description = "empty";
        }
        public string status { get; set; }
        public string description { get; set; }
    }

    //Information of telco register
    public class TelcoRegisterJSON : GenericJSON
    {
        public TelcoRegisterJSON() { }
        public TelcoRegisterData data { get; set; }
    }
    public class TelcoRegisterData
    {
        public TelcoRegisterData() { }
        public string msisdn { get; set; }
    }

    public class LoginJSON : GenericJSON
    {
        public LoginJSON() { }
        public LoginData data { get; set; }
    }
    public class LoginData
    {
        public LoginData() { }
        public string name { get; set; }
        public string name_updated { get; set; }
        public string token { get; set; }
    }

    //AccountDetails JSON Class
    public class AccountDetailJSON : GenericJSON
    {
        public AccountDetailJSON() { }
        public AccountDetailData data { get; set; }
    }

    /// <summary>
    /// gem_balance, login_gem_timer and login_free_gem are ints, while the link_* values,
    /// name_updated and telco_subscription are strings. If the server sends a different JSON type
    /// for one of these, the declared type here has to change with it.
    /// </summary>
    public class AccountDetailData
    {
        public AccountDetailData() { }
        public string name { get; set; }
        public int gem_balance { get; set; }
        public string link_facebook { get; set; }
        public string link_google { get; set; }
        public string link_telco { get; set; }
        public string link_firebase { get; set; }
        public string name_updated { get; set; }
        public string country { get; set; }
        public string language { get; set; }
        public int login_gem_timer { get; set; }
        public int login_free_gem { get; set; }
        public List<AccountItem> account_item { get; set; }
        public string telco_subscription { get; set; }
        public string referer_link { get; set; }
        public MyScore my_score { get; set; }
    }
    /// <summary>
    /// MyScore and LeaderboardPlayerData have the same four members with the same types. Here rank
    /// and total are strings and item_id is an int, while LeaderboardRankedData declares rank as an
    /// int and item_id as a string.
    /// </summary>
    public class MyScore
    {
        public MyScore() { }
        public string name { get; set; }
        public string rank { get; set; }
        public string total { get; set; }
        public int item_id { get; set; }
    }

    /// <summary>
    /// id and last_used are ints, while cooldown, cooldown_cost and quantity_in_account are
    /// strings, so any arithmetic on those three has to parse them first. StorePurchaseJSON reuses
    /// this type for the purchased item.
    /// </summary>
    public class AccountItem
    {
        public AccountItem() { }
        public int id { get; set; }
        public string type { get; set; }
        public string category { get; set; }
        public string cooldown { get; set; }
        public string cooldown_cost { get; set; }
        public string quantity_in_account { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public int last_used { get; set; }
    }
    public class ItemData
    {
        public ItemData() { }
        public string item_id { get; set; }
        public string category { get; set; }
        public string type { get; set; }
        public string name { get; set; }
        public string cost { get; set; }
    }
    /// <summary>
    /// Credit Update Response JSON
    /// </summary>
    public class CreditUpdateJSON : GenericJSON
    {
        public CreditUpdateJSON() { }
        public CreditUpdateData data { get; set; }
    }
    public class CreditUpdateData
    {
        public CreditUpdateData() { }
        public int gem_balance { get; set; }
    }
    /// <summary>
    /// Leaderboard JSON Response
    /// </summary>
    public class LeaderboardJSON : GenericJSON
    {
        public LeaderboardJSON() { }
        public LeaderboardData data { get; set; }
    }
    public class LeaderboardData
    {
        public LeaderboardData() { }
        public List<LeaderboardRankedData> leaderboard { get; set; }
        public LeaderboardPlayerData my_data { get; set; }
    }
    public class LeaderboardPlayerData
    {
        public LeaderboardPlayerData() { }
        public string name { get; set; }
        public string rank { get; set; }
        public string total { get; set; }
        public int item_id { get; set; }
    }
    /// <summary>
    /// is_me is a string rather than a bool, so checks on it compare text.
    /// </summary>
    public class LeaderboardRankedData
    {
        public LeaderboardRankedData() { }
        public int rank { get; set; }
        public string user_id { get; set; }
        public string name { get; set; }
        public string total { get; set; }
        public string item_id { get; set; }
        public string is_me { get; set; }
    }

    //Link Account Request
    public class LinkAccountRequestJSON : GenericJSON
    {
        public LinkAccountRequestJSON() { }
        public LinkAccountRequestData data { get; set; }
    }
    /// <summary>
    /// has_old_account is a string rather than a bool. request_id is an int here, although the
    /// link_account request posts it as a string.
    /// </summary>
    public class LinkAccountRequestData
    {
        public LinkAccountRequestData() { }
        public int request_id { get; set; }
        public string has_old_account { get; set; }
    }

    //Lucky Draw Event
    public class LuckyDrawJSON : GenericJSON
    {
        public LuckyDrawJSON() { }
        public LuckyDrawData data { get; set; }
    }
    /// <summary>
    /// option is a public field rather than a property, the only one in this file.
    /// prize_fulfillment_id is an int, while the exchange request takes that id as a string.
    /// </summary>
    public class LuckyDrawData
    {
        public List<LuckyDrawPrizeClass> option;
        public LuckyDrawData() { }
        public int prize { get; set; }
        public string name { get; set; }
        public string image { get; set; }
        public string message { get; set; }
        public string prizeName { get; set; }
        public int credit_lucky_draw_balance { get; set; }
        public int gem_balance { get; set; }
        public int credit_balance { get; set; }
        public int prize_fulfillment_id { get; set; }
        public string has_option { get; set; }
    }

    public class LuckyDrawPrizeClass
    {
        public LuckyDrawPrizeClass() { }
        public int prize_id { get; set; }
        public string message { get; set; }
        public string prizeName { get; set; }
        public string image { get; set; }
    }

    //Store JSON Class
    public class StoreCreditJSON : GenericJSON
    {
        public StoreCreditJSON() { }
        public StoreCreditData data { get; set; }
    }
    public class StoreCreditData
    {
        public StoreCreditData() { }
        public List<StoreCreditEntryData> store { get; set; }
    }
    /// <summary>
    /// price, top_up and original_price are strings. Each entry carries separate store ids for
    /// Google and Apple, so one entry serves both platforms.
    /// </summary>
    public class StoreCreditEntryData
    {
        public StoreCreditEntryData() { }
        public int id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string price { get; set; }
        public string top_up { get; set; }
        public string telco_keword { get; set; }
        public string store_id_google { get; set; }
        public string store_id_apple { get; set; }
        public string is_promo { get; set; }
        public string image { get; set; }
        public string original_price { get; set; }
        public string image_url { get; set; }
    }
    public class GameInfoJSON : GenericJSON
    {
        public GameInfoJSON() { }
        public GameInfoData data { get; set; }
    }
    /// <summary>
    /// Version and store link values are all strings. The slide and popup lists are reached through
    /// ads and then menu, so a reply without ads leaves ads null and both lists out of reach.
    /// </summary>
    public class GameInfoData
    {
        public GameInfoData() { }
        public string title { get; set; }
        public string appstore_android { get; set; }
        public string android_version { get; set; }
        public string appstore_ios { get; set; }
        public string ios_version { get; set; }
        public string url_web { get; set; }
        public string url_feedback { get; set; }
        public string url_tnc { get; set; }
        public string url_help { get; set; }
        public string url_unsubscribe { get; set; }
        public AdsMenu ads { get; set; }
    }
    public class AdsMenu
    {
        public AdsMenu() { }
        public GameInfoAds menu { get; set; }
    }
    public class GameInfoAds
    {
        public GameInfoAds() { }
        public List<GameInfoSlideAdsData> slide { get; set; }
        public List<GameInfoPopupAdsData> popup { get; set; }
    }
    public class GameInfoSlideAdsData
    {
        public GameInfoSlideAdsData() { }
        public string image { get; set; }
        public string action { get; set; }
        public string link { get; set; }
    }
    public class GameInfoPopupAdsData
    {
        public GameInfoPopupAdsData() { }
        public string image { get; set; }
        public string action { get; set; }
        public string is_promo { get; set; }
        public string link { get; set; }
    }

    /// <summary>
    /// Since this class does not derive from GenericJSON, a missing status reads as null here
    /// rather than "999". The same holds for StorePurchaseJSON and StoreItemJSON.
    /// </summary>
    [System.Serializable]
    public class TransactionJSON
    {
        public TransactionJSON() { }
        public string status { get; set; }
        public string description { get; set; }
        public TransactionData data { get; set; }
    }
    public class TransactionData
    {
        public TransactionData() { }
        public string top_up { get; set; }
        public int gem_balance { get; set; }
    }

    public class StorePurchaseJSON
    {
        public StorePurchaseJSON() { }
        public string status { get; set; }
        public string description { get; set; }
        public AccountItem data { get; set; }
    }

    public class StoreItemJSON
    {
        public StoreItemJSON() { }
        public string status { get; set; }
        public string description { get; set; }
        public StoreItemData data { get; set; }
    }

    /// <summary>
    /// Entries in store are StoreProductData, not the StoreCreditEntryData used by the credit store
    /// reply.
    /// </summary>
    public class StoreItemData
    {
        public StoreItemData() { }
        public List<StoreProductData> store { get; set; }
    }
}
