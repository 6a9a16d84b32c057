/*
 * Localizes a UI label by key on start and again whenever the SDK reports a language change, and
 * works with either a TextMeshPro or a legacy Text component on the same object. When a localized
 * string contains one specific telco name, ChangeTelco swaps it for the name that belongs to the
 * selected country. Start registers the component with MelrevexSDK.instance so that ChangeLanguage
 * runs on later language switches.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Text.RegularExpressions;

public class LocalizationText : MonoBehaviour, MelrevexSDK.ChangeLanguage
{
    [SerializeField]
    private string key;

    void Start()
    {
        // TextMeshPro takes priority; the legacy Text path runs only when no TextMeshProUGUI is
        // attached.
        TextMeshProUGUI tmpText = GetComponent<TextMeshProUGUI>();

        if (tmpText == null)
        {
            Text text = GetComponent<Text>();

            // The label's current text is passed as the fallback value for the key lookup.
            string original = text.text;

            string localized = LocalizationManager.GetLocalizedValue(key, original);

            // Lower-casing makes the check case-insensitive, matching the IgnoreCase replacement
            // in ChangeTelco.
            if (localized.ToLower().Contains("celcom"))
            {
                localized = ChangeTelco(localized);
            }

            text.text = localized;
        }
        else
        {
            string original = tmpText.text;
            string localized = LocalizationManager.GetLocalizedValue(key, original);

            if (localized.ToLower().Contains("celcom"))
            {
                localized = ChangeTelco(localized);
            }

            tmpText.text = localized;
        }

        // Registration comes after the first localization, so later language switches reach
        // ChangeLanguage.
        MelrevexSDK.instance.AddLanguageChangeInterface(this);
    }

    /// <summary>
    /// Only two countries get a replacement name; for any other selected country the text comes
    /// back unchanged.
    /// </summary>
    private string ChangeTelco(string content)
    {
        switch (LocalizationManager.instance.SelectedCountry)
        {
            case LocalizationManager.Country.IDN:
                return Regex.Replace(content, "Celcom", "XL", RegexOptions.IgnoreCase);
            case LocalizationManager.Country.LKA:
                return Regex.Replace(content, "Celcom", "Dialog", RegexOptions.IgnoreCase);
            default:
                return content;
        }
    }

    /// <summary>
    /// Repeats Start's steps without registering again; the label's current text, which may already
    /// be localized, becomes the fallback.
    /// </summary>
    public void ChangeLanguage()
    {
        TextMeshProUGUI tmpText = GetComponent<TextMeshProUGUI>();

        if (tmpText == null)
        {
            Text text = GetComponent<Text>();

            string original = text.text;

            string localized = LocalizationManager.GetLocalizedValue(key, original);

            if (localized.ToLower().Contains("celcom"))
            {
                localized = ChangeTelco(localized);
            }

            text.text = localized;
        }
        else
        {
            string original = tmpText.text;
            string localized = LocalizationManager.GetLocalizedValue(key, original);

            if (localized.ToLower().Contains("celcom"))
            {
                localized = ChangeTelco(localized);
            }

            tmpText.text = localized;
        }
    }
}
