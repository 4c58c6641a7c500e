/*
 * Bridges to the Android activity for WeChat login, sharing and device identifiers. Awake gets the
 * current activity through UnityPlayer, and Start asks it for the IMEI, OAID and Android ID.
 * OnImeiIO, OnOaidIO and OnAndroidIDIO store the returned strings on FGNetManager, turning null
 * into an empty string. LoginWX starts the WeChat login and keeps the callback, which WXCODE later
 * invokes with the code.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UnityWX : Singleton<UnityWX>
{
    private Action<string> WxLoginNotify;

    public string Secret = "YOUR_SECRET";


    private AndroidJavaClass m_GameHelperJavaClass;
    private AndroidJavaObject _javaObject;

    private AndroidJavaClass androidJavaClass;
    private AndroidJavaObject androidJavaObject;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

        androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
    }

    public void TestLoginWX()
    {
        LoginWX(WxLoginNotify);
    }

    void Start()
    {
        androidJavaObject.Call("getIMEI");
        Debug.Log("=================imeiid" + FGNetManager.Imeiid);
        androidJavaObject.Call("GetOAID");
        Debug.Log("==================Oaid" + FGNetManager.Oaid);
        androidJavaObject.Call("getAndroidId");
        Debug.Log("====================androidid" + FGNetManager.AndroidID);
    }
    /// <summary>
    /// 登陆微信
    /// </summary>
    /// <param name="callBack"></param>
    public void LoginWX(Action< string> callBack)
    {
        
        // Does nothing if the activity wasn't obtained; the callback is stored only when the login
        // call is made.
        if (androidJavaObject != null)
        {
            androidJavaObject.Call("WXlogin");
            WxLoginNotify = callBack;
        }
    }

    //微信登陆基本信息
    public void WXCODE(string code)
    {

        Debug.Log("WXcodeID received");
        // Passes the code to the callback stored by the last LoginWX call.
        Tools.Notify(WxLoginNotify, code);
    }

    public void WXshare(string url, string title, string image)
    {
        // Arguments reach the Java WXShare method in the order url, title, image.
        androidJavaObject.Call("WXShare", new object[] { url, title, image });
    }

    public void OnImeiIO(string msg)
    {
        if (msg != null)
        {
            FGNetManager.Imeiid = msg;
        }
        else
        {
            FGNetManager.Imeiid = "";
        }

    }
    public void OnOaidIO(string msg)
    {
        if (msg != null)
        {
            FGNetManager.Oaid = msg;
        }
        else
        {
            FGNetManager.Oaid = "";
        }

    }
    public void OnAndroidIDIO(string msg)
    {
        if (msg != null)
        {
            FGNetManager.AndroidID = msg;
        }
        else
        {
            FGNetManager.AndroidID = "";
        }

    }
}
