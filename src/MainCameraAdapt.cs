/*
 * Sets the orthographic camera size at startup so the standard design width stays fully visible on
 * narrower screens.
 */
using UnityEngine;

public class MainCameraAdapt : MonoBehaviour
{
    public float StandardSize = 9.6f;
    Camera mainCamera;
    float StandardH;
    float StandardW;
    private void Awake()
    {
        StandardH = GlobalGameData.StandardH;
        StandardW = GlobalGameData.StandardW;
        mainCamera = GetComponent<Camera>();
        float standardAspect = StandardW / StandardH;
        float screenAspect = Screen.width * 1f / Screen.height;
        // With a standard aspect of 0.5625 and a screen of 0.5, the size becomes 1.125 × 9.6 =
        // 10.8; wider screens keep 9.6.
        mainCamera.orthographicSize = screenAspect > standardAspect ? StandardSize : standardAspect / screenAspect * StandardSize;
        // Equals 1 on wider screens and drops below 1 when the camera zooms out.
        GlobalGameData.CameraFactor = StandardSize / mainCamera.orthographicSize;
    }
}
