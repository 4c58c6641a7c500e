/*
 * Holds the player's sharing and invitation state, loaded from the server and written back to it.
 * InitData asks NetManager for the data, and OnGetHead copies the parsed MentoringSystemData into
 * properties. Their private setters raise change events through Tools.Notify, while share url,
 * title, image and the offer fields change silently. AddShareTimes, ResetCurShareTime and
 * AddReward adjust the counts. SendData turns them into JSON with JsonUtility for NetManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MentoringSystemDataMgr : SingleDataMgr<MentoringSystemDataMgr>
{
    public Action<int> OnCurShareTimes;
    public Action<int> OnShareTimes;
    public Action<string> OnChangeMyHead;
    public Action<List<string>> OnChangeHeadList;

    private int m_curShareTimes;
    public int curShareTimes 
    {
        get { return m_curShareTimes; }
        private set
        {
            m_curShareTimes = value;
            Tools.Notify(OnCurShareTimes, value);
        }
    }
    private int m_shareTimes;
    public int shareTimes
    {
        get { return m_shareTimes; }
        private set
        {
            m_shareTimes = value;
            Tools.Notify(OnShareTimes, value);
        }
    }
    private string m_myHead;
    public string myHead
    {
        get { return m_myHead; }
        private set
        {
            m_myHead = value;
            Tools.Notify(OnChangeMyHead, value);
        }
    }
    private List<string> m_headList;
    public List<string> headList
    {
        get { return m_headList; }
        private set
        {
            m_headList = value;
            Tools.Notify(OnChangeHeadList, value);
        }
    }

    /// <summary>
    /// The setter is empty, so assigning shareUrl does nothing; OnGetHead writes this field
    /// directly, and the title and image work the same way.
    /// </summary>
    private string m_sheraUrl;
    public string shareUrl
    {
        get { return m_sheraUrl; }
        private set { }
    }

    private string m_sheraTitle;
    public string shareTitle
    {
        get { return m_sheraTitle; }
        private set { }
    }

    private string m_sheraImage;
    public string shareImage
    {
        get { return m_sheraImage; }
        private set { }
    }

    /// <summary>
    /// offer and offerReward raise no events, so readers must fetch them again to see changes.
    /// </summary>
    private int m_offer;
    public int offer
    {
        get { return m_offer; }
        private set { m_offer = value; }
    }

    private int m_offerReward;
    public int offerReward
    {
        get { return m_offerReward; }
        private set { m_offerReward = value; }
    }

    public void InitData(Action callBack)
    {
        // The callback runs only after OnGetHead has stored every field.
        Singleton<NetManager>.Instance.GetMentoringSystem(WordManager.Instance.CurPlayer.Guid,
            (content) =>
            {
                OnGetHead(content);
                Tools.Notify(callBack);
            });
    }

    /// <summary>
    /// Loads the given player's data into this same instance, replacing the current values, with no
    /// completion callback.
    /// </summary>
    public void InitData(string guid)
    {
        Singleton<NetManager>.Instance.GetMentoringSystem(
            guid,
            OnGetHead);
    }

    private void OnGetHead(string initData)
    {
        Debug.Log("MentoringSystem initData == " + initData);
        MentoringSystemData data = NetHelper.GetObject<MentoringSystemData>(initData);
        // The events fire one by one in this order, so an OnChangeMyHead handler still sees the
        // old head list and counts.
        myHead = data.MyHead;
        headList = data.HeadList;
        curShareTimes = data.CurShareTimes;
        shareTimes = data.ShareTimes;
        m_sheraUrl = data.Url;
        m_sheraTitle = data.Title;
        m_sheraImage = data.Image;
        offer = data.Offer;
        offerReward = data.OfferReward;
    }

    /// <summary>
    /// Fires OnCurShareTimes, then OnShareTimes.
    /// </summary>
    public void AddShareTimes()
    {
        curShareTimes++;
        shareTimes++;
    }

    public void ResetCurShareTime()
    {
        // Only the current count resets; the running shareTimes total is kept.
        curShareTimes = 0;
    }

    public void AddReward()
    {
        offerReward += 1;
    }

    public void SendData()
    {
        // Sends an empty head list and a constant reward of 1, whereas the guid overload sends
        // offerReward.
        SendMentoringSystemData saveData = new SendMentoringSystemData(WordManager.Instance.CurPlayer.Guid, m_shareTimes, m_curShareTimes, "", 1);
        Singleton<NetManager>.Instance.SendMentoringSystem(JsonUtility.ToJson(saveData));
    }

    public void SendData(string guid)
    {
        SendMentoringSystemData saveData = new SendMentoringSystemData(guid, m_shareTimes, m_curShareTimes, "", offerReward);
        Debug.Log("SavePlayerCannons ==>" + JsonUtility.ToJson(saveData));
        Singleton<NetManager>.Instance.SendMentoringSystem(JsonUtility.ToJson(saveData));
    }
}

[Serializable]
public class MentoringSystemData
{
    public string MyHead;
    public List<string> HeadList;
    public int CurShareTimes;
    public int ShareTimes;
    public string Url;
    public string Title;
    public string Image;
    public int Offer;
    public int OfferReward;
}[Serializable]
public class SendMentoringSystemData
{
    /// <summary>
    /// JsonUtility writes these public field names as keys; CurShareTime is singular here, while
    /// the received data uses CurShareTimes.
    /// </summary>
    public string Guid;
    public int ShareTimes;
    public int CurShareTime;
    public string HeadList;
    public int OfferReward;
    public SendMentoringSystemData(string _giud, int _shareTimes, int _curShareTime, string _headList, int _offerReward)
    {
        Guid = _giud;
        ShareTimes = _shareTimes;
        CurShareTime = _curShareTime;
        HeadList = _headList;
        OfferReward = _offerReward;
    }
}
