/*
 * Loads the configuration tables into a dictionary keyed by container type and serves their rows
 * by type or by Id. Init reads a TableConfig listing row type names. For each name it deserializes
 * the matching Jsons/ text asset into the type named with an extra "s", then runs that container's
 * Init before storing it. GetTables and GetTableById map a row type to its container the same way
 * and return null for anything not loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class TableManager : Singleton<TableManager>
{
    protected override void OnDestroy()
    {
        allTables.Clear();
        base.OnDestroy();
    }

    public void Init()
    {
        IResourceMgr resourceManager = ResourceMgr.GetManager(LoadType.Resource);
        TextAsset text = resourceManager.Load<TextAsset>("Jsons/TableConfig", AssetType.TextAsset);

        if (text != null && text.text != "")
        {
            TableConfig config = JsonUtility.FromJson<TableConfig>(text.text);

            if (config == null)
            {
                Debug.LogError("Config 初始化失败！");
                return;
            }

            // TableConfig is stored as a BaseTable; Dictionary.Add throws if Init runs a second
            // time, because this key already exists.
            allTables.Add(typeof(TableConfig), config);

            for (int i = 0; i < config.tables.Length; i++)
            {
                string strType = config.tables[i];
                // For example, AudioTable resolves to AudioTables; Type.GetType with a bare name
                // searches only the calling assembly and the core library.
                System.Type type = System.Type.GetType(strType + "s");
                if (type == null)
                {
                    Debug.LogError(strType + " 类型转换异常，找不到对应的类！-->" + strType);
                    // Each failure returns at once, so tables listed after the failing name stay
                    // unloaded while earlier ones remain.
                    return;
                }

                TextAsset assets = resourceManager.Load<TextAsset>("Jsons/" + strType, AssetType.TextAsset);
                if (assets == null)
                {
                    Debug.LogError(strType + " 初始化失败！");
                    return;
                }

                BaseTable table = JsonUtility.FromJson(assets.text, type) as BaseTable;

                if (table == null)
                {
                    Debug.LogError(type + " 反序列化失败！");
                    return;
                }

                table.Init();
                // A name listed twice in the config makes Add throw.
                allTables.Add(type, table);
            }
        }
    }
    private System.Type GetType<T>() where T : BaseTable
    {
        // typeof(T) converts to its full name, which matches the bare container name only for
        // types outside any namespace.
        return System.Type.GetType(typeof(T) + "s");
    }

    public List<T> GetTables<T>() where T : BaseTable
    {
        var type = GetType<T>();
        if (type == null)
        {
            Debug.LogError(" 没有此类型的Table：" + typeof(T));
            return null;
        }

        if (allTables.ContainsKey(type))
        {
            List<T> list = new List<T>();
            // A fresh list is built on each call, so callers can change it without touching the
            // stored rows.
            int count = allTables[type].DataArray.Count;
            for (int i = 0; i < count; i++)
            {
                list.Add(allTables[type].DataArray[i] as T);
            }
            return list;
        }
        else
        {
            return null;
        }
    }
    public T GetTableById<T>(int id) where T : BaseTable
    {
        var type = GetType<T>();

        if (type != null && allTables.ContainsKey(type))
        {
            BaseTable table = allTables[type].DataArray.Find(a => a.Id == id);

            if (table != null)
            {
                return table as T;
            }
            else
            {
                // Only a missing Id is logged; a type that is not loaded returns null with no
                // message.
                Debug.LogError(type + "表没有找到 Id：" + id);
            }
        }

        return null;
    }

    Dictionary<System.Type, BaseTable> allTables = new Dictionary<System.Type, BaseTable>();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

}
