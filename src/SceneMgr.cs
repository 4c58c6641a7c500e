/*
 * Loads scenes at once or asynchronously and reports async progress as whole percentages through
 * ProgressValueNotify. The async load holds back activation until the reported progress reaches
 * 95. It then activates right away when active is true, or waits for ComeInScene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 场景管理
/// </summary>
public class SceneMgr : Singleton<SceneMgr>
{
    //加载场景进度
    public System.Action<int> ProgressValueNotify;
    private AsyncOperation AsyncOperation;
    /// <summary>
    /// 加载场景
    /// </summary>
	public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
    /// <summary>
    /// 通过异步加载场景Scene
    /// </summary>
    /// <param name="sceneName">Scene Name</param>
    /// <param name="active">Whether to jump directly</param>
    public void LoadSceneAsync(string sceneName, bool active = true)
    {
        StartCoroutine(loadScene(sceneName, active));
        Tools.Notify(ProgressValueNotify, 0);
    }

    IEnumerator loadScene(string name, bool active)
    {
        AsyncOperation = SceneManager.LoadSceneAsync(name);
        AsyncOperation.allowSceneActivation = false;
        WaitForSeconds wait = new WaitForSeconds(0.01f);
        int curValue = 0;
        int notifyValue = 0;

        while (!AsyncOperation.isDone)
        {
            // Progress stops at 0.9 while activation is held, so it is rescaled: 0.45 reports as
            // 50.
            curValue = (int)(Mathf.Clamp01(AsyncOperation.progress / 0.9f) * 100);
            // Reports each step separately with a 0.01 s pause, so the bar climbs by 1 even when
            // progress jumps.
            while (notifyValue < curValue)
            {
                Tools.Notify(ProgressValueNotify, ++notifyValue);
                yield return wait;
            }
            if (notifyValue >= 95)
            {
                Tools.Notify(ProgressValueNotify, notifyValue);
                AsyncOperation.allowSceneActivation = active;

            }
            yield return null;
        }
    }
    /// <summary>
    /// 打开场景
    /// </summary>
    public void ComeInScene()
    {
        // Needs a prior LoadSceneAsync call, since AsyncOperation is only set there.
        AsyncOperation.allowSceneActivation = true;
    }

    void Awake()
    {
        // The loading coroutine runs on this object, so it must survive the scene switch.
        DontDestroyOnLoad(gameObject);
    }

    protected override void OnDestroy()
    {
        ProgressValueNotify = null;
        base.OnDestroy();
    }
}
