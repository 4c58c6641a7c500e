using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

//网络访问
public class NetManager : Singleton<NetManager>
{
    private static string URL;
    void Awake()
    { 
        URL = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "https://api.game.example/";
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
    /// <summary>
    /// GET: the path is appended to URL and the reply is AES-decrypted with the UnityWX secret
    /// before the callback. Only network errors are checked here, so HTTP error bodies are
    /// decrypted and passed on like any reply.
    /// </summary>
    IEnumerator GetRequest(string uri ,System.Action<string> callBack)
    {
        Debug.Log(uri);
        string path=URL + uri;
        using (UnityWebRequest webRequest = UnityWebRequest.Get(path))
        {
            yield return webRequest.SendWebRequest();
            if (webRequest.isNetworkError)
            {
                Debug.Log(": Error: " + webRequest.error);
                // On a network failure callers receive an empty string, not null.
                Tools.Notify(callBack, "");
            }
            else
            {
                Debug.Log("解密前:\nReceived: " + webRequest.downloadHandler.text);
                string GetJson = webRequest.downloadHandler.text;

                // The same secret encrypts Post bodies, so both directions use one key.
                GetJson = AES.AESDecrypt(GetJson, Singleton<UnityWX>.Instance.Secret);
                Debug.Log("解密后:\nReceived: " + GetJson);
                Tools.Notify(callBack, GetJson);
            }
           
        }
    }

    /// <summary>
    /// POST: the content is AES-encrypted and sent as one form field. On a network or HTTP error
    /// the callback gets an empty string, as GetRequest gives on a network error.
    /// </summary>
    IEnumerator Post(string path, string content, System.Action<string> callBack = null)
    {
        Debug.Log("加密前:\nReceived: " + content);
        content = AES.AESEncrypt(content, Singleton<UnityWX>.Instance.Secret);
        Debug.Log("加密后:\nReceived: " + content);
        WWWForm form = new WWWForm();
        // The whole encrypted payload travels in the single form field named "data".
        form.AddField("data", content);

        using (UnityWebRequest www = UnityWebRequest.Post(URL + path, form))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                Tools.Notify(callBack, "");
            }
            else
            {
                string GetJson = www.downloadHandler.text;
                GetJson = AES.AESDecrypt(GetJson, Singleton<UnityWX>.Instance.Secret);
                Debug.Log("Form upload complete!" + GetJson);
                Tools.Notify(callBack, GetJson);
            }
        }
    }


    /// <summary>
    /// 获取玩家信息
    /// </summary>
    /// <param name="id"></param>
    /// <param name="callBack"></param>
    public void GetPlayerInfo(string id, System.Action<string> callBack)
    {
        // The id is appended with no separator, so GETPLAYER has to end in a slash.
        StartCoroutine(GetRequest(PathConfig.GETPLAYER + id, callBack));
    }

    /// <summary>
    /// 发送玩家信息
    /// </summary>
    /// <param name="msg"></param>
    public void SendPlayerMsg(string msg)
    {
        StartCoroutine(Post(PathConfig.UPDATEPLAYER, msg));
    }
    /// <summary>
    /// 登录
    /// </summary>
    /// <param name="code"></param>
    /// <param name="callBack"></param>
    public void Login(string code, System.Action<string> callBack)
    {
        StartCoroutine(GetRequest(PathConfig.LOGIN + code, callBack));
    }
    /// <summary>
    /// 访客登录
    /// </summary>
    /// <param name="msg">访客信息json格式</param>
    /// <param name="callBack"></param>
    public void LoginGuest(string msg, System.Action<string> callBack)
    {
        StartCoroutine(Post(PathConfig.LOGINGUEST, msg, callBack));
    }
    /// <summary>
    /// 发送版本更新
    /// </summary>
    /// <param name="callBack"></param>
    public void GetVersion(System.Action<string> callBack)
    {
        StartCoroutine(GetRequest(PathConfig.VERISON, callBack));
    }
    /// <summary>
    /// 获取Ganerry
    /// </summary>
    /// <param name="id"></param>
    /// <param name="callBack"></param>
    public void GetGanerray(string id, System.Action<string> callBack)
    {
        StartCoroutine(GetRequest(PathConfig.GETGANERRAY + id, callBack));
    }
    public void SendGanerray(string msg)
    {
        StartCoroutine(Post(PathConfig.UPDATEGANERRAY, msg));
    }
    /// <summary>
    /// 获取树的信息
    /// </summary>
    /// <param name="id"></param>
    /// <param name="callBack"></param>
    public void GetTreeInfos(string id, System.Action<string> callBack)
    {
        StartCoroutine(GetRequest(PathConfig.GETTREEINFOS + id, callBack));
    }
    public void SendTreeInfos(string msg)
    {
        StartCoroutine(Post(PathConfig.UPDATETREEINFOS, msg));
    }
    /// <summary>
    /// 获取玩家炮的信息
    /// </summary>
    /// <param name="id">玩家ID</param>
    /// <param name="callBack"></param>
    public void GetPlayerCannon(string id, System.Action<string> callBack)
    {
        StartCoroutine(GetRequest(PathConfig.GETCANNON + id, callBack));
    }

    /// <summary>
    /// 发送玩家炮的信息
    /// </summary>
    /// <param name="path"></param>
    /// <param name="msg"></param>
    public void SendCannonMsg(string path, string msg)
    {
        StartCoroutine(Post(PathConfig.UPDATECANNON, msg));
    }
    /// <summary>
    /// 检测玩家是否已经领取过红包
    /// </summary>
    /// <param name="code"></param>
    /// <param name="callBack"></param>
    public void GetRedSign(string code,System.Action<string> callBack)
    {
        StartCoroutine(GetRequest(PathConfig.GETREDSIGN + code, callBack));
    }
    /// <summary>
    /// 发送红包领取域名
    /// </summary>
    /// <param name="code"></param>
    /// <param name="content"></param>
    public void SendRedSign(string code,string content)
    {
        // The code goes after the path, so UPDATEGREDSIGN ends in a slash to separate them.
        StartCoroutine(Post(PathConfig.UPDATEGREDSIGN+code, content));
    }
    /// <summary>
    /// 发送玩家离线时间
    /// </summary>
    /// <param name="content">json数据</param>
    public void SendUnderLine(string content)
    {
        StartCoroutine(Post(PathConfig.PLAYERUNDERLINE, content));
    }
    /// <summary>
    /// 获取玩家离线时间
    /// </summary>
    /// <param name="code"></param>
    /// <param name="callBack"></param>
    public void GetPlayerOnlineTime(string code,System.Action<string> callBack)
    {
        StartCoroutine(GetRequest(PathConfig.PLAYERONLINETIME + code, callBack));
    }
    /// <summary>
    /// 获取玩家带日常任务列表
    /// </summary>
    /// <param name="code">玩家ID</param>
    /// <param name="callBack"></param>
    public void GetLogTask(string code, System.Action<string> callBack)
    {
        StartCoroutine(GetRequest(PathConfig.INITTASK + code, callBack));
    } 
    /// <summary>
    /// 发送玩家日常任务列表
    /// </summary>
    /// <param name="content"></param>
    public void SendLogTask( string content )
    {
        StartCoroutine(Post(PathConfig.UPDATETASK, content));
    }
    /// <summary>
    /// 获取玩家金币转盘信息
    /// </summary>
    /// <param name="code"></param>
    /// <param name="callBack"></param>
    public void GetTurntable(string code, System.Action<string> callBack)
    {
        Debug.Log("PathConfig.INTURNTABLE" + PathConfig.INTURNTABLE + code);
        StartCoroutine(GetRequest(PathConfig.INTURNTABLE + code, callBack));
    }
    /// <summary>
    /// 发送玩家金币转盘信息
    /// </summary>
    /// <param name="msg"></param>
    public void SendTurntable(string msg)
    {
        StartCoroutine(Post(PathConfig.UPURNTABLE,msg));
    }

    /// <summary>
    /// Getgun King’s information 获取gun King’s information信息
    /// </summary>
    /// <param name="callBack"></param>
    public void GetGunKing(System.Action<string> callBack)
    {
        StartCoroutine(GetRequest(PathConfig.GUNKING, callBack));
    }
    //定时红包
    /// <summary>
    /// 获取玩家带定时红包列表
    /// </summary>
    /// <param name="code">玩家ID</param>
    /// <param name="callBack"></param>
    public void GetDefiniteHb(string code, System.Action<string> callBack)
    {
        StartCoroutine(GetRequest(PathConfig.DEFINITEHB + code, callBack));
    }
    /// <summary>
    /// 发送玩家定时红包列表
    /// </summary>
    /// <param name="content"></param>
    public void SendDefiniteHb(string content)
    {
        StartCoroutine(Post(PathConfig.UPDATEDEFINITEHB, content));
    }
    //师徒系统
    /// <summary>
    /// 获取玩家师徒数据
    /// </summary>
    /// <param name="guid"></param>
    /// <param name="callBack"></param>
    public void GetMentoringSystem(string guid,System.Action<string> callBack)
    {
        StartCoroutine(GetRequest(PathConfig.MENTORINGSYSTEM + guid, callBack));
    }
  
    /// <summary>
    /// 获取玩家体现余额
    /// </summary>
    /// <param name="guid"></param>
    /// <param name="callBack"></param>
    public void GetDrawingsdata(string guid, System.Action<string> callBack)
    {
        StartCoroutine(GetRequest(PathConfig.DRAWINGS + guid, callBack));
    }

    public void SendDrawingsdata(string msg)
    {
        StartCoroutine(Post(PathConfig.UPDRAWINGS, msg));
    }
    public void SendMentoringSystem(string content)
    {
        StartCoroutine(Post(PathConfig.UPDATEMENTORINGSYSTEM, content));
    }
    //提现
    /// <summary>
    /// 玩家提现
    /// </summary>
    /// <param name="content"></param>
    /// <param name="callBack"></param>
    public void ApplyCrash(string content, System.Action<string> callBack)
    {
        // This send takes a callback, so the caller sees the server's decrypted reply.
        StartCoroutine(Post(PathConfig.APPLYRAWINGS, content, callBack));
    }
    //获取网络图片
    IEnumerator GetRequestTex(string url, System.Action<Texture> callBack)
    {
        // The url is used as given, without the URL prefix.
        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {

            // The default handler is replaced so the body is decoded as a texture.
            webRequest.downloadHandler = new DownloadHandlerTexture();
            yield return webRequest.SendWebRequest();
            if (webRequest.isNetworkError)
            {
                Debug.Log(": Error: " + webRequest.error);
                // On a network error the callback gets null instead of a texture.
                Tools.Notify(callBack, null);
                yield break;
            }

            Texture content= DownloadHandlerTexture.GetContent(webRequest);
          
            Tools.Notify(callBack, content);
        }
    }

    public void GetNetTex(string url, System.Action<Texture> callBack)
    {
        StartCoroutine(GetRequestTex(url, callBack));
    }
}
