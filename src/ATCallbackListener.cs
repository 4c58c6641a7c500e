using UnityEngine;
using AnyThinkAds.Api;
using System;

/// <summary>
/// Only two callbacks reach game code: a finished load raises OnRewardedVideoAdNotity; a close, a
/// failed load or a failed play raises OnRewardNotity (false for the failures). All the others only log.
/// </summary>
public class ATCallbackListener : ATRewardedVideoListener
{
    public Action OnRewardedVideoAdNotity;
    public Action<bool> OnRewardNotity;
    public void onRewardedVideoAdLoaded(String placementId)
    {
        //激励视频加载完成，可以开始展示激励视频。
        Tools.Notify(OnRewardedVideoAdNotity);
        Debug.Log("Developer onRewardedVideoAdLoaded------");
    }
    public void onRewardedVideoAdLoadFail(String placementId, String code, String message)
    {//激励视频加载失败。
        Debug.Log("Developer onRewardedVideoAdLoadFail------:code" + code + "--message:" + message);
        Tools.Notify(OnRewardNotity, false);
    }
    public void onRewardedVideoAdPlayStart(String placementId, ATCallbackInfo callbackInfo)
    {//激励视频播放开始。
        Debug.Log("Developer onRewardedVideoAdPlayStart------");
    }
    public void onRewardedVideoAdPlayEnd(String placementId, ATCallbackInfo callbackInfo)
    {//激励视频播放结束。
        Debug.Log("Developer onRewardedVideoAdPlayEnd------");
    }
    public void onRewardedVideoAdPlayFail(String placementId, String code, String message)
    {//激励视频播放失败。
        Debug.Log("Developer onRewardedVideoAdPlayFail------code:" + code + "---message:" + message);
        Tools.Notify(OnRewardNotity, false);
    }
    public void onRewardedVideoAdPlayClosed(String placementId, bool isReward, ATCallbackInfo callbackInfo)
    {//激励视频关闭。
        Debug.Log("Developer onRewardedVideoAdPlayClosed------isReward:" + isReward);
        // The reward result goes out on close, not in onReward. Listeners learn whether the ad
        // paid out only after it has been dismissed.
        Tools.Notify(OnRewardNotity,isReward);
    }
    public void onRewardedVideoAdPlayClicked(String placementId, ATCallbackInfo callbackInfo)
    {//激励视频触发点击。
        Debug.Log("Developer onRewardVideoAdPlayClicked------");
    }
    public void onReward(String placementId, ATCallbackInfo callbackInfo)
    {//激励视频获得奖励。
        Debug.Log("Developer onReward------");
    }
}
