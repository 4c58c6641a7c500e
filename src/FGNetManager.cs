/*
 * Sends login, session, device and ad-event reports to a remote service as form POSTs. Device
 * identity comes from Unity's SystemInfo at Awake and from the public Oaid, Imeiid and AndroidID
 * fields, which other code fills in. FGLoginAction fires the startup batch, and OnlineTimeReport
 * later reuses the login time stored by LoginReport. Some reports carry an MD5 sign built from
 * sorted key=value pairs plus the key, while others send plain fields only. Every request goes
 * through PostWebData, which only logs the result.
 */
using AnyThinkAds.Api;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using System.Security.Cryptography;


public class FGNetManager : Singleton<FGNetManager>
{
    private static string URL = PathConfigFG.URL;
    private static string FGgame_identify = "YOUR_GAME_IDENTIFY";//这个是游戏识别码
    private static string FGchannel_identify = "YOUR_CHANNEL_IDENTIFY";//这个是渠道识别码
    private static string FGcombine_channel_identify = "YOUR_CHANNEL_IDENTIFY";
    private static string FGkey = "YOUR_SIGN_KEY";
    public static string Oaid = "";
    public static string Imeiid = "";
    public static string AndroidID = "";
    private static string Phonemodle = "";
    public static string TempID = "";
    public static string OpenID = "";

    private static FGNetManager m_Instance;

    private FGNetManager() { }

    private void Awake()
    {
        // Awake fills OpenID before any report runs: every report sends it as openid, and
        // EventReport falls back to it as the device id.
        OpenID = SystemInfo.deviceUniqueIdentifier;
        Phonemodle = SystemInfo.deviceModel;
    }
    //FG业务代码
    public void FGLoginAction()
    {
        // LoginReport runs first so that LoginTimeStamp is set. The six requests are separate
        // coroutines, so their order on the wire is not fixed.
        LoginReport();
        OpenidReport();
        DeviceInfoReport();
        // An empty ad id with reportimei true sends the device-id event, not a video event.
        EventReport("", false, true);
        KsReport();
        TtReport();
    }

    //单点击事件
    [System.Serializable]
    public class FGEventAd
    {
        /// <summary>
        /// JsonUtility serializes these fields by name, so the field names here and in FGEventImei
        /// are the keys inside event_params; renaming one changes what the server receives.
        /// </summary>
        public string id;
        public string openid;
        public string finish;
        public string event_channel;
    }
    //双点击事件
    [System.Serializable]
    public class FGEventImei
    {
        public string imei;
        public string channel_identify;
        public string phone_models;
    }

    public string CreateMD5Hash(string input)
    {
        System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
        // The input is encoded as ASCII, so each non-ASCII character becomes '?' before hashing;
        // the 16 hash bytes become 32 lowercase hex characters.
        byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
        byte[] hash = md5.ComputeHash(inputBytes);
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("X2"));
        }
        return sb.ToString().ToLower();
    }

    private long GetTimestamp()
    {
        //获取当前时间戳
        System.DateTime now = System.DateTime.Now;
        now = now.ToUniversalTime();

        // Ticks are 100 ns, so dividing by 10,000,000 gives whole seconds past the subtracted tick
        // offset, truncated. Now is converted to UTC first, so the local time zone does not shift
        // the result.
        return (now.Ticks - 621355968000000000) / 10000000;
    }
    public void OpenidReport()
    {
        WWWForm wwfWorm = new WWWForm();
        long time = GetTimestamp();
        // The sign string lists keys in alphabetical order joined by '&' and appends the key with
        // no separator, e.g. game_identify=G&openid=O&time=T followed by the key. channel_identify
        // is sent but not signed.
        string sign = CreateMD5Hash("game_identify=" + FGgame_identify + "&openid=" + OpenID + "&time=" + time + FGkey);
        wwfWorm.AddField("openid", OpenID);
        wwfWorm.AddField("game_identify", FGgame_identify);
        wwfWorm.AddField("time", time.ToString());
        wwfWorm.AddField("sign", sign);
        wwfWorm.AddField("channel_identify", FGchannel_identify);
        StartCoroutine(PostWebData(PathConfigFG.FGGAMEOPENIDREPORT, wwfWorm));
    }
    public void LoginReport()
    {
        WWWForm wwfWorm = new WWWForm();
        long time = GetTimestamp();
        // Stored for OnlineTimeReport; until LoginReport runs this stays 0, and that 0 is sent as
        // login_time.
        LoginTimeStamp = time;
        string sign = CreateMD5Hash("game_identify=" + FGgame_identify + "&openid=" + OpenID + "&time=" + time.ToString() + FGkey);
        wwfWorm.AddField("openid", OpenID);
        wwfWorm.AddField("game_identify", FGgame_identify);
        wwfWorm.AddField("time", time.ToString());
        wwfWorm.AddField("sign", sign);
        StartCoroutine(PostWebData(PathConfigFG.FGGAMELOGINREPORT, wwfWorm));
    }
    private static long LoginTimeStamp;
    public void OnlineTimeReport()
    {
        WWWForm wwfWorm = new WWWForm();
        long time = GetTimestamp();
        // Same signing rule with five sorted keys; logout_time and time carry the same value.
        string sign = CreateMD5Hash("game_identify=" + FGgame_identify + "&login_time=" + LoginTimeStamp.ToString() + "&logout_time=" + time.ToString() + "&openid=" + OpenID + "&time=" + time.ToString() + FGkey);
        wwfWorm.AddField("openid", OpenID);
        wwfWorm.AddField("game_identify", FGgame_identify);
        wwfWorm.AddField("time", time.ToString());
        wwfWorm.AddField("sign", sign);
        wwfWorm.AddField("login_time", LoginTimeStamp.ToString());
        wwfWorm.AddField("logout_time", time.ToString());
        StartCoroutine(PostWebData(PathConfigFG.FGPLAYERONLINETIME, wwfWorm));
    }
    public void KsReport()
    {
        WWWForm wwfWorm = new WWWForm();
        wwfWorm.AddField("imei", Imeiid);
        wwfWorm.AddField("oaid", Oaid);
        // The androidid field is filled from OpenID here and in TtReport and KsadReport. These
        // three reports carry no time or sign. KsReport and TtReport differ only in path, and
        // KsadReport omits topon_roi.
        wwfWorm.AddField("androidid", OpenID);
        wwfWorm.AddField("game_identify", FGgame_identify);
        wwfWorm.AddField("openid", OpenID);
        wwfWorm.AddField("channel_identify", FGchannel_identify);
        wwfWorm.AddField("topon_roi", "");
        StartCoroutine(PostWebData(PathConfigFG.FGKSCLIENTREPORT, wwfWorm));
    }
    public void TtReport()
    {
        WWWForm wwfWorm = new WWWForm();
        wwfWorm.AddField("imei", Imeiid);
        wwfWorm.AddField("oaid", Oaid);
        wwfWorm.AddField("androidid", OpenID);
        wwfWorm.AddField("game_identify", FGgame_identify);
        wwfWorm.AddField("openid", OpenID);
        wwfWorm.AddField("channel_identify", FGchannel_identify);
        wwfWorm.AddField("topon_roi", "");
        StartCoroutine(PostWebData(PathConfigFG.FGTTCLIENTREPORT, wwfWorm));
    }
    public void KsadReport()
    {
        WWWForm wwfWorm = new WWWForm();
        wwfWorm.AddField("imei", Imeiid);
        wwfWorm.AddField("oaid", Oaid);
        wwfWorm.AddField("androidid", OpenID);
        wwfWorm.AddField("game_identify", FGgame_identify);
        wwfWorm.AddField("openid", OpenID);
        wwfWorm.AddField("channel_identify", FGchannel_identify);
        StartCoroutine(PostWebData(PathConfigFG.FGKSADREPORT, wwfWorm));
    }
    public void EventReport(string adid, bool finished, bool reportimei)
    {
        WWWForm wwfWorm = new WWWForm();

        if (reportimei)
        {
            FGEventImei FGJsonDataPack;
            // Chooses the first non-empty id in the order Imeiid, Oaid, AndroidID, OpenID and
            // sends it as imei. Each field that is reached must not be null, since Equals is
            // called on it.
            if (!Imeiid.Equals(""))
            {
                Debug.Log("==================imeiid!=null===========================");
                Debug.Log("==================Imeiid==========================="+ Imeiid);
                Debug.Log("==================Oaid==========================="+ Oaid);
                Debug.Log("==================AndroidID==========================="+ AndroidID);      
                FGJsonDataPack = new FGEventImei()
                {
                    imei = Imeiid,
                    channel_identify = FGchannel_identify,
                    phone_models = Phonemodle
                };
                
            }
            else
            {
                if (!Oaid.Equals(""))
                {
                    Debug.Log("====================Oaid != null=========================");
                    FGJsonDataPack = new FGEventImei()
                    {
                        imei = Oaid,
                        channel_identify = FGchannel_identify,
                        phone_models = Phonemodle
                    };
                }
                else if (!AndroidID.Equals(""))
                {
                    Debug.Log("===================androidid !=null==========================");
                    //当设备IMEI OAID 都无时，如是 android 设备，imei 参数设置为 androidid 值，如是 ios 设备，imei 参数设置为 openid 值
                    FGJsonDataPack = new FGEventImei()
                    {
                        imei = AndroidID,
                        channel_identify = FGchannel_identify,
                        phone_models = Phonemodle
                    };
                }
                else
                {
                    //当设备IMEI OAID 都无时，如是 android 设备，imei 参数设置为 androidid 值，如是 ios 设备，imei 参数设置为 openid 值
                    FGJsonDataPack = new FGEventImei()
                    {
                        imei = OpenID,
                        channel_identify = FGchannel_identify,
                        phone_models = Phonemodle
                    };
                }
            }


            wwfWorm.AddField("game_identify", FGgame_identify);
            wwfWorm.AddField("time", GetTimestamp().ToString());
            wwfWorm.AddField("event_name", "imei");
          
            //将数据打包成Json
            wwfWorm.AddField("event_params", JsonUtility.ToJson(FGJsonDataPack));
          
        }
        else
        {
            // finished maps to "1" or "0", and event_channel is always "csj" for the video event.
            string finishpack = finished ? "1" : "0";
            FGEventAd FGJsonDataPack = new FGEventAd()
            {
                id = adid,
                openid = OpenID,
                finish = finishpack,
                event_channel = "csj"
            };
            
            wwfWorm.AddField("game_identify", FGgame_identify);
            wwfWorm.AddField("time", GetTimestamp().ToString());
            wwfWorm.AddField("event_name", "video");
           
            //将数据打包成Json
            wwfWorm.AddField("event_params", JsonUtility.ToJson(FGJsonDataPack));
        }
        StartCoroutine(PostWebData(PathConfigFG.FGCLIENTREPORT, wwfWorm));
    }
    public void DeviceInfoReport()
    {
        WWWForm wwfWorm = new WWWForm();
        long time = GetTimestamp();
        wwfWorm.AddField("game_identify", FGgame_identify);
        wwfWorm.AddField("combine_channel_identify", "");
        wwfWorm.AddField("time", time.ToString());
        // Only three fields are sent, with combine_channel_identify empty and no sign; the reply
        // is only logged by PostWebData.
        StartCoroutine(PostWebData(PathConfigFG.FGGAMECONFIG, wwfWorm));
    }

    IEnumerator PostWebData(string path, WWWForm wWWForm)
    {
        // URL is read once from PathConfigFG.URL. Paths have no leading slash, so the base must
        // end with '/' as the default does. The using block disposes the request after the
        // coroutine resumes.
        using (UnityWebRequest www = UnityWebRequest.Post(URL + path, wWWForm))
        {
            //发起请求
            yield return www.SendWebRequest();

            // 进行成功或失败的判定
            if (www.isNetworkError || www.isHttpError)
            {
                // Failures are logged and dropped: there is no retry and no callback, so callers
                // never learn the outcome.
                Debug.Log("发送失败：URL:" + URL + " 错误信息: " + www.error);
            }
            else
            {
                string json = www.downloadHandler.text;
                Debug.Log("发送成功: " + json);
            }
        }

    }
}

public class PathConfigFG
{
    /// <summary>
    /// GAME_FG_URL, when set, replaces the default base; it must end with '/' because paths are
    /// appended directly.
    /// </summary>
    public static readonly string URL = System.Environment.GetEnvironmentVariable("GAME_FG_URL") ?? "https://api.example/";
    public const string PhoneUrl = "https://api.example/";
    public const string FGGAMEOPENIDREPORT = "game/openid_report/";
    public const string FGGAMECONFIG = "game/config/";
    public const string FGCLIENTREPORT = "client/report/";
    public const string FGPLAYERONLINETIME = "game/online_time/";
    public const string FGGAMELOGINREPORT = "game/login_record/";
    public const string FGKSCLIENTREPORT = "kuaishou/client_report/";
    public const string FGTTCLIENTREPORT = "toutiao/client_report/";
    public const string FGKSADREPORT = "kuaishou/ad_report/";
}
