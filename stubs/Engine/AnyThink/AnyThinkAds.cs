// Stand-in for the AnyThink (TopOn) ads plug-in (AnyThinkAds.Api; no ad network here): rewarded videos load and play over later frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnyThinkAds.Api
{
    // Details of the shown ad; src reads none of them.
    public class ATCallbackInfo
    {
    }

    public interface ATRewardedVideoListener
    {
        void onRewardedVideoAdLoaded(string placementId);
        void onRewardedVideoAdLoadFail(string placementId, string code, string message);
        void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayFail(string placementId, string code, string message);
        void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayClicked(string placementId, ATCallbackInfo callbackInfo);
        void onReward(string placementId, ATCallbackInfo callbackInfo);
    }

    public class ATSDKAPI
    {
        public static void initSDK(string appId, string appKey)
        {
            // Only logs the app id, and appKey is ignored, so nothing is set up here, whereas the
            // real plug-in initializes the ad SDK with both values.
            Debug.Log("AnyThink: initSDK appId " + appId);
        }
    }

    // Callbacks come on later frames: loaded one frame after loadVideoAd (load failed instead while the
    // setting GAME_AD_NO_FILL is 1, as with no network or no ad to fill); for showAd, play start, then after
    // 1 s of unscaled engine time play end and reward, then closed on the next frame.
    public class ATRewardedVideo
    {
        public const float AdLength = 1f;
        static ATRewardedVideo s_Instance;
        ATRewardedVideoListener m_Listener;
        readonly HashSet<string> m_Loaded = new HashSet<string>();
        readonly List<Pending> m_Pending = new List<Pending>();

        class Pending { public float wait; public int frame; public Action action; }

        public static ATRewardedVideo Instance { get { return s_Instance ?? (s_Instance = new ATRewardedVideo()); } }

        public void setListener(ATRewardedVideoListener listener) { m_Listener = listener; }

        public void loadVideoAd(string placementId, Dictionary<string, string> pairs)
        {
            Debug.Log("AnyThink: loadVideoAd " + placementId);
            // The pairs of extra load settings are ignored in this stub. Only this setting chooses
            // between loaded and load failed, and it is read when loading starts, not when the
            // callback runs a frame later.
            bool noFill = Environment.GetEnvironmentVariable("GAME_AD_NO_FILL") == "1";
            Later(0, () =>
            {
                if (noFill)
                {
                    Debug.Log("AnyThink: load failed, no fill for " + placementId);
                    if (m_Listener != null) m_Listener.onRewardedVideoAdLoadFail(placementId, "-1", "no fill");
                    return;
                }
                m_Loaded.Add(placementId);
                Debug.Log("AnyThink: loaded " + placementId);
                if (m_Listener != null) m_Listener.onRewardedVideoAdLoaded(placementId);
            });
        }

        public void showAd(string placementId)
        {
            Debug.Log("AnyThink: showAd " + placementId);
            if (!m_Loaded.Remove(placementId))
            {
                Later(0, () =>
                {
                    Debug.Log("AnyThink: play failed, no ad loaded for " + placementId);
                    if (m_Listener != null) m_Listener.onRewardedVideoAdPlayFail(placementId, "-1", "no ad is ready");
                });
                return;
            }
            ATCallbackInfo info = new ATCallbackInfo();
            Later(0, () =>
            {
                Debug.Log("AnyThink: ad playing " + placementId);
                if (m_Listener != null) m_Listener.onRewardedVideoAdPlayStart(placementId, info);
                Later(AdLength, () =>
                {
                    Debug.Log("AnyThink: ad finished, reward " + placementId);
                    if (m_Listener != null) { m_Listener.onRewardedVideoAdPlayEnd(placementId, info); m_Listener.onReward(placementId, info); }
                    Later(0, () =>
                    {
                        Debug.Log("AnyThink: ad closed " + placementId);
                        if (m_Listener != null) m_Listener.onRewardedVideoAdPlayClosed(placementId, true, info);
                    });
                });
            });
        }

        // Runs the action on a later frame once the wait (unscaled seconds) has passed.
        void Later(float wait, Action action)
        {
            EngineLoop.Ticking -= Tick;
            EngineLoop.Ticking += Tick;
            m_Pending.Add(new Pending { wait = wait, frame = EngineLoop.FrameCount, action = action });
        }

        void Tick()
        {
            var due = new List<Action>();
            for (int i = 0; i < m_Pending.Count; i++)
            {
                Pending p = m_Pending[i];
                if (p.frame == EngineLoop.FrameCount) continue;
                p.wait -= Time.unscaledDeltaTime;
                if (p.wait > 0) continue;
                due.Add(p.action);
                m_Pending.RemoveAt(i--);
            }
            foreach (Action a in due) a();
        }
    }
}
