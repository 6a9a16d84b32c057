using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.OpenSsl;
using MelrevexException;
using LANRAREX.Purchasing;
using LANRAREX.Utilities;
using LANRAREX.Audio;
using static LANRAREX.Unity.Game;
using UnityEngine;
using BGMList = System.Collections.Generic.List<LANRAREX.Classes.LANRAREX_BGM>;
using SFXList = System.Collections.Generic.List<LANRAREX.Classes.LANRAREX_SFX>;
using Random = UnityEngine.Random;
using Newtonsoft.Json;
using UnityEngine.Networking;
using UnityEngine.Events;
using UnityEngine.Purchasing;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace LANRAREX.Classes
{
    //API JSON class
    //Store class
    public class StoreProductData
    {
        public string id { get; set; }
        public string type { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string purchase_limit { get; set; }
        public string image_url { get; set; }
        public string gem_cost { get; set; }
        public string quantity_in_account { get; set; }
    }

    public class Hero
    {
        public List<Plane> PLANE { get; set; }
        public List<Skin> SKIN { get; set; }
    }
    public class Plane
    {
        public string item_id { get; set; }
        public string name { get; set; }
        public string cost { get; set; }
    }
    public class Skin
    {
        public string item_id { get; set; }
        public string name { get; set; }
        public string cost { get; set; }

    }

    public class POWERUP
    {
        public List<Missle> MISSLE { get; set; }
    }

    public class Missle
    {
        public string item_id { get; set; }
        public string name { get; set; }
        public string cost { get; set; }
    }
    //---
    public class LevelInfoJSON
    {
        public string status { get; set; }
        public string description { get; set; }
        public LevelInfoData data { get; set; }
    }
    public class LevelInfoData
    {
        public int credit { get; set; }
        public string retry_credit { get; set; }
        public string last_level { get; set; }
        public string show_Subscribe { get; set; }

    }

    public class UploadScoreJSON
    {
        public string status { get; set; }
        public string description { get; set; }
        public UploadScoreData data { get; set; }
    }

    public class UploadScoreData
    {
        public int my_rank { get; set; }
        public string highscore { get; set; }
    }

    public class CheckXLAccountStatusJSON : GenericJSON
    {
        public CheckXLAccountStatus data { get; set; }
    }

    public class CheckXLAccountStatus
    {
        public string subscription_status { get; set; }
    }

    public class GetDialogMISDNJSON
    {
        public string status { get; set; } // "OK"
        public string result { get; set; } // "OK"
        public string description { get; set; } // ""
        public DialogMSISDN data { get; set; }
    }

    public class DialogMSISDN
    {
        public string msisdn { get; set; }
    }

    public class LANRAREX_WWWForm
    {
        private WWWForm form;

        private LANRAREX_WWWForm()
        {

        }

        public LANRAREX_WWWForm(bool attach_default_data, bool skipLocalize = false)
        {
            form = new WWWForm();

            if (!skipLocalize)
            {
                form.AddField("country", LocalizationManager.instance.SelectedCountry.ToString());
                form.AddField("language", LocalizationManager.instance.SelectedLanguage.ToString());
            }

            try
            {
                if (attach_default_data)
                    form.AddField("device_model", UltimateGameManager.instance.GetDeviceModel());
            }
            catch (Exception e)
            {
                ExceptionUtils.Instance.LogPrintErrorMessage(e);
            }
        }

        public LANRAREX_WWWForm(bool attach_default_data, WWWForm set_form)
        {
            try
            {
                form = set_form;
                if (attach_default_data)
                    form.AddField("device_model", UltimateGameManager.instance.GetDeviceModel());
            }
            catch (Exception e)
            {
                ExceptionUtils.Instance.LogPrintErrorMessage(e);
            }
        }

        public LANRAREX_WWWForm AttachToken()
        {
            try
            {
                form.AddField("token", ObscuredPrefs.GetString("TOKEN"));
            }
            catch (Exception e)
            {
                ExceptionUtils.Instance.LogPrintErrorMessage(e);
            }
            return this;
        }

        public WWWForm GetForm() { return form; }
    }

    public class LANRAREX_Analytics : LANRAREX_Base
    {
        protected override bool Setup() { return true; }

        public void HackPulse()
        {
            ObscuredPrefs.SetBool("HackPulsed", true);
            ObscuredPrefs.Save();
        }
        
        public void DispatchHit() {}
    }
}

public abstract class LANRAREX_AnalyticsForms
{

}

namespace LANRAREX.Classes
{
    public class LANRAREX_AnalyticsModule : LANRAREX_Analytics { }

    public class LANRAREX_Audio : LANRAREX_Base
    {
        [SerializeField] private Transform Channels;
        [SerializeField] private ObscuredFloat MinBGMVolume = 0;
        [SerializeField] private ObscuredFloat MaxBGMVolume = 0;
        [SerializeField] private ObscuredFloat BGMVolumeMultiplier = 0;
        [SerializeField] private AudioSource BGMChannel;
        [SerializeField] private BGMList BGM_List;
        [SerializeField] private SFXList SFX_List;
        [SerializeField] private List<BGM> Playlist;
        [SerializeField] private AudioListener AttachedAudioListener;

        private ObscuredBool playlist_active = false;
        private ObscuredBool shuffle = false;
        private ObscuredInt start_index = 0;
        private Dictionary<BGM, AudioClip> BGM_Reference = new Dictionary<BGM, AudioClip>();
        private Dictionary<SFX, AudioClip> SFX_Reference = new Dictionary<SFX, AudioClip>();
        private Coroutine fade_routine;

        protected override bool Setup()
        {
            foreach (LANRAREX_BGM bgm in BGM_List)
                BGM_Reference[bgm.type] = bgm.asset;

            foreach (LANRAREX_SFX sfx in SFX_List)
                SFX_Reference[sfx.type] = sfx.asset;

            if (ObscuredPrefs.HasKey("BGM"))
                ToggleBGM(ObscuredPrefs.GetBool("BGM"));
            else
                ObscuredPrefs.SetBool("BGM", ObscuredPrefs.GetBool("BGM", true));


            if (ObscuredPrefs.HasKey("SFX"))
                ToggleSFX(ObscuredPrefs.GetBool("SFX"));
            else
                ObscuredPrefs.SetBool("SFX", ObscuredPrefs.GetBool("SFX", true));

            ObscuredPrefs.Save();

            PlayBGM(BGM.MENU);
            return true;
        }

        public void PlayBGM(BGM bgm)
        {
            BGMChannel.clip = BGM_Reference[bgm];
            BGMChannel.Play();
        }

        public void ToggleBGM(bool toggle)
        {
            BGMChannel.mute = !toggle;

            ObscuredPrefs.SetBool("BGM", toggle);
            ObscuredPrefs.Save();
        }

        void TogglePlaylist(bool toggle)
        {
            if (!toggle.Equals((bool) playlist_active))
            {
                LANRAREX.Unity.Game.Manager.Log("Starting playlist!");
                playlist_active = toggle;
                if (playlist_active)
                    StartCoroutine(PlaylistRoutine());
            }
        }

        IEnumerator PlaylistRoutine()
        {
            var random_song = Random.Range(0, Playlist.Count);

            LANRAREX.Unity.Game.Manager.Log("Starting playlist routine!");
            while (playlist_active)
            {
                LANRAREX.Unity.Game.Manager.Log("Randoming [" + Playlist[random_song].ToString() + "]");
                var song_index = (int) start_index;

                BGMChannel.clip = BGM_Reference[Playlist[random_song]];
                BGMChannel.volume = MinBGMVolume * BGMVolumeMultiplier;
                BGMChannel.Play();

                float fade_time = Time.realtimeSinceStartup + BGM_Reference[Playlist[random_song]].length - 2;

                //Fade IN
                Fade(FadeMode.FADEIN, 2, BGMChannel);
                while (Time.realtimeSinceStartup < fade_time)
                {
                    if (playlist_active)
                        yield return null;
                    else
                        break;
                }
                //---

                fade_time = Time.realtimeSinceStartup + 2;

                //Fade OUT
                Fade(FadeMode.FADEOUT, 2, BGMChannel);
                while (Time.realtimeSinceStartup < fade_time)
                {
                    if (playlist_active)
                        yield return null;
                    else
                        break;
                }
                //---

                random_song = Random.Range(0, Playlist.Count);
            }

            BGMChannel.Stop();
        }

        void Fade(FadeMode fade_mode, float delay, AudioSource audio_source)
        {
            if (null != fade_routine)
            {
                StopCoroutine(fade_routine);
                fade_routine = null;
            }

            fade_routine = StartCoroutine(FadeRoutine(fade_mode, delay, audio_source));
        }

        IEnumerator FadeRoutine(FadeMode fade_mode, float delay, AudioSource audio_source)
        {
            yield return true;

            float time = Time.realtimeSinceStartup + delay;

            while (Time.realtimeSinceStartup < time)
            {
                audio_source.volume += fade_mode == FadeMode.FADEIN
                    ? 1 / delay * Time.unscaledDeltaTime
                    : -1 / delay * Time.unscaledDeltaTime;
                if (null == fade_routine)
                    yield break;
                yield return null;
            }

            fade_routine = null;
        }

        public void ToggleSFX(bool toggle)
        {
            foreach (var audio_source in Channels.GetComponentsInChildren<AudioSource>())
            {
                audio_source.mute = !toggle;
            }
            ObscuredPrefs.SetBool("SFX", toggle);
            ObscuredPrefs.Save();
        }

        public void PlaySFX(SFX sfx)
        {
            foreach (var audio_source in Channels.GetComponentsInChildren<AudioSource>())
            {
                if (audio_source.isPlaying) continue;
                audio_source.clip = SFX_Reference[sfx];
                audio_source.Play();
                break;
            }
        }

        public void ToggleListener(bool toggle)
        {
            AttachedAudioListener.enabled = toggle;
        }
    }

    public class LANRAREX_AudioModule : LANRAREX_Audio { }

    [Serializable]
    public class LANRAREX_BGM
    {
        public BGM type;
        public AudioClip asset;
    }

    [Serializable]
    public class LANRAREX_SFX
    {
        public SFX type;
        public AudioClip asset;
    }
}

namespace LANRAREX.Classes
{
    public class LANRAREX_Cryptography : LANRAREX_Base
    {
        [DllImport("__Internal")]
        private static extern string Encrypt(string message, string publicKey);

        public static string Pref_Version = "version";
        public static string Pref_code = "code";

        private AsymmetricKeyParameter public_key;

        public string zipstring = string.Empty;

        public string buzzstring = string.Empty;

        private string DirectoryPath() => (Application.persistentDataPath + "/");

        private byte[] ConvertFromBase64String(string input) =>
            Convert.FromBase64String(input.Replace("-", "+").Replace("_", "/"));

        private string ConvertToHash256(string value)
        {
            var sb = new StringBuilder();
            using (var hash = System.Security.Cryptography.SHA256.Create())
            {
                var result = hash.ComputeHash(Encoding.UTF8.GetBytes(value));

                foreach (var hash_byte in result)
                {
                    sb.Append(hash_byte.ToString("x2"));
                }
            }

            return sb.ToString();
        }

        private string StripForHashing(string form_data)
        {
            var stripped_data = string.Empty;
            var items = form_data.Split('&').Select(x => x.Split('='));
            foreach (var item in items)
                stripped_data += item[1];
            return stripped_data;
        }

        public void SetupEncryption()
        {
            var txt = (TextAsset) Resources.Load("error", typeof(TextAsset));
            if (null == txt)
            {
                throw new SystemException("error.cfg is missing, download it from API");
            }

            using (var file_stream = new StreamReader(GenerateStreamFromString(txt.text)))
            {
                string publicKey = file_stream.ReadToEnd();

                if (publicKey.Contains("-----"))
                {
                    publicKey = publicKey.Split(new[] {"-----"}, StringSplitOptions.RemoveEmptyEntries)[1]
                        .Replace("\n", string.Empty);
                }

                buzzstring = publicKey.Replace("\n", string.Empty);

                public_key = ReadPublicKey(file_stream);
            }
        }

        private Stream GenerateStreamFromString(string s)
        {
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        private AsymmetricKeyParameter ReadPublicKey(StreamReader file_stream)
        {
            var txt = (TextAsset) Resources.Load("error", typeof(TextAsset));
            using (StreamReader key_stream = new StreamReader(GenerateStreamFromString(txt.text)))
            {
                PemReader pem_reader = new PemReader(key_stream);
                AsymmetricKeyParameter read_Key = (AsymmetricKeyParameter) pem_reader.ReadObject();
                file_stream.Close();
                return read_Key;
            }
        }

        private string DoEncrypt(string message)
        {
            string result = string.Empty;

            if (string.IsNullOrEmpty(buzzstring))
            {
                throw new Exception("The RSA engine has not been initialized with a certificate yet.");
            }

            byte[] bytesToEncrypt = null;

            Pkcs1Encoding engine = new Pkcs1Encoding(new RsaEngine());
            Debug.Log(public_key.ToString());
            engine.Init(true, public_key);
            var byteData = Encoding.UTF8.GetBytes(message);

            bytesToEncrypt = engine.ProcessBlock(byteData, 0, byteData.Length);
            result = Convert.ToBase64String(bytesToEncrypt);
            return result;
        }

        public WWWForm EncryptForm(string encrypt_formString, string encrypt_string, string version_string = "")
        {
            var final_hash = ConvertToHash256(StripForHashing(encrypt_formString));
            var code = DoEncrypt(string.Concat("hash=", final_hash, "&", encrypt_string));
            WWWForm form = new WWWForm();
            form.AddField("code", code);
            form.AddField("v", DoEncrypt(version_string));
            form.AddField("s", DoEncrypt(string.Concat("app_key=",ObscuredPrefs.GetString(Pref_Version))));
            return form;
        }
    }

    public class LANRAREX_CryptographyModule : LANRAREX_Cryptography { }
}

namespace LANRAREX.Classes
{
    public class LANRAREX_Data : LANRAREX_Base
    {
        private string DeviceModel;

        [SerializeField] private List<LANRAREX_DataWrapper> DataList;
        private LANRAREX_DataWrapper mData;

        protected override bool Setup()
        {
            var regex = UltimateGameManager.instance.AlphaNumericRegex();
            DeviceModel = regex.Replace(SystemInfo.deviceModel, string.Empty);

            return true;
        }

        public string CurrentDeviceModel() => DeviceModel;

        public LANRAREX_DataWrapper GetData()
        {
            if (mData != null && mData.country == LocalizationManager.instance.SelectedCountry) return mData;

            var result = DataList.Where(x => x.country == LocalizationManager.instance.SelectedCountry).FirstOrDefault();
            if (result != null)
                mData = result;
            return mData;
        }
    }

    public class LANRAREX_DataModule : LANRAREX_Data { }
}

namespace LANRAREX.Classes
{
    public class LANRAREX_Profile : LANRAREX_Base
    {
        protected override bool Setup()
        {
            return true;
        }

        public void OnSuccessfulLogin(AccountDetailData data, UnityAction<Dictionary<ProductIdentifier, ObscuredInt>> callback)
        {
            Debug.Log("%%%%%% Profile 1 ");
            UpdatePlayerData(data, callback);
        }

        void UpdatePlayerData(AccountDetailData data, UnityAction<Dictionary<ProductIdentifier, ObscuredInt>> callback)
        {
            try
            {
                Debug.Log("%%%%%% Profile 2 ");
                ObscuredPrefs.SetString("NAME", data.name);
                LANRAREX.Unity.Game.Manager.Log("Name Updated : " + data.name_updated + "=" + UltimateGameManager.AssessBoolean(data.name_updated));
                ObscuredPrefs.SetBool("NAMEUPDATED", UltimateGameManager.AssessBoolean(data.name_updated));
                ObscuredPrefs.SetBool("FACEBOOKLINKED", UltimateGameManager.AssessBoolean(data.link_facebook));
                ObscuredPrefs.SetBool("GOOGLELINKED", UltimateGameManager.AssessBoolean(data.link_google));
                ObscuredPrefs.SetBool("TELCOLINKED", UltimateGameManager.AssessBoolean(data.link_telco));

                ObscuredPrefs.SetString("SUBSCRIPTIONSTATUS", data.telco_subscription);
                ObscuredPrefs.SetInt("GAMECREDIT", data.gem_balance); //Gem is the same as Credit
                Debug.Log("%%%%%% Profile 3 ");
                ObscuredPrefs.SetBool("DAILYCREDITAVAILABLE", data.login_gem_timer <= 0);
                ObscuredPrefs.SetInt("DAILYCREDIT", data.login_free_gem);
                if (string.Equals(data.telco_subscription, "a", StringComparison.OrdinalIgnoreCase) && int.TryParse(data.my_score.total, out int hiScore))
                {
                    ObscuredPrefs.SetInt("HiScore", hiScore);
                }
                Debug.Log("%%%%%% Profile 4 ");
                callback(new Dictionary<ProductIdentifier, ObscuredInt>()
                {
                    {ProductIdentifier.Credit, data.gem_balance}
                });

                ObscuredPrefs.Save();
            }
            catch (Exception e)
            {
                ExceptionUtils.Instance.LogPrintErrorMessage(e);
            }

        }
    }
    public class LANRAREX_ProfileModule : LANRAREX_Profile { }
}
