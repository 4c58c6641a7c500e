/*
 * Stretches this object along local Y in proportion to its distance from a target, each physics
 * step, until stopped or disabled.
 */
using UnityEngine;

public class ScaleEffectComp : MonoBehaviour {

    Transform target;
    bool dirUp;
    float scaleStandard;
    float offset;

    public void PlayAnim(Transform target,bool dirUp= true,float offset= 0) {
        this.target = target;
        this.dirUp = dirUp;
        // offset only shapes this factor: 0 gives 0.1, so a distance of 5 sets Y to 0.5, or -0.5
        // when dirUp is false.
        scaleStandard = 0.2f / (2 + offset); 
        UpdateEffect();
    }

    public void Stop() {
        target = null;
    }

    private void FixedUpdate() {
        if (target == null) {
            return;
        }
        UpdateEffect();
    }

    void UpdateEffect() {
        var dis = Vector2.Distance(transform.position, target.position);
        var directation = dirUp ? 1 : -1;

        transform.localScale = new Vector3(transform.localScale.x, dis * scaleStandard * directation, 0);
    }
    private void OnDestroy() {
        Stop();
    }

    private void OnDisable() {
        Stop();
    }
}
