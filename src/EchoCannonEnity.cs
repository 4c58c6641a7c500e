/// <summary>
/// Cannon that behaves exactly like NormalCannonEnity and adds nothing.
/// </summary>
public class EchoCannonEnity : NormalCannonEnity
{
    
}
