// Stand-in for the game's server: the answer to each request, from its records and store data.
using System;
using System.Collections.Generic;
using System.Linq;
using LANRAREX.Classes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MelrevexServer
{
    public sealed partial class GameServer
    {
        /// <summary>
        /// The reply object for a request name, or null when the name is unknown. Requests that
        /// carry a token get "400" for a token no account holds.
        /// </summary>
        private object Answer(string name, Dictionary<string, string> form)
        {
            switch (name)
            {
                case "temp_register":
                    return SignedIn(NewAccount(form));
                case "login":
                    return Login(form, "username", "310");
                case "login_telco":
                    return Login(form, "msisdn", "320");
                case "request_tac":
                    return RequestCode(form);
                case "reset_password":
                    return ResetPassword(form);
                case "subscription_status":
                    return SubscriptionStatus(form);
                case "game_info":
                    return GameInfo();
                case "error":
                    return ErrorReport(form);
                case "store_item":
                    return form.ContainsKey("token") ? WithAccount(form, StoreItem) : StoreItem(null, form);
                case "account_detail":
                    return WithAccount(form, (account, fields) => new AccountDetailJSON { status = "200", description = "OK", data = Details(account) });
                case "update_profile":
                    return WithAccount(form, UpdateProfile);
                case "store_gem":
                    return WithAccount(form, (account, fields) => StoreGem());
                case "purchase_item":
                    return WithAccount(form, PurchaseItem);
                case "login_free_gem":
                    return WithAccount(form, (account, fields) => LoginFreeGem(account));
                case "leaderboard":
                    return WithAccount(form, (account, fields) => Leaderboard(account));
                case "link_account_request":
                    return WithAccount(form, LinkAccountRequest);
                case "link_account":
                    return WithAccount(form, LinkAccount);
                case "lucky_draw":
                    return WithAccount(form, (account, fields) => LuckyDraw(account));
                case "lucky_draw_exchange":
                    return WithAccount(form, ExchangePrize);
                case "trace_action":
                    return WithAccount(form, TraceAction);
                case "retry":
                    return WithAccount(form, Retry);
                case "upload_score":
                    return WithAccount(form, UploadScore);
                case "telco_register":
                    return WithAccount(form, (account, fields) => new TelcoRegisterJSON { status = "331", description = "Insufficient credit." });
                case "purchase_gem_external":
                    return WithAccount(form, (account, fields) => new TransactionJSON { status = "320", description = "Charge failed: insufficient credit." });
                case "receipt_google":
                case "receipt_apple":
                    return WithAccount(form, (account, fields) => new TransactionJSON { status = "301", description = "Receipt not accepted." });
                default:
                    return null;
            }
        }

        private object WithAccount(Dictionary<string, string> form, Func<Account, Dictionary<string, string>, object> handler)
        {
            string token = Field(form, "token");
            Account account = state.accounts.Find(x => x.token == token);
            if (token.Length == 0 || account == null)
            {
                return Generic("400", "Session not found.");
            }

            return handler(account, form);
        }

        private static string Field(Dictionary<string, string> form, string key)
        {
            string value;
            return form.TryGetValue(key, out value) ? value : string.Empty;
        }

        private static GenericJSON Generic(string status, string description)
        {
            return new GenericJSON { status = status, description = description };
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        #region Sign-in

        private Account NewAccount(Dictionary<string, string> form)
        {
            Account account = new Account();
            account.id = state.next_account_id++;
            account.token = Guid.NewGuid().ToString("N");
            account.name = "Player" + account.id;
            account.country = Field(form, "country");
            account.language = Field(form, "language");
            account.gem_balance = store.start_balance;
            foreach (int id in store.default_items)
            {
                account.items.Add(new OwnedItem { id = id });
            }

            state.accounts.Add(account);
            return account;
        }

        private static LoginJSON SignedIn(Account account)
        {
            return new LoginJSON { status = "200", description = "Signed in.", data = new LoginData { name = account.name, name_updated = account.name_updated, token = account.token } };
        }

        /// <summary>
        /// login (username and password) and login_telco (msisdn): the number's account, made on
        /// first sign-in. login's first sign-in sets the number's password; a wrong one is refused
        /// with "310", the status the game reads as a failed login.
        /// </summary>
        private object Login(Dictionary<string, string> form, string key, string missing_status)
        {
            string msisdn = Field(form, key);
            if (msisdn.Length == 0)
            {
                return Generic(missing_status, "Mobile number is required.");
            }

            Account account = state.accounts.Find(x => x.msisdn == msisdn);
            if (account == null)
            {
                account = NewAccount(form);
                account.msisdn = msisdn;
            }

            if (key == "username")
            {
                string password = Field(form, "password");
                if (account.password == null)
                {
                    account.password = password;
                }
                else if (account.password != password)
                {
                    return Generic("310", "Wrong password.");
                }
            }

            return SignedIn(account);
        }

        private void SendTextMessage(string msisdn, string text)
        {
            state.messages.Add(new TextMessage { time = Now(), msisdn = msisdn, text = text });
        }

        private static string NewCode()
        {
            return Random.Shared.Next(100000, 1000000).ToString();
        }

        /// <summary>
        /// request_tac: sends a reset code by SMS to a number that has an account; "311" (account
        /// not found) for any other.
        /// </summary>
        private object RequestCode(Dictionary<string, string> form)
        {
            string msisdn = Field(form, "username");
            Account account = state.accounts.Find(x => msisdn.Length > 0 && x.msisdn == msisdn);
            if (account == null)
            {
                return Generic("311", "Account not found.");
            }

            account.reset_code = NewCode();
            SendTextMessage(msisdn, "Your reset code is " + account.reset_code + ".");
            return Generic("200", "A code was sent to " + msisdn + ".");
        }

        /// <summary>
        /// reset_password: the code request_tac sent (field "tac") sets a new password, sent by SMS;
        /// "401" (invalid code) otherwise.
        /// </summary>
        private object ResetPassword(Dictionary<string, string> form)
        {
            string msisdn = Field(form, "username");
            string code = Field(form, "tac");
            Account account = state.accounts.Find(x => msisdn.Length > 0 && x.msisdn == msisdn);
            if (account == null || account.reset_code != code)
            {
                return Generic("401", "Invalid code.");
            }

            account.reset_code = null;
            account.password = NewCode();
            SendTextMessage(msisdn, "Your new password is " + account.password + ".");
            return Generic("200", "Password reset.");
        }

        private object SubscriptionStatus(Dictionary<string, string> form)
        {
            string msisdn = Field(form, "username");
            Account account = state.accounts.Find(x => msisdn.Length > 0 && x.msisdn == msisdn);
            string status = account == null ? "N" : account.telco_subscription;
            return new CheckXLAccountStatusJSON { status = "200", description = "OK", data = new CheckXLAccountStatus { subscription_status = status } };
        }

        private GetDialogMISDNJSON MsisdnLookup()
        {
            return new GetDialogMISDNJSON { status = "200", result = "OK", description = string.Empty, data = new DialogMSISDN { msisdn = store.phone_msisdn } };
        }

        #endregion

        #region Game and account

        private GameInfoJSON GameInfo()
        {
            GameInfoData data = new GameInfoData();
            data.title = store.title;
            data.android_version = store.android_version;
            data.ios_version = store.ios_version;
            data.appstore_android = Url + "appstore_android";
            data.appstore_ios = Url + "appstore_ios";
            data.url_web = Url + "web";
            data.url_feedback = Url + "feedback";
            data.url_tnc = Url + "tnc";
            data.url_help = Url + "help";
            data.url_unsubscribe = Url + "unsubscribe";
            data.ads = new AdsMenu { menu = new GameInfoAds() };
            data.ads.menu.slide = store.banners.Select(x => new GameInfoSlideAdsData { image = Url + x.image, action = x.action, link = Link(x.link) }).ToList();
            data.ads.menu.popup = store.popups.Select(x => new GameInfoPopupAdsData { image = Url + x.image, action = x.action, is_promo = "N", link = Link(x.link) }).ToList();
            return new GameInfoJSON { status = "200", description = "OK", data = data };
        }

        private string Link(string path)
        {
            return string.IsNullOrEmpty(path) ? string.Empty : Url + path;
        }

        private AccountDetailData Details(Account account)
        {
            AccountDetailData data = new AccountDetailData();
            data.name = account.name;
            data.name_updated = account.name_updated;
            data.gem_balance = account.gem_balance;
            // No request of the game links a facebook account.
            data.link_facebook = "N";
            data.link_google = YesNo(account.google_code);
            data.link_telco = YesNo(account.msisdn);
            data.country = account.country;
            data.language = account.language;
            data.login_gem_timer = GemTimer(account);
            data.login_free_gem = store.daily_gem_amount;
            data.account_item = account.items.Select(ItemOf).ToList();
            data.telco_subscription = account.telco_subscription;
            data.referer_link = string.Empty;
            data.my_score = MyScoreOf(account);
            return data;
        }

        private static string YesNo(string value)
        {
            return string.IsNullOrEmpty(value) ? "N" : "Y";
        }

        private AccountItem ItemOf(OwnedItem owned)
        {
            StoreItem item = store.FindItem(owned.id);
            return new AccountItem { id = owned.id, type = item.category, category = item.category, cooldown = "0", cooldown_cost = "0", quantity_in_account = "1", name = item.name, description = string.Empty };
        }

        private object UpdateProfile(Account account, Dictionary<string, string> form)
        {
            string name = Field(form, "name").Trim();
            if (name.Length == 0)
            {
                return Generic("300", "Please insert your name.");
            }

            if (state.accounts.Exists(x => x != account && string.Equals(x.name, name, StringComparison.OrdinalIgnoreCase)))
            {
                return Generic("310", "Name already exists.");
            }

            account.name = name;
            account.name_updated = "Y";
            account.country = Field(form, "country");
            account.language = Field(form, "language");
            return Generic("200", "Profile updated.");
        }

        private object ErrorReport(Dictionary<string, string> form)
        {
            string json = Field(form, "json");
            if (!IsJson(json))
            {
                return Generic("320", "Invalid JSON.");
            }

            state.reports.Add(new Report { time = Now(), json = json });
            return Generic("200", "Report received.");
        }

        private static bool IsJson(string text)
        {
            try
            {
                JToken.Parse(text);
                return text.Length > 0;
            }
            catch (JsonException)
            {
                return false;
            }
        }

        private object TraceAction(Account account, Dictionary<string, string> form)
        {
            string trace = Field(form, "state");
            if (!IsJson(trace))
            {
                return Generic("320", "Invalid JSON.");
            }

            account.traces.Add(trace);
            return Generic("200", "Traced.");
        }

        #endregion

        #region Store and gems

        private object StoreItem(Account account, Dictionary<string, string> form)
        {
            string category = Field(form, "category");
            List<StoreProductData> list = new List<StoreProductData>();
            foreach (StoreItem item in store.items.Where(x => string.Equals(x.category, category, StringComparison.OrdinalIgnoreCase)))
            {
                bool owned = account != null && account.FindItem(item.id) != null;
                list.Add(new StoreProductData { id = item.id.ToString(), type = item.category, name = item.name, description = string.Empty, purchase_limit = "1", image_url = string.Empty, gem_cost = item.gem_cost.ToString(), quantity_in_account = owned ? "1" : "0" });
            }

            return new StoreItemJSON { status = "200", description = "OK", data = new StoreItemData { store = list } };
        }

        private StoreCreditJSON StoreGem()
        {
            List<StoreCreditEntryData> list = store.gem_packages.Select(x => new StoreCreditEntryData { id = x.id, name = x.name, description = x.top_up + " gems", price = x.price, top_up = x.top_up.ToString(), telco_keword = x.telco_keword, store_id_google = x.store_id_google, store_id_apple = x.store_id_apple, is_promo = "N", image = string.Empty, original_price = x.price, image_url = string.Empty }).ToList();
            return new StoreCreditJSON { status = "200", description = "OK", data = new StoreCreditData { store = list } };
        }

        private object PurchaseItem(Account account, Dictionary<string, string> form)
        {
            int id;
            StoreItem item = int.TryParse(Field(form, "item_id"), out id) ? store.FindItem(id) : null;
            if (item == null)
            {
                return Generic("320", "Item not found.");
            }

            if (account.FindItem(id) != null)
            {
                return Generic("330", "Item already owned.");
            }

            if (account.gem_balance < item.gem_cost)
            {
                return Generic("310", "Not enough gems.");
            }

            account.gem_balance -= item.gem_cost;
            OwnedItem owned = new OwnedItem { id = id };
            account.items.Add(owned);
            return new StorePurchaseJSON { status = "200", description = "Purchased.", data = ItemOf(owned) };
        }

        /// <summary>
        /// Seconds until the daily gems can be claimed again; 0 when they can be now.
        /// </summary>
        private int GemTimer(Account account)
        {
            if (account.daily_gem_time == 0)
            {
                return 0;
            }

            return (int)Math.Max(0, account.daily_gem_time + store.daily_gem_cooldown_seconds - Now());
        }

        private object LoginFreeGem(Account account)
        {
            if (GemTimer(account) > 0)
            {
                return Generic("310", "Daily gems already claimed.");
            }

            account.gem_balance += store.daily_gem_amount;
            account.daily_gem_time = Now();
            return new CreditUpdateJSON { status = "200", description = "Claimed.", data = new CreditUpdateData { gem_balance = account.gem_balance } };
        }

        /// <summary>
        /// The lucky draw is for subscribers; with billing unpaid no account becomes one. A draw
        /// costs lucky_draw_gems and gives a prize from the store data at random.
        /// </summary>
        private object LuckyDraw(Account account)
        {
            if (account.telco_subscription != "A")
            {
                return Generic("320", "The lucky draw is for subscribers only.");
            }

            if (account.gem_balance < store.lucky_draw_gems)
            {
                return Generic("310", "Not enough gems.");
            }

            account.gem_balance -= store.lucky_draw_gems;
            Prize prize = store.prizes[Random.Shared.Next(store.prizes.Count)];
            DrawnPrize drawn = new DrawnPrize { fulfillment_id = state.next_prize_fulfillment_id++, prize_id = prize.id, time = Now() };
            account.prizes.Add(drawn);
            LuckyDrawData data = new LuckyDrawData { prize = prize.id, name = prize.name, prizeName = prize.name, image = Url + prize.image, gem_balance = account.gem_balance, credit_lucky_draw_balance = account.gem_balance / store.lucky_draw_gems, prize_fulfillment_id = drawn.fulfillment_id, has_option = prize.options == null ? "N" : "Y" };
            if (prize.options != null)
            {
                data.option = prize.options.Select(x => new LuckyDrawPrizeClass { prize_id = x.id, prizeName = x.name, image = Url + x.image }).ToList();
            }

            return new LuckyDrawJSON { status = "200", description = "OK", data = data };
        }

        /// <summary>
        /// Exchanges a drawn prize that has options for one of them, once.
        /// </summary>
        private object ExchangePrize(Account account, Dictionary<string, string> form)
        {
            DrawnPrize drawn = account.prizes.Find(x => x.fulfillment_id.ToString() == Field(form, "prize_fulfillment_id"));
            Prize prize = drawn == null ? null : store.prizes.Find(x => x.id == drawn.prize_id);
            Prize option = prize == null || prize.options == null ? null : prize.options.Find(x => x.id.ToString() == Field(form, "exchange_id"));
            if (option == null)
            {
                return Generic("320", "Prize not found.");
            }

            if (drawn.exchanged_option != 0)
            {
                return Generic("321", "Prize already exchanged.");
            }

            drawn.exchanged_option = option.id;
            return Generic("200", "Your " + prize.name + ": " + option.name + ". We will contact you to deliver it.");
        }

        #endregion

        #region Linking

        private static string LinkOf(Account account, string type)
        {
            return type == "google" ? account.google_code : account.msisdn;
        }

        private static void SetLink(Account account, string type, string ticket)
        {
            if (type == "google")
            {
                account.google_code = ticket;
            }
            else
            {
                account.msisdn = ticket;
            }
        }

        /// <summary>
        /// A google link carries the sign-in's code. A telco link takes the number the carrier's
        /// lookup gives: the carrier, not the phone, tells the server the number, and the phone's
        /// msisdn field is a placeholder.
        /// </summary>
        private string TicketOf(Dictionary<string, string> form, string type)
        {
            switch (type)
            {
                case "google":
                    return Field(form, "code");
                case "telco":
                    return store.phone_msisdn;
                default:
                    return string.Empty;
            }
        }

        private object LinkAccountRequest(Account account, Dictionary<string, string> form)
        {
            string type = Field(form, "type");
            string ticket = TicketOf(form, type);
            if (ticket.Length == 0)
            {
                return Generic("310", "Invalid link request.");
            }

            if (LinkOf(account, type) == ticket)
            {
                return Generic("330", "Account already linked.");
            }

            LinkRequest request = new LinkRequest { id = state.next_link_request_id++, account_id = account.id, type = type, ticket = ticket };
            state.link_requests.Add(request);
            bool old_account = state.accounts.Exists(x => x != account && LinkOf(x, type) == ticket);
            return new LinkAccountRequestJSON { status = "200", description = "OK", data = new LinkAccountRequestData { request_id = request.id, has_old_account = old_account ? "Y" : "N" } };
        }

        /// <summary>
        /// Moves the link to this account; an older account holding it loses it.
        /// </summary>
        private object LinkAccount(Account account, Dictionary<string, string> form)
        {
            LinkRequest request = state.link_requests.Find(x => x.id.ToString() == Field(form, "request_id") && x.account_id == account.id);
            if (request == null)
            {
                return Generic("320", "Link request not found.");
            }

            foreach (Account other in state.accounts.Where(x => LinkOf(x, request.type) == request.ticket))
            {
                SetLink(other, request.type, null);
            }

            SetLink(account, request.type, request.ticket);
            state.link_requests.Remove(request);
            return new AccountDetailJSON { status = "200", description = "Linked.", data = Details(account) };
        }

        #endregion

        #region Race

        /// <summary>
        /// Opens the encrypted code and checks its hash against the plain token and device_model
        /// fields and the value the code carries; null when either fails.
        /// </summary>
        private Dictionary<string, string> OpenCode(Dictionary<string, string> form, string field)
        {
            Dictionary<string, string> code = cipher.Open(Field(form, "code"));
            if (code == null || !code.ContainsKey(field))
            {
                return null;
            }

            string hash = ScoreCipher.Hash(Field(form, "token"), code[field], Field(form, "device_model"));
            return Field(code, "hash") == hash ? code : null;
        }

        /// <summary>
        /// A revive costs the stage level times revive_gems_per_level gems.
        /// </summary>
        private object Retry(Account account, Dictionary<string, string> form)
        {
            Dictionary<string, string> code = OpenCode(form, "stage_level");
            int level;
            if (code == null || !int.TryParse(code["stage_level"], out level) || level < 1)
            {
                return Generic("302", "Invalid request code.");
            }

            int cost = level * store.revive_gems_per_level;
            if (account.gem_balance < cost)
            {
                return Generic("310", "Not enough gems.");
            }

            account.gem_balance -= cost;
            return new CreditUpdateJSON { status = "200", description = "Revived.", data = new CreditUpdateData { gem_balance = account.gem_balance } };
        }

        private class ScoreEntry
        {
            public string total_score { get; set; }
            public string stage_level { get; set; }
        }

        /// <summary>
        /// The code carries total, stage_level and item_id; the plain json field must say the same.
        /// </summary>
        private object UploadScore(Account account, Dictionary<string, string> form)
        {
            Dictionary<string, string> code = OpenCode(form, "total");
            int total, level, item;
            if (code == null || !int.TryParse(code["total"], out total) || !int.TryParse(Field(code, "stage_level"), out level) || !int.TryParse(Field(code, "item_id"), out item))
            {
                return Generic("302", "Invalid request code.");
            }

            List<ScoreEntry> entries;
            try
            {
                entries = JsonConvert.DeserializeObject<List<ScoreEntry>>(Field(form, "json"));
            }
            catch (JsonException)
            {
                entries = null;
            }

            if (entries == null || !entries.Exists(x => x.total_score == code["total"] && x.stage_level == code["stage_level"]))
            {
                return Generic("310", "Score does not match.");
            }

            state.scores.Add(new ScoreRecord { account_id = account.id, total = total, stage_level = level, item_id = item, time = Now() });
            ScoreRecord best = Ranking().Find(x => x.account_id == account.id);
            return new UploadScoreJSON { status = "200", description = "Score uploaded.", data = new UploadScoreData { my_rank = Ranking().IndexOf(best) + 1, highscore = best.total.ToString() } };
        }

        /// <summary>
        /// Each account's best score, highest first; an earlier score ranks first on a tie.
        /// </summary>
        private List<ScoreRecord> Ranking()
        {
            return state.scores
                .GroupBy(x => x.account_id)
                .Select(g => g.OrderByDescending(x => x.total).ThenBy(x => x.time).First())
                .OrderByDescending(x => x.total)
                .ThenBy(x => x.time)
                .ToList();
        }

        private const int LeaderboardSize = 50;

        private LeaderboardJSON Leaderboard(Account account)
        {
            List<ScoreRecord> ranking = Ranking();
            List<LeaderboardRankedData> rows = new List<LeaderboardRankedData>();
            for (int i = 0; i < ranking.Count && i < LeaderboardSize; i++)
            {
                Account holder = state.accounts.Find(x => x.id == ranking[i].account_id);
                rows.Add(new LeaderboardRankedData { rank = i + 1, user_id = holder.id.ToString(), name = holder.name, total = ranking[i].total.ToString(), item_id = ranking[i].item_id.ToString(), is_me = holder == account ? "Y" : "N" });
            }

            int mine = ranking.FindIndex(x => x.account_id == account.id);
            LeaderboardPlayerData my_data = null;
            if (mine >= 0)
            {
                my_data = new LeaderboardPlayerData { name = account.name, rank = (mine + 1).ToString(), total = ranking[mine].total.ToString(), item_id = ranking[mine].item_id };
            }

            return new LeaderboardJSON { status = "200", description = "OK", data = new LeaderboardData { leaderboard = rows, my_data = my_data } };
        }

        /// <summary>
        /// The account's rank and best total; rank "0" and total "0" before any score.
        /// </summary>
        private MyScore MyScoreOf(Account account)
        {
            List<ScoreRecord> ranking = Ranking();
            int mine = ranking.FindIndex(x => x.account_id == account.id);
            if (mine < 0)
            {
                return new MyScore { name = account.name, rank = "0", total = "0", item_id = 0 };
            }

            return new MyScore { name = account.name, rank = (mine + 1).ToString(), total = ranking[mine].total.ToString(), item_id = ranking[mine].item_id };
        }

        #endregion
    }
}
