/*
 * Keeps one persistent manager that takes the player through a country and language choice, saves
 * both in obscured prefs, then loads a JSON table of translated strings and opens scene 1. Awake
 * restores saved choices through Initialize, and the panel buttons call SetCountry and
 * SetLanguage, which save the choice and run loadLocalizationText 0.5 seconds later. That
 * coroutine fills localizedText and waits on isReady before loading the scene. GetLocalizedValue
 * then reads the column for the selected language and falls back to a default text, which it
 * records.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[System.Serializable]
public class LocalizationData
{
	/// <summary>
	/// Matches the JSON shape read by JsonUtility, an object holding an items array.
	/// </summary>
	public List<LocalizationItem> items;
}

[System.Serializable]
public class LocalizationItem
{
	public string key;

	public string english;

	public string indonesia;

	public string sriLanka;
}

public class LocalizationManager : MonoBehaviour
{
	public enum Country
	{
		MYS = 0,
		IDN = 1,
		LKA = 2
	}

	[HideInInspector]
	public enum Language
	{
		ENG = 0,
		IND = 1,
		SIN = 2,
		TAM = 3
	}

	/// <summary>
	/// Set by the first Awake; the DynamicMaterials, DynamicSprite and DynamicTexture components
	/// and GetLocalizedValue read it, so this object must wake before they start.
	/// </summary>
	public static LocalizationManager instance;

	[SerializeField]
	private GameObject CountryPanel;

	[SerializeField]
	private GameObject LanguagePanel;

	[SerializeField]
	private GameObject LoadingPanel;

	[Header("Language Pack")]
	[SerializeField]
	private GameObject IndonesiaLanguage;

	[SerializeField]
	private GameObject SinhalaLanguage;

	[SerializeField]
	private GameObject TamilLanguage;

	[HideInInspector]
	public Language SelectedLanguage;

	[HideInInspector]
	public Country SelectedCountry;

	/// <summary>
	/// The stored values are enum names, which Initialize parses back with Enum.Parse.
	/// </summary>
	public static string PrefSelectedContry = "SelectedContry";

	public static string PrefSelectedLanguage = "SelectedLange";

	/// <summary>
	/// Maps each key to its row; it is null until LoadLocalizedText runs, and duplicate keys in the
	/// file make Add throw.
	/// </summary>
	private Dictionary<string, LocalizationItem> localizedText;

	private bool isReady;

	private void Awake()
	{
		// Only the first instance subscribes and initializes; a later copy destroys its own game
		// object.
		if (instance == null)
		{
			SceneManager.sceneLoaded += LoadSceneComplete;
			instance = this;
			Initialize();
		}
		else if (instance != this)
		{
			Object.Destroy(base.gameObject);
		}
		Object.DontDestroyOnLoad(base.gameObject);
		LoggingManager.Instance.Init();
	}

	/// <summary>
	/// Hides the loading panel once the next scene has loaded, then unsubscribes, so only the first
	/// scene load after startup does this.
	/// </summary>
	private void LoadSceneComplete(Scene scene, LoadSceneMode loadSceneMode)
	{
		LoadingPanel.SetActive(value: false);
		SceneManager.sceneLoaded -= LoadSceneComplete;
	}

	public void Initialize()
	{
		string savedCountry = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(PrefSelectedContry, string.Empty);
		string savedLanguage = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(PrefSelectedLanguage, string.Empty);
		if (!string.IsNullOrEmpty(savedCountry))
		{
			// Enum.Parse throws if the saved text is not a Country name.
			SelectedCountry = (Country)System.Enum.Parse(typeof(Country), savedCountry);
			if (!string.IsNullOrEmpty(savedLanguage))
			{
				SelectedLanguage = (Language)System.Enum.Parse(typeof(Language), savedLanguage);
				// With both choices saved, the panels are skipped and loading the strings goes
				// straight on to scene 1.
				loadLocalizationText();
			}
			else
			{
				// A country without a language was saved, so only the language step is shown
				// again, with Indonesia's options as SetCountry leaves them.
				if (SelectedCountry == Country.IDN)
				{
					SinhalaLanguage.SetActive(value: false);
					TamilLanguage.SetActive(value: false);
				}
				CountryPanel.SetActive(value: false);
				LanguagePanel.SetActive(value: true);
			}
		}
		else
		{
			CountryPanel.SetActive(value: true);
		}
	}

	public void SaveCountry()
	{
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(PrefSelectedContry, SelectedCountry.ToString());
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
	}

	public void SaveLanguage()
	{
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(PrefSelectedLanguage, SelectedLanguage.ToString());
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
	}

	/// <summary>
	/// The index comes from the panel button: for example, 1 casts to IDN. An index outside 0 to 2
	/// is still saved but matches no case.
	/// </summary>
	public void SetCountry(int setCountryIndex)
	{
		Country country = (Country)setCountryIndex;
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(PrefSelectedContry, country.ToString());
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
		SelectedCountry = country;
		switch (country)
		{
		case Country.MYS:
		{
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(PrefSelectedLanguage, Language.ENG.ToString());
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
			LoadingPanel.SetActive(value: true);
			// Runs the load 0.5 seconds later, after the loading panel has been shown.
			Invoke("loadLocalizationText", 0.5f);
			break;
		}
		// Indonesia offers a language choice, so only the Sinhala and Tamil options are hidden and
		// the language panel opens; nothing loads until SetLanguage.
		case Country.IDN:
			SinhalaLanguage.SetActive(value: false);
			TamilLanguage.SetActive(value: false);
			CountryPanel.SetActive(value: false);
			LanguagePanel.SetActive(value: true);
			break;
		// Sri Lanka takes Sinhala without showing the language panel.
		case Country.LKA:
		{
			Language selectedLanguage = Language.SIN;
			SelectedLanguage = selectedLanguage;
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(PrefSelectedLanguage, selectedLanguage.ToString());
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
			LoadingPanel.SetActive(value: true);
			Invoke("loadLocalizationText", 0.5f);
			break;
		}
		}
	}

	private void loadLocalizationText()
	{
		// The callback runs once the table is ready and loads scene 1 by build index.
		StartCoroutine(LoadLocalizeCoroutine(delegate
		{
			SceneManager.LoadScene(1);
		}));
	}

	public void SetLanguage(int selectLanguageIndex)
	{
		Language language = (Language)selectLanguageIndex;
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(PrefSelectedLanguage, language.ToString());
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
		SelectedLanguage = language;
		LoadingPanel.SetActive(value: true);
		Invoke("loadLocalizationText", 0.5f);
	}

	public IEnumerator LoadLocalizeCoroutine(UnityAction callback)
	{
		LoadingPanel.SetActive(value: true);
		LoadLocalizedText();
		// LoadLocalizedText runs synchronously and sets isReady on success, so the loop normally
		// exits at once; if it throws, the coroutine stops and the scene never loads.
		while (!isReady)
		{
			yield return new WaitForSeconds(2f);
		}
		callback();
	}

	private Stream GenerateStreamFromString(string s)
	{
		MemoryStream memoryStream = new MemoryStream();
		StreamWriter streamWriter = new StreamWriter(memoryStream);
		streamWriter.Write(s);
		streamWriter.Flush();
		// Rewinds so the reader starts at the first written byte instead of at the end.
		memoryStream.Position = 0L;
		return memoryStream;
	}

	public void LoadLocalizedText()
	{
		// A fresh dictionary on each call drops any defaults that SetDefaultText added earlier.
		localizedText = new Dictionary<string, LocalizationItem>();
		localizedText.Clear();
		// Loads LocalizationFile from a Resources folder; without it the method throws before
		// isReady is set.
		TextAsset textAsset = (TextAsset)Resources.Load("LocalizationFile", typeof(TextAsset));
		if (textAsset == null)
		{
			throw new System.SystemException("error.cfg is missing, download it from API");
		}
		using (StreamReader streamReader = new StreamReader(GenerateStreamFromString(textAsset.text)))
		{
			string json = streamReader.ReadToEnd();
			LocalizationData localizationData = JsonUtility.FromJson<LocalizationData>(json);
			for (int i = 0; i < localizationData.items.Count; i++)
			{
				localizedText.Add(localizationData.items[i].key, localizationData.items[i]);
			}
		}
		isReady = true;
	}

	private void OnApplicationQuit()
	{
		// Nothing was loaded yet when the app quits from the country or language step.
		if (localizedText == null)
		{
			return;
		}
		LocalizationData localizationData = new LocalizationData();
		localizationData.items = new List<LocalizationItem>(localizedText.Values);
		// Writes the current table, including defaults added at runtime, as JSON to the relative
		// path Assets/StreamingAssets/test.txt.
		string contents = JsonUtility.ToJson(localizationData);
		string path = "Assets/StreamingAssets/" + "test.txt";
		StreamWriter streamWriter = new StreamWriter(path);
		streamWriter.WriteLine(contents);
		streamWriter.Close();
	}

	/// <summary>
	/// Needs the table loaded, because ContainsKey throws while localizedText is still null.
	/// Example: for key "play" with SelectedLanguage SIN, the sriLanka cell is returned; if that
	/// cell is empty or the key is missing, defaultText is returned. IND reads indonesia, and ENG
	/// and TAM both read english.
	/// </summary>
	public static string GetLocalizedValue(string key, string defaultText)
	{
		string text = string.Empty;
		if (instance.localizedText.ContainsKey(key))
		{
			switch (instance.SelectedLanguage)
			{
			case Language.IND:
				text = instance.localizedText[key].indonesia;
				break;
			case Language.SIN:
				text = instance.localizedText[key].sriLanka;
				break;
			default:
				text = instance.localizedText[key].english;
				break;
			}
		}
		if (string.IsNullOrEmpty(text))
		{
			// Records the default only for unknown keys; a known key with an empty cell keeps its
			// row unchanged.
			instance.SetDefaultText(key, defaultText);
			text = defaultText;
		}
		return text;
	}

	public void SetDefaultText(string key, string text)
	{
		if (!localizedText.ContainsKey(key))
		{
			LocalizationItem localizationItem = new LocalizationItem();
			localizationItem.key = key;
			localizationItem.english = text;
			localizedText.Add(localizationItem.key, localizationItem);
		}
	}

	/// <summary>
	/// Lets other code poll whether the table has loaded at least once.
	/// </summary>
	public bool GetIsReady()
	{
		return isReady;
	}
}
