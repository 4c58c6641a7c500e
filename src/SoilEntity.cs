/*
 * Trigger area that tells cannon entities whether they stand in it by calling CannonIsInPath on
 * enter and exit; other colliders are ignored.
 */
using UnityEngine;

public class SoilEntity : Entity {

    protected override void Init() {
        base.Init();
    }

    private void OnTriggerEnter2D(Collider2D other) {
        var entity = other.GetComponent<Entity>();
        if (entity != null) {
            var cannon = entity as CannonEntity;
            if (cannon != null) {
                cannon.CannonIsInPath(true);
            }
        }
    }

    /// <summary>
    /// Each soil reports alone, so leaving one of two overlapping soils still sends false.
    /// </summary>
    private void OnTriggerExit2D(Collider2D other) {
        var entity = other.GetComponent<Entity>();
        if (entity != null) {
            var cannon = entity as CannonEntity;
            if (cannon != null) {
                cannon.CannonIsInPath(false);
            }
        }
    }
}
