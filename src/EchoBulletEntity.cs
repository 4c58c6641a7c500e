/*
 * Moves and hits exactly like NormalBulletEntity, adding nothing of its own.
 */
using UnityEngine;

public class EchoBulletEntity : NormalBulletEntity
{
}
