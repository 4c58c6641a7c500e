/*
 * Lazily created singleton for task data. Init asks NetManager for the player's task log, and
 * OnInit parses it into TaskNetDatas and logs each entry. AddTask looks up a TaskTable and raises
 * OnTaskChangeNotify through the TaskId setter. SendTaskLog builds a TaskLog and sends it as JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SingletonDataMgr
{
    private static SingletonDataMgr instance;
    public static SingletonDataMgr Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SingletonDataMgr();

            }
            return instance;
        }
    }
    private SingletonDataMgr()
    {

    }

    public System.Action<TaskTable> OnTaskChangeNotify;
    private int m_TaskId;
    public int TaskId
    {
        get { return m_TaskId; }
        private set
        {
            m_TaskId = value;
            // Notifies with m_CurTaskTable rather than the id. AddTask must therefore store the
            // table before setting TaskId, or listeners would receive the previous table.
            Tools.Notify(OnTaskChangeNotify, m_CurTaskTable);
        }
    }

    public void Init(string giud)
    {
        Singleton<NetManager>.Instance.GetLogTask(giud, OnInit);
    }

    private void OnInit(string initData)
    {
        m_CurNetdatas = NetHelper.GetObject<TaskNetDatas>(initData);
        for (var i = 0; i < m_CurNetdatas.Tasks.Length; i++)
        {
            TaskNetDatas.TaskNetData temp = m_CurNetdatas.Tasks[i];
            Debug.Log(temp.id+" ; "+temp.Received);
        }
    }

    public void AddTask(int taskid)
    {
        m_CurTaskTable = Singleton<TableManager>.Instance.GetTableById<TaskTable>(taskid);
        TaskId = taskid;
    }

    public void SendTaskLog(string giud, List<TaskLog.Task> tempList)
    {
        TaskLog task = new TaskLog();
        task.Guid = giud;
        List<TaskLog.Task> temp1 = new List<TaskLog.Task>();
        foreach (var item in tempList)
        {
            // Each entry is copied into a new Task, so the sent list shares no objects with the
            // caller's list.
            temp1.Add(new TaskLog.Task(item.Type, item.Received));
        }
        task.Tasks = temp1;
        Debug.Log("SavePlayerCannons ==>" + JsonUtility.ToJson(task));
        Singleton<NetManager>.Instance.SendLogTask(JsonUtility.ToJson(task));
    }

    //当前有效任务
    private List<TaskTable> taskTables;
    private TaskTable m_CurTaskTable;
    private TaskNetDatas m_CurNetdatas;

}

[Serializable]
public class TaskNetDatas
{
    public TaskNetData[] Tasks;
   
    [Serializable]
    public class TaskNetData {
        public int id;
        public bool Received;
    }
}

//保存用户行为数据
[Serializable]
public class TaskLog
{
    /// <summary>
    /// JsonUtility serializes these public fields by name, so renaming them changes the keys in the
    /// sent JSON.
    /// </summary>
    public string Guid;
    public List<Task> Tasks;
    [Serializable]
    public class Task
    {
        public int Type;
        public bool Received;

        public Task(int Type, bool _Received)
        {
            this.Type = Type;
            this.Received = _Received;
        }
    }
}
