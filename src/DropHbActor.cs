/// <summary>
/// Actor built from an AirDropHBTable row that uses its guid as its GridIndex as well.
/// </summary>
public class DropHbActor : Actor {

    public int GridIndex { get; private set;}

    public AirDropHBTable AirDropHBTable{ get; private set; }

    public DropHbActor(AirDropHBTable table, int guid) : base(table, guid) {
        AirDropHBTable = table;
        GridIndex = guid;
    }
}
