/*
 * Chapter record that pairs an id and a sprite path with its ordered list of levels, built by
 * SectionDataMgr. The list itself is private and read only through a count and an index lookup.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class SectionData
{
    public int id { get; private set; }
    public string path { get; private set; }
    private List<GameLevelData> levelData { get; set; }
    public SectionData(int _id,string _path,List<GameLevelData> _levelData)
    {
        id = _id;
        path = _path;
        levelData = _levelData;
    }

    public int GetLevelDataCount()
    {
        return levelData.Count;
    }

    public GameLevelData GetLevelDataByIndex(int index)
    {
        // index must lie between 0 and GetLevelDataCount() - 1, because List indexing throws
        // ArgumentOutOfRangeException otherwise.
        return levelData[index];
    }
}

[System.Serializable]
public class GameLevelData
{
    public string mapPath { get; private set; }

    public GameLevelData(string _mapPath)
    {
        mapPath = _mapPath;
    }
}
