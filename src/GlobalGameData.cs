/*
 * Static fields shared across the game: setup flags, player values and a 1080 by 1920 reference
 * screen size.
 */
using UnityEngine;

/// <summary>
/// 用来标记全局性的数据
/// </summary>
public class GlobalGameData
{
    public static bool ResetSingleton = false; // 是否重置manager的参数

    public static bool LoginInit = false;

    public static string PlayerCode;

    public static int PackageDays;
 
    public static int RedMoneyMaxEveryDay;
    
    public static bool ResetData;
    
    public static float CameraFactor;//摄像机的宽高比值

    public static float StandardH = 1920;
    
    public static float StandardW = 1080;
}
