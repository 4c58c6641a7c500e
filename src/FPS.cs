/*
 * Caps the frame rate at 60. When Show is set, it counts frames per real-time interval in Update
 * and draws the rate with IMGUI, changing the shown number only when the rate moves by more than
 * 2.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
    public bool Show;

    private float m_UpdateShowDeltaTime = 0.01f;

    private float m_LastUpdateShowTime;

    private int m_FrameUpdate;

    private float m_FPS;

    private float m_LastFPS;

    void Awake()
    {
        Application.targetFrameRate = 60;
    }

    void Start()
    {
        m_LastUpdateShowTime = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    void Update()
    {
        if(Show == false)
            return;
        
        m_FrameUpdate++;
        // The 0.01 s window is shorter than a 60 fps frame, so most updates measure one frame: 1
        // frame over 0.0167 s gives 59.9, rounded up to 60.
        if (Time.realtimeSinceStartup - m_LastUpdateShowTime >= m_UpdateShowDeltaTime)
        {
            m_FPS = Mathf.CeilToInt(m_FrameUpdate / (Time.realtimeSinceStartup - m_LastUpdateShowTime));
            m_FrameUpdate = 0;
            m_LastUpdateShowTime = Time.realtimeSinceStartup;
        }
    }

    private void OnGUI()
    {
        if(Show == false)
            return;

        if (Mathf.Abs(m_FPS - m_LastFPS) > 2)
        {
            GUI.color = Color.black;
            GUI.Label(new Rect(10, 20, 100, 100), "FPS: ");
            GUI.Label(new Rect(50, 20, 100, 100), m_FPS.ToString("#0.0 "));
            m_LastFPS = m_FPS;
        }
        else
        {
            GUI.color = Color.black;
            GUI.Label(new Rect(10, 20, 100, 100), "FPS: ");
            GUI.Label(new Rect(50, 20, 100, 100), m_LastFPS.ToString("#0.0 "));      
        }
    }
}
