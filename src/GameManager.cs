/*
 * Holds game-wide state in a singleton that is found or created on first access and kept across
 * scenes. That state covers saved progress, the ball catalogue read from XML, localized strings,
 * audio channels, ads and the Android bridge. Awake sets the EncryptedPlayerPrefs keys before
 * reading saved values, then reaches the Android activity and starts ads and login. Native
 * messages return through FromNative as pipe-separated text. Purchases, video rewards and the
 * first screenshot add to the saved gold and broadcast updateGold so shop panels refresh. Web
 * requests go through POST, which runs a coroutine and passes the response text to a callback.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Globalization;
using System;
using Microsoft.CSharp;
using Extensions;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;
using Holoville.HOTween;
using UnityEngine.Networking;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Maps English text to the chosen language; it stays empty while English is in use.
    /// </summary>
    private Dictionary<string, string> launguage = null;
    /// <summary>
    /// System languages outside this list fall back to English on first launch.
    /// </summary>
    private List<string> supportlaunguage = null;
    private InterstitialAd interstitial;
    public BannerView bannerView;
    public int currentstage;
    public int highstage;
    /// <summary>
    /// Product ids for the five gold packs. The number after gold_ is the gold granted, and the
    /// order matches the shop rows and priceList.
    /// </summary>
    public string[] PID = { "gold_1000", "gold_3200", "gold_5500", "gold_18000", "gold_70000" };
    /// <summary>
    /// Stays null until the native side sends a prices message.
    /// </summary>
    public List<string> priceList = null;

    public delegate void wwwTextReceiver(string text);
    public string PlayfabTitleId = "PLAYFAB_TITLE_ID";
    string playerId = null;

    /// <summary>
    /// Builds the language tables; instances come from the scene or from AddComponent in Instance.
    /// </summary>
    private GameManager()
    {
        launguage = new Dictionary<string, string>();
        supportlaunguage = new List<string>() { "Chinese", "Japanese", "Korean" };
    }
    private static GameManager _instance = null;
    public Dictionary<long, ballInfo> ballInfoList = new Dictionary<long,ballInfo>();
    public ballInfo currentBallInfo;

    /// <summary>
    /// Returns the cached instance, else one found in the scene, else a new GameManager object that
    /// survives scene loads. Once the application is quitting it returns null instead of creating
    /// one.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (GameManager._instance == null)
            {
                if (isShuttingDown)
                    return null;
                GameManager._instance = FindObjectOfType(typeof(GameManager)) as GameManager;
                if (GameManager._instance == null)
                {
                    GameObject container = new GameObject("GameManager");
                    container.transform.localScale = Vector3.one;
                    DontDestroyOnLoad(container);
                    GameManager._instance = container.AddComponent<GameManager>();
                }
            }
            return GameManager._instance;
        }
    }

    /// <summary>
    /// When this is null, ToMobileNative sends nothing.
    /// </summary>
    private AndroidJavaObject curActivity;

    public GameScene gameScene;

    public AudioSource BgAudio;
    
    /// <summary>
    /// Five effect channels let several sounds overlap.
    /// </summary>
    public AudioSource[] EffectAudios;

    AudioClip btnSound = null;

    public bool makeCooldown = false;

    public bool title_ani = false;

    public bool debugMode = false;

    public SystemLanguage Launguage;

    /// <summary>
    /// Order matters here. The keys must be set before getInitValue reads saved values, and the
    /// activity must be fetched before ToMobileNative can deliver the licence key.
    /// </summary>
    void Awake()
    {
        EncryptedPlayerPrefs.keys = new string[5];
        EncryptedPlayerPrefs.keys[0] = "ENCRYPTION_KEY_1";
        EncryptedPlayerPrefs.keys[1] = "ENCRYPTION_KEY_2";
        EncryptedPlayerPrefs.keys[2] = "ENCRYPTION_KEY_3";
        EncryptedPlayerPrefs.keys[3] = "ENCRYPTION_KEY_4";
        EncryptedPlayerPrefs.keys[4] = "ENCRYPTION_KEY_5";

        HOTween.Init(true, true, true);
        getInitValue();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        AndroidJavaClass pluginClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        curActivity = pluginClass.GetStatic<AndroidJavaObject>("currentActivity");

        string publickey = "GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
        ToMobileNative("key", publickey);

        AdmobInit();
        // The reward handler is attached once here, and each reward then loads the next video.
        RewardBasedVideoAd.Instance.OnAdRewarded += HandleRewardBasedVideoRewarded;

        RequestRewardBasedVideo();

        PlayfabLogIn();
    }

    /// <summary>
    /// Preloads one interstitial and a bottom smart banner, which stays hidden until Show is called
    /// on bannerView.
    /// </summary>
    public void AdmobInit()
    {
        interstitial = new InterstitialAd("ADMOB_INTERSTITIAL_UNIT_ID");
        bannerView = new BannerView("ADMOB_BANNER_UNIT_ID", AdSize.SmartBanner, AdPosition.Bottom);
        AdRequest intrequest = new AdRequest.Builder().Build();
        interstitial.LoadAd(intrequest);
        // create an empty ad request
        AdRequest bannerrequest = new AdRequest.Builder().Build();
        // Load the banner with the request.
        bannerView.LoadAd(bannerrequest);
        bannerView.Hide();
    }
    /// <summary>
    /// Broadcasts VideoRewarded to every listener, such as the gold shop, then queues the next
    /// video.
    /// </summary>
    private void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        SpongeUtils.BroadcastAll("VideoRewarded");
        RequestRewardBasedVideo();
    }
    public void RequestRewardBasedVideo()
    {    
        RewardBasedVideoAd.Instance.LoadAd(new AdRequest.Builder().Build()
        , "ADMOB_REWARDED_UNIT_ID");
    }

    /// <summary>
    /// First called with no playerId, which logs in by device id; the response then stores the
    /// session ticket. When the native side later sends a playerId, this runs again and links that
    /// id, sending the ticket as authentication.
    /// </summary>
    void PlayfabLogIn()
    {
        Dictionary<string, object> post = new Dictionary<string, object>();
        if (playerId != null)
        {
            post.Add("AndroidDeviceId", playerId);
            POST("https://" + PlayfabTitleId + ".playfabapi.com/Client/LinkAndroidDeviceID", post, null, true);
        }
        else
        {
            post.Add("TitleId", PlayfabTitleId);
            post.Add("CreateAccount", true);
            post.Add("AndroidDeviceId", deviceUniqueIdentifier);
            POST("https://" + PlayfabTitleId + ".playfabapi.com/Client/LoginWithAndroidDeviceID", post, wwwLoginRecieved, false);
        }        
    }
    private string deviceUniqueIdentifier;
    public string SessionTicket = null;
    public bool game_over;

    public void getInitValue()
    {
        deviceUniqueIdentifier = EncryptedPlayerPrefs.GetString("deviceUniqueIdentifier");
        // An empty saved value means this is the first run, so the system device id is saved and
        // reused from then on.
        if (deviceUniqueIdentifier == string.Empty)
        {
            deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
            EncryptedPlayerPrefs.SetString("deviceUniqueIdentifier", deviceUniqueIdentifier);
        }

        highstage = EncryptedPlayerPrefs.GetInt("highstage", 1);
        currentstage = EncryptedPlayerPrefs.GetInt("currentstage", 1);

        BgAudio = gameObject.AddComponent<AudioSource>();
        BgAudio.loop = true;
        // Each effect source lives on its own child object under this manager.
        EffectAudios = new AudioSource[5];
        for (int i = 0; i < EffectAudios.Length; i++)
        {
            GameObject child = new GameObject("EffectAudio");
            child.transform.parent = gameObject.transform;
            EffectAudios[i] = child.AddComponent<AudioSource>();
        }

        btnSound = Resources.Load("Sounds/button", typeof(AudioClip)) as AudioClip;

        // A missing Launguage value (-1) marks the first launch. The system language is kept only
        // if it is supported, and ball 1 starts with 30 owned.
        if (EncryptedPlayerPrefs.GetInt("Launguage", -1) == -1)
        {
            if (supportlaunguage.Contains(Application.systemLanguage.ToString()))
                Launguage = Application.systemLanguage;
            else
                Launguage = SystemLanguage.English;
            EncryptedPlayerPrefs.SetInt("Launguage", (int)Launguage);

            EncryptedPlayerPrefs.SetInt("ball1", 30);
        }
        // Music and effect settings default to 1, so sound is on until a saved 0 turns it off.
        if (EncryptedPlayerPrefs.GetInt("music", 1) > 0)
            BgAudio.mute = false;
        else
            BgAudio.mute = true;
        if (EncryptedPlayerPrefs.GetInt("effect", 1) > 0)
            for (int i = 0; i < EffectAudios.Length; i++)
                EffectAudios[i].mute = false;
        else
            for (int i = 0; i < EffectAudios.Length; i++)
                EffectAudios[i].mute = true;

        // Read back from storage so that a language saved earlier wins over the system language.
        Launguage = (SystemLanguage)EncryptedPlayerPrefs.GetInt("Launguage");

        lanuageInit();
        readBallInfo();
    }
    /// <summary>
    /// Reads Text/localization. For each element with an attribute named after the current
    /// language, it maps the element's English attribute to that text. A repeated English value
    /// makes Add throw, and the exception is rethrown.
    /// </summary>
    public void lanuageInit()
    {
        launguage.Clear();
        if (Launguage != SystemLanguage.English)
        {
            string path = "Text/localization";

            var textField = (TextAsset)Resources.Load(path, typeof(TextAsset));            
            XmlTextReader xmlReader = new XmlTextReader(new StringReader(textField.text));
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    String s = xmlReader.GetAttribute(Launguage.ToString());
                    if (s != null)
                    {
                        try
                        {
                            launguage.Add(xmlReader.GetAttribute("English"), s);
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }                    
                }
            }
        }
    }
    /// <summary>
    /// Returns the input unchanged for English or for keys without a translation, so untranslated
    /// text still shows.
    /// </summary>
    public string getString(string en)
    {
        if (Launguage == SystemLanguage.English)
        {
            return en;
        }

        if (!launguage.ContainsKey(en))
            return en;

        return launguage[en];
    }
   
    void OnApplicationQuit()
    {
        isShuttingDown = true;
    }
    
        /// <summary>
        /// sound Set
        /// </summary>
        /// <param name="_clip"></param>
        public void Bg_sound(AudioClip _clip)
        {
            BgAudio.Stop();
            BgAudio.clip = _clip;
            BgAudio.Play();
        }
    public void Btn_sound()
    {
        Effect_sound(btnSound);
    }
        /// <summary>
        /// Plays on the first idle source; if all five are busy, the clip is dropped.
        /// </summary>
        public void Effect_sound(AudioClip _clip)
        {
            for (int i = 0; i < EffectAudios.Length; i++)
            {
                if (!EffectAudios[i].isPlaying)
                {
                    EffectAudios[i].clip = _clip;
                    EffectAudios[i].Play();
                    break;
                }
            }
        }
        public void Effect_soundStop()
        {
            for (int i = 0; i < EffectAudios.Length; i++)
            {
                EffectAudios[i].Stop();
            }
        }

    /// <summary>
    /// Calls the activity's ToNative method with the command and value.
    /// </summary>
    public void ToMobileNative(string Command, string value)
    {
        if (curActivity != null)
        {
            curActivity.Call("ToNative",new object[] { Command, value });
        }
    }

    /// <summary>
    /// Messages have the form Command|value. For example, BILLING|gold_3200 matches index 1 and
    /// adds 3200 gold, while BILLING|error only broadcasts error. A playerId is accepted only the
    /// first time, and prices expects one price per product after the command.
    /// </summary>
    public void FromNative(string strMsg)
    {
        Debug.Log(strMsg);

        string[] msg = strMsg.Split('|');
        switch (msg[0])
        {
            case "BILLING":
                if (msg[1] != "error")
                {
                    int index=-1;
                    for (int i = 0; i < PID.Length; i++)
                    {
                        if (msg[1].Equals(PID[i]))
                        {
                            index = i;
                            break;
                        }
                    }
                    int claim = int.Parse(PID[index].Replace("gold_", string.Empty));
                    EncryptedPlayerPrefs.SetInt("gold", EncryptedPlayerPrefs.GetInt("gold") + claim);
                    SpongeUtils.BroadcastAll("updateGold", "ok");
                }
                else
                {
                    Debug.Log("BILLING error");
                    SpongeUtils.BroadcastAll("updateGold", "error");
                }
                break;
            case "playerId":
                if (playerId == null)
                {
                    playerId = msg[1];
                    PlayfabLogIn();
                }
                break;
            case "prices":
                priceList = new List<string>();
                for (int i = 0; i < PID.Length; i++)
                {
                    priceList.Add(msg[i+1]);
                }
                break;
            default:

                break;
        }
    }
    /// <summary>
    /// Builds ballInfoList from every t element in Data/data, keyed by its ball attribute. Numbers
    /// are parsed with the invariant culture, so a decimal point works on any device locale. A bad
    /// or duplicate entry shows an error popup and rethrows.
    /// </summary>
    private void readBallInfo()
    {
        string path = "Data/data";

        TextAsset textField = (TextAsset)Resources.Load(path, typeof(TextAsset));
        XmlTextReader xmlReader = new XmlTextReader(new StringReader(textField.text));
        while (xmlReader.Read())
        {
            if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name.ToLower().Equals("t"))
            {
                try
                {
                    ballInfo info = new ballInfo();

                    long key = long.Parse(xmlReader.GetAttribute("ball"));
                    info.name = xmlReader.GetAttribute("name");
                    info.size = float.Parse(xmlReader.GetAttribute("size"), CultureInfo.InvariantCulture);
                    info.weight = float.Parse(xmlReader.GetAttribute("weight"), CultureInfo.InvariantCulture);
                    info.elasticity = float.Parse(xmlReader.GetAttribute("elasticity"), CultureInfo.InvariantCulture);
                    info.trail_time = float.Parse(xmlReader.GetAttribute("trail_time"), CultureInfo.InvariantCulture);
                    info.trail_color = int.Parse(xmlReader.GetAttribute("trail_color"));
                    info.trail_alpha = float.Parse(xmlReader.GetAttribute("trail_alpha"), CultureInfo.InvariantCulture);
                    info.price = int.Parse(xmlReader.GetAttribute("price"));

                    ballInfoList.Add(key, info);
                }
                catch (Exception)
                {
                    GameObject pop = (GameObject)Instantiate(Resources.Load("Prefabs/YesNoPopUp"));
                    Vector3 pos = pop.transform.localPosition;
                    pop.transform.parent = Camera.main.transform;
                    pop.transform.localScale = Vector3.one;
                    pop.transform.localPosition = pos;
                    pop.transform.Find("Child/Label").GetComponent<UILabel>().text = "Error : data";
                    throw;
                }
            }
        }

        // The saved current ball, default 1, must exist as a key, or this throws.
        currentBallInfo =ballInfoList[EncryptedPlayerPrefs.GetInt("currentball", 1)];
    }

    /// <summary>
    /// whare : facebook or other
    /// </summary>
    /// <param name="where"></param>
    public void Screenshot(string where)
    {
        // With start 0 and height 1280, the whole 720x1280 frame is saved to screenshot.png before
        // sharing.
        MakeSquarePngFromOurVirtualThingy(0,1280);
        // The screenshot flag makes the 10-gold bonus a one-time reward.
        if (EncryptedPlayerPrefs.GetInt("screenshot", 0) == 0)
        {
            EncryptedPlayerPrefs.SetInt("gold", EncryptedPlayerPrefs.GetInt("gold") + 10);
            SpongeUtils.BroadcastAll("updateGold", "update");

            EncryptedPlayerPrefs.SetInt("screenshot", 1);
            Instance.Effect_sound(Resources.Load("Sounds/zem", typeof(AudioClip)) as AudioClip);

            showGetGoldInfo(10);
        }

        string path = Path.Combine(Application.persistentDataPath, "screenshot.png");

        string txt = getString("GeoMaze");

        // The native side receives the image path and the caption joined by &&.
        if (where == "facebook")
        {
            ToMobileNative("facebookshare", path + "&&" + txt);
        }
        else
        {
            ToMobileNative("share", path + "&&" + txt);
        }
    }

    /// <summary>
    /// Shows the reward popup, with its counter started at 0 and then set to the amount.
    /// </summary>
    public void showGetGoldInfo(int gold)
    {
        GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/GetGoldPopUp"));
        obj.name = "GetGoldPopUp";
        Vector3 pos = obj.transform.localPosition;
        obj.transform.parent = Camera.main.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = pos;
        IncreasingNum num = obj.transform.Find("Child/AddGold/num").GetComponent<IncreasingNum>();
        num.SetInitNum(0);
        num.SetNum(gold);
    }

    #region readSceenShot
    // Render the main camera and save it as a PNG file
    public void MakeSquarePngFromOurVirtualThingy(int start,int height)
    {        
        int width = 720;
        // The main camera is drawn once into a 720x1280 target, whatever the screen size.
        RenderTexture rt = new RenderTexture(width, 1280, 24);
        Camera.main.targetTexture = rt;
        Camera.main.Render();
        RenderTexture.active = rt;

        Texture2D shotImage = new Texture2D(width, height, TextureFormat.RGB24, false);
        // ReadPixels counts y from the bottom, so a strip that begins start rows from the top sits
        // at 1280 - height - start. For example, start 100 and height 720 read from y 460.
        shotImage.ReadPixels(new Rect(0, 1280 - height - start, width, height), 0, 0);
        // Resetting both lets the camera draw to the screen again.
        RenderTexture.active = null;
        Camera.main.targetTexture = null;
        byte[] bytes = shotImage.EncodeToPNG();
        Destroy(rt);
        Destroy(shotImage);
        string filename = Path.Combine(Application.persistentDataPath, "screenshot.png");
        File.WriteAllBytes(filename, bytes);
    }
    #endregion

    /// <summary>
    /// Returns null without sending anything when offline. Otherwise it sends the dictionary as
    /// JSON, adds the session ticket header when auth is set, and passes the response to the
    /// receiver.
    /// </summary>
    public WWW POST(string url,Dictionary<string,object> post,wwwTextReceiver _wwwTextReceiver,bool auth)
    {
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return null;
		}

        string str = Json.Serialize(post);
        var headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        if (auth)
        {
            headers.Add("X-Authentication", SessionTicket);
        }

        WWW w = new WWW(url, Encoding.UTF8.GetBytes(str),headers);
        StartCoroutine(WaitForRequest(w, _wwwTextReceiver));
        return w;
    }
    /// <summary>
    /// A failed request broadcasts couponError, whatever the request was.
    /// </summary>
    public IEnumerator WaitForRequest(WWW www,wwwTextReceiver _wwwTextReceiver)
    {
        yield return www;
		if (www.error == null)
		{
			if (_wwwTextReceiver != null) {
				_wwwTextReceiver(www.text);
			}
		}
		else
		{
			SpongeUtils.BroadcastAll("couponError", "Error");
		}
    }
    void wwwLoginRecieved(string text)
    {
        Dictionary<string, object> result = Json.Deserialize(text) as Dictionary<string, object>;
        // The parsed code is boxed as Int64, so it is unboxed before narrowing to int.
        int code = (int)((Int64)result["code"]);
        // The ticket is kept, and passed to the native side, only when the response code is 200.
        if (code == 200)
        {
            Dictionary<string, object> data = result["data"] as Dictionary<string, object>;
            SessionTicket = (string)data["SessionTicket"];
            ToMobileNative("SessionTicket", SessionTicket);
        }
    }
    /// <summary>
    /// Skipped once ads are removed. Otherwise an ad shows at most once per 180 seconds, using
    /// whole seconds from DateTime ticks saved in plain PlayerPrefs.
    /// </summary>
    public void showInterstitial()
    {
        if (EncryptedPlayerPrefs.GetInt("removeadd", 0) == 1)
            return;
        if (interstitial != null && interstitial.IsLoaded())
        {
            bool seeAdd = false;
            string addseetime = PlayerPrefs.GetString("addseetime");
            long userInvokedAt = DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond;
            if (addseetime.Length > 0)
            {
                // Abs lets a saved time ahead of the clock count too. For example, saved 1000 and
                // now 1200 gives 200, which is over 180, so the ad shows.
                if(Math.Abs(userInvokedAt - long.Parse(addseetime)) > 180){
                    seeAdd = true;
                }
            }
            else
            {
                seeAdd = true;
            }
            if (seeAdd)
            {
                PlayerPrefs.SetString("addseetime", userInvokedAt.ToString());

                // The shown ad destroys itself when closed, and a fresh one starts loading at once
                // for next time.
                interstitial.OnAdClosed += (sender, args) => ((InterstitialAd)sender).Destroy();
                interstitial.Show();
                interstitial = new InterstitialAd("ADMOB_INTERSTITIAL_UNIT_ID");
                AdRequest intrequest = new AdRequest.Builder().Build();
                interstitial.LoadAd(intrequest);
            }
        }
    }

    
    /// <summary>
    /// Set on application quit so that Instance stops creating objects.
    /// </summary>
    private static bool isShuttingDown = false;
}

/// <summary>
/// Holds one ball's stats from Data/data. BuyBall shows size, elasticity and weight relative to
/// ball 1 and charges price in gold.
/// </summary>
public class ballInfo
{
    public string name;
    public float size;
    public float weight;
    public float elasticity;
    public float trail_time;
    public int trail_color;
    public float trail_alpha;
    public int price;
}
