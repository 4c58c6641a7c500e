/*
 * Builds the chapter list from tables. For each chapterTable row, every GameLevelTable row with
 * the same Type becomes a GameLevelData, kept in table order. Each group is then wrapped in a
 * SectionData with the chapter's Id and Path.
 */
using UnityEngine;
using System.Collections.Generic;

public class SectionDataMgr : SingleDataMgr<SectionDataMgr>
{
    public List<SectionData> chapterDataList { get; private set; } = new List<SectionData>();

    public void InitData()
    {
        // Replaced rather than cleared, so calling InitData again rebuilds from scratch and any
        // list handed out earlier keeps its old contents.
        chapterDataList = new List<SectionData>();

        List<chapterTable> chapterTableList = Singleton<TableManager>.Instance.GetTables<chapterTable>();
        List<GameLevelTable> gameLevelTableList = Singleton<TableManager>.Instance.GetTables<GameLevelTable>();
        
        for(int i=0;i<chapterTableList.Count;i++)
        {
            chapterTable chapterTab= chapterTableList[i];
            List<GameLevelData> chapterData = new List<GameLevelData>();
            // A chapter whose Type matches no level still gets a SectionData with zero levels. A
            // level whose Type matches two chapter rows appears under both chapters.
            List<GameLevelTable> gameLevelsList = gameLevelTableList.FindAll(a=>a.Type == chapterTab.Type);

            for (int j = 0; j < gameLevelsList.Count; j++)
            {
                GameLevelTable gameLevelData = gameLevelsList[j];
                chapterData.Add(new GameLevelData(gameLevelData.Map));
            }

            SectionData data = new SectionData(chapterTab.Id,chapterTab.Path,chapterData);
            chapterDataList.Add(data);
        }
    }
}
