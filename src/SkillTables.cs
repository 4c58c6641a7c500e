/// <summary>
/// 技能表
/// </summary>
public class SkillTables : BaseTable
{
    public SkillTable[] SkillArray;
    
    // 初始化数据源
    public override void Init()
    {
        base.Init();

        // Copies every SkillTable row into the DataArray from BaseTable, keeping array order.
        for (int i = 0; i < SkillArray.Length; i++)
        {
            DataArray.Add(SkillArray[i]);
        }
    }
  
}
