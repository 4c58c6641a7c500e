using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// 通用工具
/// </summary>
public static class Tools
{
    #region 事件通知
    // Null-safe invoke: events without listeners are null.
    public static void Notify(Action action)
    {
        if (action != null) action();
    }

    public static void Notify<T>(Action<T> action, T value)
    {
        if (action != null) action(value);
    }

    public static void Notify<T1, T2>(Action<T1, T2> action, T1 a, T2 b)
    {
        if (action != null) action(a, b);
    }
    #endregion

    /// <summary>
    /// 彩色日志
    /// </summary>
    public static void Debug(GlobalEnum.DebugColor color, string message)
    {
        if (color == GlobalEnum.DebugColor.Normal)
            UnityEngine.Debug.Log(message);
        else
            UnityEngine.Debug.Log("<color=" + color.ToString().ToLower() + ">" + message + "</color>");
    }

    /// <summary>
    /// 倒计时文本: mm:ss, or hh:mm:ss from one hour up
    /// </summary>
    public static string GetTime(int seconds)
    {
        seconds = Mathf.Max(0, seconds);
        int h = seconds / 3600, m = seconds % 3600 / 60, s = seconds % 60;
        return h > 0 ? string.Format("{0:D2}:{1:D2}:{2:D2}", h, m, s) : string.Format("{0:D2}:{1:D2}", m, s);
    }

    /// <summary>
    /// 获取组件，没有就添加
    /// </summary>
    public static T GetComponent<T>(GameObject go) where T : Component
    {
        T com = go.GetComponent<T>();
        if (com == null)
            com = go.AddComponent<T>();
        return com;
    }

    /// <summary>
    /// Reparents to the parent's origin: zero local position and rotation, scale one.
    /// </summary>
    public static void SetParent(Transform child, Transform parent)
    {
        child.SetParent(parent, true);
        child.localPosition = Vector3.zero;
        child.localScale = Vector3.one;
        child.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Like SetParent, but the child keeps its local scale.
    /// </summary>
    public static void SetParentKeepScale(this Transform child, Transform parent)
    {
        child.SetParent(parent, false);
        child.localPosition = Vector3.zero;
        child.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Angle in degrees (Z rotation) of the direction from "from" to "to".
    /// </summary>
    public static float GetAngle(Transform from, Transform to)
    {
        Vector3 dir = to.position - from.position;
        return Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Whether point lies in the rectangle of that height and width around center (MaskEvent passes
    /// the height first).
    /// </summary>
    public static bool InRect(Vector3 center, float height, float width, Vector3 point)
    {
        return Mathf.Abs(point.x - center.x) <= width * 0.5f && Mathf.Abs(point.y - center.y) <= height * 0.5f;
    }

    /// <summary>
    /// 0..1
    /// </summary>
    public static float GetRandomPercent()
    {
        return UnityEngine.Random.Range(0f, 1f);
    }

    /// <summary>
    /// 调试画线 (TestToolMgr.CannonlineRend)
    /// </summary>
    public static void ShowLineDraw(List<Vector3> points)
    {
        LineRenderer line = Singleton<TestToolMgr>.Instance.CannonlineRend;
        if (line == null) return;
        line.positionCount = points.Count;
        line.SetPositions(points.ToArray());
    }

    /// <summary>
    /// 打字机效果: shows the content one character more at a time over duration.
    /// </summary>
    public static void DOText(TextMeshProUGUI text, string content, float duration, Action onComplete)
    {
        float count = 0;
        text.text = "";
        DOTween.To(() => count, x => { count = x; text.text = content.Substring(0, (int)x); }, content.Length, duration)
            .SetEase(Ease.Linear).OnComplete(() => Notify(onComplete));
    }
}

namespace EventFrameWork
{
    public static class ActionExtension
    {
        public static void Notify(this Action action)
        {
            Tools.Notify(action);
        }
    }
}
