/*
 * Wraps a rewarded-video ad SDK behind a singleton. InitData must run first: it starts the SDK and
 * registers a listener that shows an ad as soon as one loads. PlayReward stores the caller's
 * callback and the ad type's name, reports the request, then loads a video. The listener's reward
 * notification calls OnResult, which reports success and hands the result to the stored callback
 * after a short delay. ResultNotify and curId hold only the latest request.
 */
using AnyThinkAds.Api;
using System.Collections.Generic;
using UnityEngine;

public class AD_CSJ_Manager : SingleDataMgr<AD_CSJ_Manager>
{
    public enum RewardADType
    {
        /// <summary>
        /// Later members count up from 101, so Reward7 is 107; PlayReward uses the member name, not
        /// the number, as the event id.
        /// </summary>
        Reward1 = 101,
        Reward2,
        Reward3,
        Reward4,
        Reward5,
        Reward6,
        Reward7,
    }

    public enum BannerType
    {
        Banner1,
        Banner2,
    }

    //场景激励视频ID--General
    public string mPlacementId_rewardvideo_all = "YOUR_PLACEMENT_ID"; //字母和数字的组合,应用上传穿山甲平台后产生的唯一标识

    public ATCallbackListener callbackListener;
    public System.Action<bool> ResultNotify;
    public string curId;

    public void InitData()
    {
        ATSDKAPI.initSDK("YOUR_APP_ID", "YOUR_APP_KEY");

        callbackListener = new ATCallbackListener();
        // Loading and showing are chained: each completed load shows the ad immediately for the
        // general placement.
        callbackListener.OnRewardedVideoAdNotity += () =>
        {
            ATRewardedVideo.Instance.showAd(mPlacementId_rewardvideo_all);
        };
        callbackListener.OnRewardNotity += OnResult;

        ATRewardedVideo.Instance.setListener(callbackListener);
    }

    public void PlayReward(RewardADType reward, System.Action<bool> callBack)
    {
        // A second call before the result arrives replaces the callback, so the earlier caller is
        // never notified.
        ResultNotify = callBack;
        curId = reward.ToString();
        Singleton<FGNetManager>.Instance.EventReport(reward.ToString(), false, false);
        Debug.Log("Developer show video....");
        loadVideo();
    }

    void OnResult(bool result)
    {
        string t = "";
        string k = "";
        foreach (var del in ResultNotify.GetInvocationList())
        {
            if (del != null)
            {
                t = t + del.Target.ToString();
                k = k + del.Method.Name;
            }
        }

        // Only a granted reward is reported as completed; a failure still reaches the callback.
        if (result)
        {
            Singleton<FGNetManager>.Instance.EventReport(curId, true, false);
            Singleton<FGNetManager>.Instance.KsadReport();
        }
        // The callback runs through a timed task half a second later rather than inside the SDK
        // notification.
        Singleton<TimeMgr>.Instance.AddTask(0.5f, false, () => {
            Tools.Notify(ResultNotify, result);
        });

    }

    public void PlayBanner(BannerType banner1)
    {
    }

    public void Do_DisposedBannerAD()
    {
    }

    //更新激励视频
    public void loadVideo()
    {
        Debug.Log("Developer init video....placementId:" + mPlacementId_rewardvideo_all);
        var paramters = new Dictionary<string, string>();
        paramters.Add("UserId", "test_user_id");
        paramters.Add("UserExtraData", "test_user_extra_data");
        ATRewardedVideo.Instance.loadVideoAd(mPlacementId_rewardvideo_all, paramters);
    }

}
