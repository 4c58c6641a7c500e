/// <summary>
/// Particle effect drawn on the Default layer with the Monster sorting layer.
/// </summary>
public class TipParticleEffectEntity : ParticleEffectEntity
{
    protected override void Init()
    {
        base.Init();
        Layer = GlobalEnum.Layer.Default;
        SortingLayer = GlobalEnum.EntityLayer.Monster;
    }
}
