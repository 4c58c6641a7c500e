using System;
using UnityEngine;

/// <summary>
/// Prefab, texture and audio paths are Resources-relative. API paths are appended to NetManager's
/// URL. Those ending in "/" take an id or code appended directly.
/// </summary>
public class PathConfig
{
    /// <summary>
    /// 游戏界面的资源
    /// </summary>
    public const string GAMEPREFABPATH = "Prefabs/Game/";
    /// <summary>
    /// This sits under GAMEPREFABPATH.
    /// </summary>
    public const string GRASSREWARDS = "Prefabs/Game/SenceRewards";
    /// <summary>
    /// 静态资源，炮，鱼的Json
    /// </summary>
    public const string JSONCONFIG = "Jsons/";
    /// <summary>
    /// 怪物血条
    /// </summary>
    public const string MONSTERBLOOD = "Prefabs/Monster/blood/MonsterBlood";
    /// <summary>
    /// 怪物死亡产物
    /// </summary>
    public const string MONSTERDEAD = "Prefabs/Monster/Monster";
    /// <summary>
    /// AUDIOPATH is a folder prefix ending in "/" for clip names. MONSTERDEAD above and
    /// MONSTERPREFAB below hold the same path, so through PoolManager they share one queue.
    /// </summary>
    public const string AUDIOPATH = "Audios/";
    /// <summary>
    /// 炮的等级
    /// </summary>
    public const string CANNONLEVEL = "Prefabs/Cannon/CannonLevel";
    /// <summary>
    /// 怪物
    /// </summary>
    public const string MONSTERPREFAB = "Prefabs/Monster/Monster";
    /// <summary>
    /// 炮的预制体
    /// </summary>
    public const string CANNONPREFAB = "Prefabs/Cannon/Cannon";
    /// <summary>
    /// 把手界面
    /// </summary>
    public const string HANDLESTATION = "Prefabs/HandleStation/HandleStation";
    /// <summary>
    /// 框
    /// </summary>
    public const string GAMEBASKETSPRITE = "Testures/BackGround/Basket";
    /// <summary>
    /// 阴影
    /// </summary>
    public const string GAMESHADOWSPRITE = "Testures/BackGround/diluyingzi";
    /// <summary>
    /// 鱼的预制体
    /// </summary>
    public const string GAMEFISH = "Prefabs/Spine/Fish";

    /// <summary>
    /// 发射子弹
    /// </summary>
    public const string CANNONBULLET = "Prefabs/Fire/Fire";

    /// <summary>
    /// URL
    /// </summary>
    public const string URL = "https://api.game.example/";
    /// <summary>
    /// PhoneUrl holds the same value as URL.
    /// </summary>
    public const string PhoneUrl = "https://api.game.example/";
    /// <summary>
    /// 登录
    /// </summary>
    public const string LOGIN = "api/user/login/index/";
    /// <summary>
    /// 随机登录
    /// </summary>
    public const string LOGINGUEST = "api/user/login/tourists/";
    /// <summary>
    /// 获取玩家数据
    /// </summary>
    public const string GETPLAYER = "api/user/info/get/";//获取
    /// <summary>
    /// 发送玩家数据
    /// </summary>
    public const string UPDATEPLAYER = "api/user/info/set"; //更新
    /// <summary>
    /// 获取Ganerry配置
    /// </summary>
    public const string GETGANERRAY = "api/user/Ganerray/get/";//获取
    /// <summary>
    /// 发送Ganerry
    /// </summary>
    public const string UPDATEGANERRAY = "api/user/Ganerray/set/"; //更新
    /// <summary>
    /// 获取树的相关数据
    /// </summary>
    public const string GETTREEINFOS = "api/user/TreeInfos/get/";//获取
    /// <summary>
    /// 更新树的数据
    /// </summary>
    public const string UPDATETREEINFOS = "api/user/TreeInfos/set/"; //更新

    /// <summary>
    /// 更新玩家炮
    /// </summary>
    public const string UPDATECANNON = "api/user/Cannon/set/";

    /// <summary>
    /// 获取玩家炮的数据
    /// </summary>
    public const string GETCANNON = "api/user/Cannon/get/";
    /// <summary>
    /// 版本更新
    /// </summary>
    public const string VERISON = "/api/version/v1";
    /// <summary>
    /// 获取玩家抽取红包的情况
    /// </summary>
    public const string GETREDSIGN = "/api/user/Attribute/redSign/";
    /// <summary>
    /// 修改红包抽奖域名
    /// </summary>
    public const string UPDATEGREDSIGN = "/api/user/Attribute/setRedSign/";
    /// <summary>
    /// 玩家离线时间
    /// </summary>
    public const string PLAYERUNDERLINE = "api/user/Online/set";
    /// <summary>
    /// 获取玩家离线时间
    /// </summary>
    public const string PLAYERONLINETIME = "api/user/Online/get/";
    /// <summary>
    /// 初始化日常任务
    /// </summary>
    public const string INITTASK = "api/task/Daily/get/";
    /// <summary>
    /// 更新日常任务
    /// </summary>
    public const string UPDATETASK = "api/task/Daily/set/";
    /// <summary>
    /// 获取玩家转盘信息
    /// </summary>
    public const string INTURNTABLE = "api/task/Rotary/get/";
    /// <summary>
    /// 发送玩家转盘信息
    /// </summary>
    public const string UPURNTABLE = "api/task/Rotary/set/";
    /// <summary>
    ///  玩家国王信息
    /// </summary>
    public const string GUNKING = "/api/bonus/Daily";
    /// <summary>
    /// 获取定时红包数据
    /// </summary>
    public const string DEFINITEHB = "/api/task/Timing/getHb/";
    /// <summary>
    /// 更新定时红包
    /// </summary>
    public const string UPDATEDEFINITEHB = "/api/task/Timing/setHb";
    /// <summary>
    /// 获取师徒系统信息
    /// </summary>
    public const string MENTORINGSYSTEM = "/api/withdraw/submit/disciple/";
    /// <summary>
    /// 发送师徒系统信息
    /// </summary>
    public const string UPDATEMENTORINGSYSTEM = "/api/withdraw/submit/setDisciple/";
    /// <summary>
    /// 获取提现相关数据
    /// </summary>
    public const string DRAWINGS = "api/withdraw/submit/getApplyInfo/";
    /// <summary>
    /// 提交提现通知审核
    /// </summary>
    public const string UPDRAWINGS = "api/withdraw/submit/applySingle/";
    /// <summary>
    /// 提交提通知审核
    /// </summary>
    public const string APPLYRAWINGS = "api/withdraw/submit/apply/";
}
