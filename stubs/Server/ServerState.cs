// Stand-in for the game's server: its records (accounts, scores, link requests, reports, text messages), kept in a JSON file.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace MelrevexServer
{
    public class ServerState
    {
        public int next_account_id { get; set; } = 1;
        public int next_link_request_id { get; set; } = 1;
        public int next_prize_fulfillment_id { get; set; } = 1;
        public List<Account> accounts { get; set; } = new List<Account>();
        public List<ScoreRecord> scores { get; set; } = new List<ScoreRecord>();
        public List<LinkRequest> link_requests { get; set; } = new List<LinkRequest>();
        public List<Report> reports { get; set; } = new List<Report>();
        /// <summary>
        /// The SMS the carrier would deliver to a number: reset codes and new passwords.
        /// </summary>
        public List<TextMessage> messages { get; set; } = new List<TextMessage>();

        public static ServerState Load(string path)
        {
            if (!File.Exists(path))
            {
                return new ServerState();
            }

            return JsonConvert.DeserializeObject<ServerState>(File.ReadAllText(path));
        }

        public void Save(string path)
        {
            string temp = path + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(this, Formatting.Indented));
            File.Move(temp, path, true);
        }
    }

    public class Account
    {
        public int id { get; set; }
        public string token { get; set; }
        public string name { get; set; }
        public string name_updated { get; set; } = "N";
        public string country { get; set; }
        public string language { get; set; }
        public int gem_balance { get; set; }
        public List<OwnedItem> items { get; set; } = new List<OwnedItem>();
        public string telco_subscription { get; set; } = "N";
        /// <summary>
        /// Unix seconds of the last daily gem claim; 0 when never claimed.
        /// </summary>
        public long daily_gem_time { get; set; }
        public string msisdn { get; set; }
        /// <summary>
        /// The number's password for the Indonesian sign-in; set by its first sign-in.
        /// </summary>
        public string password { get; set; }
        /// <summary>
        /// The last code request_tac sent to the number; null once used.
        /// </summary>
        public string reset_code { get; set; }
        public string google_code { get; set; }
        public List<string> traces { get; set; } = new List<string>();
        public List<DrawnPrize> prizes { get; set; } = new List<DrawnPrize>();

        public OwnedItem FindItem(int item_id)
        {
            return items.Find(x => x.id == item_id);
        }
    }

    public class OwnedItem
    {
        public int id { get; set; }
    }

    public class DrawnPrize
    {
        public int fulfillment_id { get; set; }
        public int prize_id { get; set; }
        /// <summary>
        /// The option the prize was exchanged for; 0 until then.
        /// </summary>
        public int exchanged_option { get; set; }
        public long time { get; set; }
    }

    public class ScoreRecord
    {
        public int account_id { get; set; }
        public int total { get; set; }
        public int stage_level { get; set; }
        public int item_id { get; set; }
        public long time { get; set; }
    }

    public class LinkRequest
    {
        public int id { get; set; }
        public int account_id { get; set; }
        public string type { get; set; }
        public string ticket { get; set; }
    }

    public class Report
    {
        public long time { get; set; }
        public string json { get; set; }
    }

    public class TextMessage
    {
        public long time { get; set; }
        public string msisdn { get; set; }
        public string text { get; set; }
    }
}
