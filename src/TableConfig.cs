/// <summary>
/// Adds only a string array field, tables, to BaseTable.
/// </summary>
public class TableConfig : BaseTable
{
    public string[] tables;
}
