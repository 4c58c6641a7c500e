using System;

/// <summary>
/// Resources path of a panel prefab; UIManager.GetPanel loads it from here, otherwise from
/// Prefabs/UI/<Panel>/<Panel>.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class UIPathAttribute : Attribute
{
    private string m_Path;
    public string Path { get { return m_Path; } }

    public UIPathAttribute(string path)
    {
        m_Path = path;
    }
}
