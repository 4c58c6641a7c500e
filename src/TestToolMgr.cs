/*
 * Persistent singleton that, when CannonDrawLine is ticked, creates a child object named "Draw" at
 * Start and exposes its LineRenderer as CannonlineRend.
 */
using UnityEngine;

public class TestToolMgr :Singleton<TestToolMgr>
{
    [Header("开启炮台画线功能")]
    public bool CannonDrawLine;
    public LineRenderer CannonlineRend;
    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

    private void Start()
    {
        if (CannonDrawLine)
        {
            GameObject go = new GameObject("Draw");
            go.transform.SetParent(transform);
            CannonlineRend = go.AddComponent<LineRenderer>();
        }
    }
}
