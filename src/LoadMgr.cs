using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives login: sign in, fetch player info, then run every registered init step; the stored
/// callback fires once all steps have reported back through OnInit, the failure callback when the
/// login or player info reply is empty or fails to parse.
/// </summary>
public class LoadMgr : Singleton<LoadMgr>
{
    System.Action LoginFinishedNotify;
    System.Action LoginFailedNotify;
    //加载列表
    List<Action> InitList = new List<System.Action>();
    int InitCount;
    public void LoginGuest(System.Action callBack, System.Action failCallBack)
    {
        Init();
        LoginGuestData LG = new LoginGuestData(GlobalGameData.PlayerCode);
        Singleton<NetManager>.Instance.LoginGuest(JsonUtility.ToJson(LG), OnPlayerLogin);
        // The request finishes no earlier than a later frame, so storing the callback after
        // starting it still comes before OnPlayerLogin runs.
        LoginFinishedNotify = callBack;
        LoginFailedNotify = failCallBack;
    }
    public void Login(System.Action callBack, System.Action failCallBack)
    {
        Init();
        Singleton<NetManager>.Instance.Login(GlobalGameData.PlayerCode, OnPlayerLogin);
        LoginFinishedNotify = callBack;
        LoginFailedNotify = failCallBack;
    }

    private void OnPlayerLogin(string loginData)
    {
        var loginJson = NetHelper.GetObject<LoginData>(loginData);
        if (loginJson != null)
        {
            Singleton<NetManager>.Instance.GetPlayerInfo(loginJson.Guid, OnPlayerInit);
        }
        else OnLoginFailed();
    }

    // 登录失败: the init steps are added again by the next login, so this one's are dropped
    private void OnLoginFailed()
    {
        InitList.Clear();
        Tools.Notify(LoginFailedNotify);
    }

    private void Init()
    {
        InitList.Add(() =>
        {
            SingleDataMgr<SelectTreeDataMgr>.Instance.InitData(OnInit);
        });
        InitList.Add(() =>
        {
            SingleDataMgr<GanerrayDataMgr>.Instance.InitData(OnInit);
        });
        InitList.Add(() => SingleDataMgr<SignDataMgr>.Instance.InitData(OnInit));
        InitList.Add(() => SingleDataMgr<DefiniteHbMgr>.Instance.InitData(OnInit));
        InitList.Add(() => SingleDataMgr<DividendsDataMag>.Instance.InitData(OnInit));
        InitList.Add(() => SingleDataMgr<DrawingsDataMgr>.Instance.InitData(OnInit));
        InitList.Add(() => SingleDataMgr<MentoringSystemDataMgr>.Instance.InitData(OnInit));
        InitList.Add(() => SingleDataMgr<TaskDataMgr>.Instance.InitData(OnInit));
        
    }
    private void OnInit()
    {
        InitCount++;
        // Finishing depends on the count reaching the list size exactly, so each init step must
        // call OnInit once and only once.
        if (InitCount == InitList.Count)
        {
            Tools.Notify(LoginFinishedNotify);
            GlobalGameData.LoginInit = true;
        }
    }
    void OnPlayerInit(string playerData)
    {
       var playerJson =  NetHelper.GetObject<PlayerInfo>(playerData);
       if(playerJson!=null)
       {
           // Player data is handed over before any init step runs.
           SingleDataMgr<WordManager>.Instance.ReceiveNetData(new LoadData(playerJson));
            for (int i = 0; i < InitList.Count; i++)
            {
                Tools.Notify(InitList[i]);
            }
            Singleton<FGNetManager>.Instance.FGLoginAction();
        }
        else OnLoginFailed();
    }

    protected override void OnDestroy()
    {
        LoginFinishedNotify = null;
        LoginFailedNotify = null;
        base.OnDestroy();
    }
}
