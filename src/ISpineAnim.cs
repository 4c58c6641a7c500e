/// <summary>
/// Marks an object that plays Spine animations (Entity).
/// </summary>
public interface ISpineAnim
{
}
