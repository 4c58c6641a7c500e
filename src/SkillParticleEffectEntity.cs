/// <summary>
/// Particle effect that, after base setup, adds itself to a monster target's EffectEntity
/// collection.
/// </summary>
public class SkillParticleEffectEntity : ParticleEffectEntity
{
    public override void InitEffect(string path, Entity target, bool isChild = false, float yOffset = 0f,int loop = 0)
    {
        base.InitEffect(path, target, isChild, yOffset, loop);
        if (this.target is MonsterEntity monsterEntity)
        {
            monsterEntity.EffectEntity.Add(this);
        }
    }
}
