using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// Melrevex's own services: texts that follow a language change, and the game's checksum.
/// </summary>
public class MelrevexSDK
{
    public interface ChangeLanguage
    {
        void ChangeLanguage();
    }

    public static readonly MelrevexSDK instance = new MelrevexSDK();

    private readonly List<ChangeLanguage> change_language_list = new List<ChangeLanguage>();

    public void AddLanguageChangeInterface(ChangeLanguage change_language)
    {
        change_language_list.Add(change_language);
    }

    public void RefreshLanguage()
    {
        // Texts of scenes already unloaded are dropped first.
        change_language_list.RemoveAll(change_language => change_language is UnityEngine.Object unity_object && unity_object == null);
        foreach (ChangeLanguage change_language in change_language_list)
            change_language.ChangeLanguage();
    }

    /// <summary>
    /// Hands over the SHA-256 of the game's own assembly file as hex digits.
    /// </summary>
    public static void GetChecksum(Action<string> checksum_callback, bool upper_case)
    {
        string checksum = Convert.ToHexString(SHA256.HashData(File.ReadAllBytes(typeof(MelrevexSDK).Assembly.Location)));
        checksum_callback(upper_case ? checksum : checksum.ToLowerInvariant());
    }
}
