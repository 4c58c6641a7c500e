using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives login: sign in, fetch player info, then run every registered init step; the stored
/// callback fires once all steps have reported back through OnInit.
/// </summary>
public class LoadMgr : Singleton<LoadMgr>
{
    System.Action LoginFinishedNotify;
    //加载列表
    List<Action> InitList = new List<System.Action>();
    int InitCount;
    public void LoginGuest(System.Action callBack)
    {
        Init();
        LoginGuestData LG = new LoginGuestData(GlobalGameData.PlayerCode);
        Singleton<NetManager>.Instance.LoginGuest(JsonUtility.ToJson(LG), OnPlayerLogin);
        // The request finishes no earlier than a later frame, so storing the callback after
        // starting it still comes before OnPlayerLogin runs.
        LoginFinishedNotify = callBack;
    }
    public void Login(System.Action callBack)
    {
        Init();
        Singleton<NetManager>.Instance.Login(GlobalGameData.PlayerCode, OnPlayerLogin);
        LoginFinishedNotify = callBack;
    }

    private void OnPlayerLogin(string loginData)
    {
        var loginJson = NetHelper.GetObject<LoginData>(loginData);
        // If the login reply does not parse, the chain stops here and the login callback never
        // fires.
        if (loginJson != null)
        {
            Singleton<NetManager>.Instance.GetPlayerInfo(loginJson.Guid, OnPlayerInit);
        }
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
    }

    protected override void OnDestroy()
    {
        LoginFinishedNotify = null;
        base.OnDestroy();
    }
}
