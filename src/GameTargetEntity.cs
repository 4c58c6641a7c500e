/*
 * Target monsters must not reach: Init makes its box collider a trigger, which MonsterEntity
 * treats as game failure.
 */
using UnityEngine;

public class GameTargetEntity : Entity
{
    [SerializeField]
    private Animation m_TowerAnim;

    private float deidTime;

    protected override void Init()
    {
        base.Init();
        BoxCollider2D boxCollider2D = GetComponent<BoxCollider2D>();
        if (boxCollider2D != null)
        {
            boxCollider2D.isTrigger = true;
        }
    }
}
