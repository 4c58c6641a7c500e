/*
 * JSON shape of version data, whose nested GameVersionConfig is also Serializable so JsonUtility
 * fills it.
 */
using System;

[Serializable]
public class VersionData {
    public string url;
    public string version;
    public int PackageDays;
    public GameVersionConfig GameConfig;
}

[Serializable]
public class GameVersionConfig{
    public int RedMoneyMaxEveryDay;
}
