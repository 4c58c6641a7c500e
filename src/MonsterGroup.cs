/// <summary>
/// Wraps a MonsterGroupTable row and hands out its Id and its monster id array, the row's own array
/// rather than a copy.
/// </summary>
public class MonsterGroup {
    MonsterGroupTable m_MonsterGroupTable;

    public MonsterGroup(MonsterGroupTable monsterGroupTable) {
        m_MonsterGroupTable = monsterGroupTable;
    }

    public int GroupId {
        get {
            return m_MonsterGroupTable.Id;
        }
    }

    public int[] MonsterIds {
        get {
            return m_MonsterGroupTable.MonsterGroup;
        }
    }
}
