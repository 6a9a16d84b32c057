// Stand-in for the game's server: the store data it reads from store.json (the data folder's, else the one beside it).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace MelrevexServer
{
    public class StoreData
    {
        public string title { get; set; }
        /// <summary>
        /// The latest versions in the stores; an older game asks for an update.
        /// </summary>
        public string android_version { get; set; }
        public string ios_version { get; set; }
        public int start_balance { get; set; }
        public int daily_gem_amount { get; set; }
        public int daily_gem_cooldown_seconds { get; set; }
        public int revive_gems_per_level { get; set; }
        public int lucky_draw_gems { get; set; }
        public List<Prize> prizes { get; set; }
        public string phone_msisdn { get; set; }
        public List<int> default_items { get; set; }
        public List<StoreItem> items { get; set; }
        public List<GemPackage> gem_packages { get; set; }
        public List<AdEntry> banners { get; set; }
        public List<AdEntry> popups { get; set; }
        public Dictionary<string, string> pages { get; set; }

        public static StoreData Load(string path)
        {
            return JsonConvert.DeserializeObject<StoreData>(File.ReadAllText(path));
        }

        public StoreItem FindItem(int id)
        {
            return items.Find(x => x.id == id);
        }
    }

    public class StoreItem
    {
        public int id { get; set; }
        public string category { get; set; }
        public string name { get; set; }
        public int gem_cost { get; set; }
    }

    /// <summary>
    /// A lucky draw prize; a prize with options is exchanged for one of them.
    /// </summary>
    public class Prize
    {
        public int id { get; set; }
        public string name { get; set; }
        public string image { get; set; }
        public List<Prize> options { get; set; }
    }

    public class GemPackage
    {
        public int id { get; set; }
        public string name { get; set; }
        public string price { get; set; }
        public int top_up { get; set; }
        public string store_id_google { get; set; }
        public string store_id_apple { get; set; }
        public string telco_keword { get; set; }
    }

    /// <summary>
    /// A menu banner or popup; image and link are paths on this server.
    /// </summary>
    public class AdEntry
    {
        public string image { get; set; }
        public string action { get; set; }
        public string link { get; set; }
    }
}
