using UnityEngine;

/// <summary>
/// 游戏中所有的枚举
/// </summary>
public class GlobalEnum
{

    public enum SpineEvent
    {
        None,
        FailEvent//失败事件
    }

    public enum Layer
    {
        Default,//默认图层
        UI2D,//
        DisUI,//3d界面

        Cannon,//炮层

        Grass,//草层

        Tree,//大树层
    }
    /// <summary>
    /// SceneSpineEntity resolves these names as sorting layer names via ToString, so renaming a
    /// member also needs a matching sorting layer.
    /// </summary>
    public enum EntityLayer
    {
        None = 0,//默认最底层
        Default = 1,//底级层
        BackGround = 2,//背景层
        Shadow = 3,//阴影层
        OnBackGround = 4,//背景上层
        Mask = 5,//整体遮罩层
        Monster = 6,//怪物层
        ButtleDown = 7,//战斗层之下
        Cannon = 8,//炮静止层
        CannonDragging = 9,//炮拖拽层
        ButtleUp = 10,//战斗层之上
        Effect = 11,//特效层
        UI = 12,//UI层
        //需要更多的层级在此添加吧
    }

    /// <summary>
    /// 炮的类型
    /// </summary>
    public enum CannonType 
    {
        /// <summary>
        /// Values start at 1, so default(CannonType) is 0 and is no named member.
        /// </summary>
        Normal = 1,//普通炮，

        Flash =2,//闪电

        Light = 3,//魔光

        Echo = 4,//回声
    }
    /// <summary>
    /// 显示方向
    /// </summary>
    public enum NumberDir
    {
        Right,
        Left
    }
    /// <summary>
    /// 坐标系统
    /// </summary>
    public enum CanvasType
    {
        UI2D,//ui坐标系统
        DisUI,//3d坐标系统
    }
    /// <summary>
    /// 动画状态
    /// </summary>
    public enum AniState
    {
        Idle,//站立
        Idle_Young_Shine,// silver
        Idle_Young, //青铜
        Attack,//攻击
        Explode,//爆炸
        Hit,
        Die,//死亡
        Interact,//右键
        SkillHit_Wind,//释放技能
        Wander,//徘徊
        Fly,//飞
        Fail,//失败
        Attack_Skill,//攻击技能
        Click,//点击
        Show,//出现
        UpIdle,
        AttackUpOn,
        OpenLimitEffect
    }
    /// <summary>
    /// 调试颜色
    /// </summary>
    public enum DebugColor
    {
        Normal,
        Red,
        Yellow,
        Green
    }
    /// <summary>
    /// 减法
    /// </summary>
    public enum NumberType
    {
        /// <summary>
        /// Values start at 1, so default(NumberType) is 0 and is no named member.
        /// </summary>
        One = 1,
        Two =2,
        Three =3
        
    }
    /// <summary>
	/// Whether flanged
	/// </summary>
	public enum MaskType
    {
        Circle,
        Rect
    }
    /// <summary>
    /// 怪物(植物)消失方式 mon写的值对应 怪物的类型
    /// </summary>
    public enum DisappearType
    {
        Die,//死亡消失
        Combine,//合成
        SpecialCombine,//特殊合成
        SkillDie//技能死亡
    }
    /// <summary>
    /// 边界类型
    /// </summary>
	public enum BoundaryType
    {
        Left,//左边界
        Right,//右边界
        Top,//上边界
        Bottom//下边界
    }

    //植物状态
    public enum TreeState
    {
        Locked, //不能点击，
        UnlockNoBuy,//能点击，没钱购买
        HaveToBuy// 能点击，能购买
    }
}
