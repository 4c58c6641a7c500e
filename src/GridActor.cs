/// <summary>
/// Actor that adds nothing to the table row and guid stored by the base constructor.
/// </summary>
public class GridActor : Actor {

    public GridActor(BaseTable table, int guid) : base(table, guid) {
    }
}
