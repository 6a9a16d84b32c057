using System.Collections.Generic;
using LANRAREX.Classes;

/// <summary>
/// The menu's ads, as the server's game info listed them at launch.
/// </summary>
public static class AppVariables
{
    public static List<GameInfoSlideAdsData> CachedBannerAdsURLList = new List<GameInfoSlideAdsData>();
    public static List<GameInfoPopupAdsData> CachedPopupAdsURLList;
}
