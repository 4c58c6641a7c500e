/*
 * Full-screen gray post-effect: once GrayCamera is called, Update eases the shader's _Gray and
 * _Black values toward their targets each frame and OnRenderImage draws through the material.
 * ResetCamera turns the effect off and restores the starting values.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.Camera))]
public class ScreenGrayCamera : MonoBehaviour
{

    private Shader grayShader;
    private Material grayMat;
    private float gray;
    private float endGray;
    private float black=1;
    private bool graying = false;
    private float speed;
    private float endBlack;

    void Start()
    {
        grayShader = Shader.Find("Game/ScreenGray");
        grayMat = new Material(grayShader);
    }

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        // Without the shader the image is copied unchanged, even while graying.
        if (graying && grayShader != null)
        {
            Graphics.Blit(src, dest, grayMat);
        }
        else
        {
            Graphics.Blit(src, dest);
        }
    }

    /// <summary>
    /// 开启置灰
    /// </summary>
    public void GrayCamera(float speed = 3, float endGray = 0.85f, float endBlack = 0.5f)
    {
        // gray and black are not reset here, so a second call eases on from the current values.
        graying = true;
        this.speed = speed;
        this.endGray = endGray;
        this.endBlack = endBlack;
    }

    public void ResetCamera()
    {
        graying = false;
        gray = 0f;
        grayMat.SetFloat("_Gray", gray);
        black = 1f;
        grayMat.SetFloat("_Black", black);
    }

    void Update()
    {
        if (graying)
        {
            // Lerp with t = deltaTime*speed moves a fraction of the way each frame. For example,
            // speed 3 at 60 fps gives t=0.05, so on the first frame gray goes from 0 to 0.0425 and
            // black from 1 to 0.975.
            gray = Mathf.Lerp(gray, endGray, Time.deltaTime * speed);
            black = Mathf.Lerp(black, endBlack, Time.deltaTime * speed);
            grayMat.SetFloat("_Gray", gray);
            grayMat.SetFloat("_Black", black);
        }
    }

}
