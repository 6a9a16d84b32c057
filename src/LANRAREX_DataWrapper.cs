/*
 * Holds the serialized settings for one country's telco-run service: server endpoints, game ID,
 * terms link, charge keyword and a list of per-telco assets. It also holds store product lists and
 * the player's inventory, which are filled at runtime. The contest-telco getters search the telco
 * asset list for the entry whose type equals ContestTelco, and each falls back to its own default
 * when no entry matches. SetupStore and SetupUserInventory must run before the store and inventory
 * getters are read.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRAREX.Classes;
using LANRAREX.Purchasing;
using System;

/// <summary>
/// Pairs a country with a sprite; the texture and material classes below follow the same shape for
/// their asset types.
/// </summary>
[System.Serializable]
public class SpriteData
{
    public LocalizationManager.Country country;
    public Sprite sprite;
}

[System.Serializable]
public class TextureData
{
    public LocalizationManager.Country country;
    public Texture texture;
}

[System.Serializable]
public class MaterialData
{
    public LocalizationManager.Country country;
    public Material material;
}

[Serializable]
public class LANRAREX_DataWrapper
{
    #region Server URL

    [SerializeField] public LocalizationManager.Country country;
    [SerializeField] public TELCO_TYPE ContestTelco;                // The MNO that service the game

    /// <summary>
    /// Per-telco settings set in the inspector and read only through getters; the outer class's
    /// lookup properties match entries on TelcoType against ContestTelco.
    /// </summary>
    [Serializable]
    private class TelcoAsset
    {
        [SerializeField] private TELCO_TYPE TelcoType;
        [SerializeField] private Sprite TelcoLogo;
        [SerializeField] private string NonTelcoUserRedirectLink;
        [SerializeField] private string ServiceName;
        [SerializeField] private List<string> ServiceMessage;
        [SerializeField] private string ServerURL;                          // Sever endpoint
        [SerializeField] private string MSISDNServerURL;                          // Sever endpoint
        [SerializeField] private string TermsAndConditionsLink;             // Term & Condition URL


        public TELCO_TYPE GetTelcoType
        {
            get
            {
                return TelcoType;
            }
        }

        public Sprite GetTelcoLogo
        {
            get
            {
                return TelcoLogo;
            }
        }


        public string GetRedirectLink
        {
            get
            {
                return NonTelcoUserRedirectLink;
            }
        }

        public string GetServiceName
        {
            get
            {
                return ServiceName;
            }
        }

        public List<string> GetServiceMessage
        {
            get
            {
                return ServiceMessage;
            }
        }
    }
    #endregion
    #region SERVER DETAILS
    /// <summary>
    /// Uses enum equality, so it is true only when the given type is exactly ContestTelco.
    /// </summary>
    public bool IsContestTelco(TELCO_TYPE current_api_type)
    {
        return current_api_type.Equals(ContestTelco);
    }
    public string GetContestTelconame
    {
        // Returns the enum member's name as written in code, not a display label.
        get { return ContestTelco.ToString(); }
    }
    /// <summary>
    /// Top-level values for the whole wrapper, separate from the same-named fields inside each
    /// TelcoAsset; the Current... methods return these.
    /// </summary>
    [SerializeField]private string ServerURL;
    [SerializeField] private string MSISDNServerURL;
    [SerializeField] private string GameID;

    [SerializeField] private string TermsAndConditionsLink;
    [SerializeField] private string WapChargeKeyword;

    [SerializeField] private List<TelcoAsset> TelcoAssets;

    public string GetWapChargeKeyword()
    {
        return WapChargeKeyword;
    }
    public string CurrentServerURL()
    {
        return ServerURL;
    }

    public string CurrentMSISDNServerURL()
    {
        return MSISDNServerURL;
    }

    public string CurrentGameID()
    {
        return GameID;
    }

    public string CurrentTnCLink()
    {
        return TermsAndConditionsLink;
    }

    public Sprite GetContestTelcoLogo
    {
        get
        {
            // Falls back to a newly created Sprite instead of null when no asset matches
            // ContestTelco.
            Sprite default_sprite = new Sprite();

            // The break makes the first matching entry win, so later entries with the same telco
            // type are ignored.
            foreach (TelcoAsset telco_asset in TelcoAssets)
            {
                if (telco_asset.GetTelcoType.Equals(ContestTelco))
                {
                    default_sprite = telco_asset.GetTelcoLogo;
                    break;
                }
            }
            return default_sprite;
        }
    }

    public string GetRedirectLink
    {
        get
        {
            // This fallback link is returned when no asset matches ContestTelco.
            string default_string = "www.google.com";

            foreach (TelcoAsset telco_asset in TelcoAssets)
            {
                if (telco_asset.GetTelcoType.Equals(ContestTelco))
                {
                    default_string = telco_asset.GetRedirectLink;
                    break;
                }
            }
            return default_string;
        }
    }

    public string GetServiceName
    {
        get
        {
            // Returns an empty string when no asset matches.
            string default_string = string.Empty;

            foreach (TelcoAsset telco_asset in TelcoAssets)
            {
                if (telco_asset.GetTelcoType.Equals(ContestTelco))
                {
                    default_string = telco_asset.GetServiceName;
                    break;
                }
            }
            return default_string;
        }
    }

    public List<string> GetServiceMessage
    {
        get
        {
            // The fallback is a one-element list holding an empty string, so reading element 0
            // gives "" rather than failing. A match returns the asset's own list instance, so a
            // caller that edits it changes the stored data.
            List<string> default_list = new List<string>() { string.Empty };

            foreach (TelcoAsset telco_asset in TelcoAssets)
            {
                if (telco_asset.GetTelcoType.Equals(ContestTelco))
                {
                    default_list = telco_asset.GetServiceMessage;
                    break;
                }
            }
            return default_list;
        }
    }

    /// <summary>
    /// Write-only; replaces the top-level terms link that CurrentTnCLink returns and leaves the
    /// per-telco links unchanged.
    /// </summary>
    public string SetTnCLink
    {
        set
        {
            TermsAndConditionsLink = value;
        }
    }
    #endregion

    #region STORE

    /// <summary>
    /// Keyed by category, with one product list per category; entries come from SetupStore at
    /// runtime.
    /// </summary>
    [SerializeField] private Dictionary<ProductCategory, List<StoreProductData>> StoreDataReference = new Dictionary<ProductCategory, List<StoreProductData>>();

    public void SetupStore(ProductCategory product_category, List<StoreProductData> store_product_data)
    {
        // Assigning through the indexer replaces any list already stored for the category instead
        // of throwing on a duplicate key.
        StoreDataReference[product_category] = store_product_data;
    }

    public List<StoreProductData> GetProductDataList(ProductCategory product_category)
    {
        // The indexer throws KeyNotFoundException if SetupStore was never called for this
        // category.
        return StoreDataReference[product_category];
    }

    #endregion

    #region INVENTORY

    [SerializeField] private List<AccountItem> PlayerAssets = new List<AccountItem>();

    public void SetupUserInventory(List<AccountItem> player_inventory)
    {
        Debug.Log("%%%%%% &&& 1 ");
        // Keeps the caller's list reference, so later changes to that list show through
        // GetUserInventory.
        PlayerAssets = player_inventory;
    }

    public List<AccountItem> GetUserInventory
    {
        get
        {
            return PlayerAssets;
        }

    }

    #endregion
}
