using UnityEngine;

/// <summary>
/// I2F_FACTOR converts rem to units, e.g. 250 rem × 0.01 = 2.5 units.
/// </summary>
public class GameConfig
{
    /// <summary>
    /// 归一系数 1rem=I2F_FACTOR个单位
    /// </summary>
    public const float I2F_FACTOR = 0.01f;
    /// <summary>
    /// 暴击伤害的系数
    /// </summary>
    public const float CRISTICAL_FACTOR = 1.5f;

    /// <summary>
    /// http请求码
    /// </summary>
    public const int HTTPERROR = 400;
    /// <summary>
    /// These match the standard HTTP codes: 200 OK and 400 Bad Request.
    /// </summary>
    public const int HTTPRIGHT = 200;
}
public class TipConfig
{
    /// <summary>
    /// 购买炮台，不够钱
    /// </summary>
    public const string NOTCRASH01 =  "您的贡献值不足！";
}
