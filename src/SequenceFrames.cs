/*
 * Plays the serialized sprites on this object's SpriteRenderer through AnimMgr, passing the
 * renderer to each play, stop and pause call.
 */
using System;
using UnityEngine;

public class SequenceFrames : MonoBehaviour {

    protected SpriteRenderer Renderer;
    [SerializeField]
    protected Sprite[] sprites;

    void Awake () {
        Renderer = GetComponent<SpriteRenderer>();		
	}

    public void PlayAnim(float speed = 30, bool isCircle =true, bool isRecover =false, Action callBack = null) {
        // Nothing happens when AnimMgr has no instance.
        Singleton<AnimMgr>.Instance?.PlayAnim(Renderer,sprites,speed,isCircle,isRecover, callBack);
    }
    public void StopAnim() {
        Singleton<AnimMgr>.Instance?.StopAnim(Renderer);
    }

    private void Update() {
        // Key A plays once and logs when done; key S pauses.
        if (Input.GetKeyDown(KeyCode.A)) {
            PlayAnim(30, false, false, () => {
                Debug.Log("播放完毕");
            });
        }

        if (Input.GetKeyDown(KeyCode.S)) {
            Singleton<AnimMgr>.Instance?.PauseAnim(Renderer);
        }
    }

}
