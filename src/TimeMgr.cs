using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 定时任务: runs delayed and repeating actions on game time (Time.deltaTime, so timeScale 0
/// pauses them). Tasks are matched by delegate equality; lives across scenes.
/// </summary>
public class TimeMgr : Singleton<TimeMgr>
{
    private class TimeTask
    {
        public float Interval;
        public float Left;
        public bool Repeat;
        public bool Pause;
        public bool Removed;
        public Action Action;
    }

    private List<TimeTask> m_Tasks = new List<TimeTask>();
    // Added since the last tick; they start counting from the next tick.
    private List<TimeTask> m_NewTasks = new List<TimeTask>();

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// 添加任务: once after seconds, or every seconds when repeat
    /// </summary>
    public void AddTask(float seconds, bool repeat, Action action)
    {
        m_NewTasks.Add(new TimeTask { Interval = seconds, Left = seconds, Repeat = repeat, Action = action });
    }

    /// <summary>
    /// 删除一个任务，没有返回false
    /// </summary>
    public bool RemoveTask(Action action)
    {
        TimeTask task = Find(action);
        if (task == null) return false;
        task.Removed = true;
        m_NewTasks.Remove(task);
        return true;
    }

    public bool ContainsTask(Action action)
    {
        return Find(action) != null;
    }

    public void PauseTask(Action action)
    {
        SetPause(action, true);
    }

    public void ResumeTask(Action action)
    {
        SetPause(action, false);
    }

    private TimeTask Find(Action action)
    {
        TimeTask task = m_Tasks.Find(t => !t.Removed && t.Action == action);
        return task ?? m_NewTasks.Find(t => t.Action == action);
    }

    private void SetPause(Action action, bool pause)
    {
        foreach (TimeTask t in m_Tasks) if (!t.Removed && t.Action == action) t.Pause = pause;
        foreach (TimeTask t in m_NewTasks) if (t.Action == action) t.Pause = pause;
    }

    private void Update()
    {
        m_Tasks.AddRange(m_NewTasks);
        m_NewTasks.Clear();
        float dt = Time.deltaTime;
        // Indexed loop: tasks added meanwhile wait in m_NewTasks, removed ones are only marked.
        for (int i = 0; i < m_Tasks.Count; i++)
        {
            TimeTask task = m_Tasks[i];
            if (task.Removed || task.Pause) continue;
            task.Left -= dt;
            if (task.Left > 0) continue;
            if (task.Repeat) task.Left += task.Interval;
            else task.Removed = true;
            Tools.Notify(task.Action);
        }
        m_Tasks.RemoveAll(t => t.Removed);
    }
}
