/*
 * Moves its GameObject each physics step from a MoveData: toward a target Transform, easing in and
 * turning to face it, or along a fixed local direction. Move, ChangeSpeed and Stop edit that one
 * shared MoveData, and disabling or destroying the component stops it.
 */
using System;
using UnityEngine;
public enum Direct {
    Left,
    Right,
    Up,
    Down
}

public class MoveData {
    public Transform Target;
    public float Speed;
    public Direct Direct;

    public MoveData(Transform start, Transform target, float speed) {
        Target = target;
        Speed = speed;
    }

    public MoveData(Direct direct, float speed) {
        this.Direct = direct;
        Speed = speed;
    }
}

public class MoveComp : MonoBehaviour {
    public Action OnTransformChangeNotify;
    MoveData data;

    private void FixedUpdate() {
        if(data == null) {
            return;
        }
        // A destroyed target compares equal to null in Unity, so the move falls through to Direct,
        // which stays Left when the target constructor was used.
        if(data.Target != null) {
            // Covers a fraction of the remaining gap each step: speed 2 at a 0.02 step moves 20%,
            // so it slows near the target.
            transform.position = Vector3.Lerp(transform.position, data.Target.position, Time.deltaTime * data.Speed * 5);
            transform.localEulerAngles = new Vector3(0, 0, Tools.GetAngle(transform, data.Target));
            return;
        }
        else {
            switch(data.Direct) {
                case Direct.Left:
                    transform.Translate(Vector3.left * Time.deltaTime * data.Speed * 5);
                    break;
                case Direct.Right:
                    transform.Translate(Vector3.right * Time.deltaTime * data.Speed * 5);
                    break;
                case Direct.Up:
                    transform.Translate(Vector3.up * Time.deltaTime * data.Speed * 5);
                    break;
                case Direct.Down:
                    transform.Translate(Vector3.down * Time.deltaTime * data.Speed * 5);
                    break;
            }
        }
        // Only the direction branch reaches this; the target branch returns above.
        Tools.Notify(OnTransformChangeNotify);
    }

    public void Move(MoveData data) {
        this.data = data;
    }

    public void ChangeSpeed(float speed) {
        if(data == null) {
            return;
        }
        data.Speed = speed;
    }

    public void Stop() {
        data = null;
    }

    private void OnDisable() {
        Stop();
    }

    private void OnDestroy() {
        Stop();
    }
}
