/*
 * Defines the row types read from JSON config files and, for each one, a container whose array
 * field holds all of its rows. Rows and containers both derive from BaseTable, inheriting an Id
 * and a DataArray list. TableManager deserializes the container named after the row type plus "s"
 * and then calls its Init. Init rebuilds DataArray and copies the array's rows into it in order,
 * and later lookups by Id and full-table reads go through DataArray.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 成就等级表
/// </summary>
[Serializable]
public class AchievementLevelTable : BaseTable
{
	public int Turntable;
	public int Compound;
	public int Ads;
	public int Invite;
}
/// <summary>
/// The JSON object for this container must use the key AchievementLevelArray, spelled exactly like
/// the field, for its rows to load.
/// </summary>
public class AchievementLevelTables : BaseTable
{
	public AchievementLevelTable[] AchievementLevelArray;
	public override void Init()
	{
		// base.Init has to run first: it creates DataArray, and the loop below would throw on a
		// null list.
		base.Init();

		// Rows keep their JSON order, so when two rows share an Id, the Find in GetTableById
		// returns the earlier one. A null array makes Length throw here.
		for (int i = 0; i < AchievementLevelArray.Length; i++)
			DataArray.Add(AchievementLevelArray[i]);
	}
}

/// <summary>
/// 成就表
/// </summary>
[Serializable]
public class AchievementTable : BaseTable
{
	public int Type;
	/// <summary>
	/// A JSON key that is absent for a row leaves its int field at 0, and a key with different
	/// spelling or case is ignored.
	/// </summary>
	public int Value;
}
public class AchievementTables : BaseTable
{
	public AchievementTable[] AchievementArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < AchievementArray.Length; i++)
			DataArray.Add(AchievementArray[i]);
	}
}

/// <summary>
/// 广告表
/// </summary>
[Serializable]
public class AdsTable : BaseTable
{
	public int Type;
	public int Code;
	public string Info;
}
public class AdsTables : BaseTable
{
	public AdsTable[] AdsArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < AdsArray.Length; i++)
			DataArray.Add(AdsArray[i]);
	}
}

/// <summary>
/// 红包与空投概率表
/// </summary>
[Serializable]
public class AirDropHBTable : BaseTable
{
	public int Type;
	public int[] Value;
    /// <summary>
    /// This lower-case probability is an int, while DialHBTable's field of the same name is a
    /// float; JSON keys must match these names exactly.
    /// </summary>
    public int probability;

}
public class AirDropHBTables : BaseTable
{
	public AirDropHBTable[] AirDropHBArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < AirDropHBArray.Length; i++)
			DataArray.Add(AirDropHBArray[i]);
	}
}

/// <summary>
/// 空投表
/// </summary>
[Serializable]
public class AirdropTable : BaseTable
{
	public int Type;
	public int Times;
}
public class AirdropTables : BaseTable
{
	public AirdropTable[] AirdropArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < AirdropArray.Length; i++)
			DataArray.Add(AirdropArray[i]);
	}
}

/// <summary>
/// 声音表
/// </summary>
[Serializable]
public class AudioTable : BaseTable
{
	public int Type;
	public int Loop;
	public string Path;
	public string Describle;
}
public class AudioTables : BaseTable
{
	public AudioTable[] AudioArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < AudioArray.Length; i++)
			DataArray.Add(AudioArray[i]);
	}
}

/// <summary>
/// 奖励
/// </summary>
[Serializable]
public class AwardTable : BaseTable
{
	public int Type;
	public int Value;
}
public class AwardTables : BaseTable
{
	public AwardTable[] AwardArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < AwardArray.Length; i++)
			DataArray.Add(AwardArray[i]);
	}
}

/// <summary>
/// Serves as the base of every row, supplying the Id matched by GetTableById, and as the base of
/// every container, supplying DataArray. TableManager stores containers as BaseTable values.
/// </summary>
public class BaseTable
{
	public int Id;
    /// <summary>
    /// Holds rows upcast to BaseTable, which readers cast back with as T; it stays null until Init
    /// runs.
    /// </summary>
    public List<BaseTable> DataArray;

    public virtual void Init()
	{
	// Replaces any previous list, so a second Init drops earlier rows before the subclass refills
	// them.
	DataArray = new List<BaseTable>();
	}
}

/// <summary>
/// 宝箱红包
///没有表格 但是有 表头
/// </summary>
[Serializable]
public class BoxHBTable : BaseTable
{

}
/// <summary>
/// BoxHBTable declares no fields, so each row here holds only its Id.
/// </summary>
public class BoxHBTables : BaseTable
{
	public BoxHBTable[] BoxHBArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < BoxHBArray.Length; i++)
			DataArray.Add(BoxHBArray[i]);
	}
}

/// <summary>
/// The array fields Formula and Target load from JSON arrays of numbers, and RandomLevel is kept as
/// a raw string.
/// </summary>
[Serializable]
public class CannonTable : BaseTable
{
	public int Type;
	public string Name;
	public int Level;
	public int Atk;
	public int AtkInternal;
	public int Damage;
	public string SpinePath;
	public string FirePath;
	public string FireAttackdePath;
	public string StartFirePath;
	public int Crit;
	public int Range;
	public int Speed;
	public string StartAudioPath;
	public string EndAudioPath;
	public string RandomLevel;
	public int Slow;
	public string Path;
	public string InUIPath;
	public int[] Formula;
	public int[] Target;
	public string DiePath;
	public int SkillId;
	public int SkillEffectId;
	public int SkillHitId;
	public int SkillPreviewId;
    public int AttackUp;
}
public class CannonTables : BaseTable
{
	public CannonTable[] CannonArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < CannonArray.Length; i++)
			DataArray.Add(CannonArray[i]);
	}
}

/// <summary>
/// The lower-case name carries through: TableManager resolves the container as chapterTables, and
/// the config must list it as chapterTable.
/// </summary>
[Serializable]
public class chapterTable : BaseTable
{
	public int Type;
	public string Name;
	public string Path;
}
public class chapterTables : BaseTable
{
	public chapterTable[] chapterArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < chapterArray.Length; i++)
			DataArray.Add(chapterArray[i]);
	}
}

/// <summary>
/// 图鉴表
/// </summary>
[Serializable]
public class CollectTable : BaseTable
{
	public int Type;
	public string Name;
	public string Info;
	public int Gold;
	public string Path;
}
public class CollectTables : BaseTable
{
	public CollectTable[] CollectArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < CollectArray.Length; i++)
			DataArray.Add(CollectArray[i]);
	}
}

/// <summary>
/// 合成红包数量配置
/// </summary>
[Serializable]
public class CombineHBTable : BaseTable
{
	public int Type;
	public int Value;
}
public class CombineHBTables : BaseTable
{
	public CombineHBTable[] CombineHBArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < CombineHBArray.Length; i++)
			DataArray.Add(CombineHBArray[i]);
	}
}

/// <summary>
/// 合成次数
/// </summary>
[Serializable]
public class CombineTimesTable : BaseTable
{
	public int Type;
	public int Times;
	public int Value;
}
public class CombineTimesTables : BaseTable
{
	public CombineTimesTable[] CombineTimesArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < CombineTimesArray.Length; i++)
			DataArray.Add(CombineTimesArray[i]);
	}
}

/// <summary>
/// 复位奖励
/// </summary>
[Serializable]
public class CompoundTimesTable : BaseTable
{
	public int Type;
	public int Times;
	public int Value;
}
public class CompoundTimesTables : BaseTable
{
	public CompoundTimesTable[] CompoundTimesArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < CompoundTimesArray.Length; i++)
			DataArray.Add(CompoundTimesArray[i]);
	}
}

/// <summary>
/// 摇奖红包概率
/// </summary>
[Serializable]
public class DialHBTable : BaseTable
{
	public int Type;
	public int Value;
    /// <summary>
    /// A float, whereas AirDropHBTable.probability is an int.
    /// </summary>
    public float probability;
}
public class DialHBTables : BaseTable
{
	public DialHBTable[] DialHBArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < DialHBArray.Length; i++)
			DataArray.Add(DialHBArray[i]);
	}
}

/// <summary>
///  特效表
/// </summary>
[Serializable]
public class EffectTable : BaseTable
{
	public int Type;
	public string Path;
	public int Loop;
}
public class EffectTables : BaseTable
{
	public EffectTable[] EffectArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < EffectArray.Length; i++)
			DataArray.Add(EffectArray[i]);
	}
}

/// <summary>
/// 分红表
/// </summary>
[Serializable]
public class FenHongTable : BaseTable
{
	public int Type;
	/// <summary>
	/// Value is a string here, unlike the int Value in most other rows.
	/// </summary>
	public string Value;
}
public class FenHongTables : BaseTable
{
	public FenHongTable[] FenHongArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < FenHongArray.Length; i++)
			DataArray.Add(FenHongArray[i]);
	}
}

/// <summary>
/// 水果表
/// </summary>
[Serializable]
public class FruitsTable : BaseTable
{
	public int Type;
	public string Name;
	public int Level;
	public int Atk;
	public int AtkInternal;
	public int Damage;
	public string Path;
	public string FirePath;
	public string FireAttackdePath;
	public string StartFirePath;
	public int Crit;
	public int Range;
	public int Speed;
}
public class FruitsTables : BaseTable
{
	public FruitsTable[] FruitsArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < FruitsArray.Length; i++)
			DataArray.Add(FruitsArray[i]);
	}
}

[Serializable]
public class GameLevelTable : BaseTable
{
	public int Type;
	public string Map;
	/// <summary>
	/// An int array with the same name and type as the field in MonsterGroupTable rows.
	/// </summary>
	public int[] MonsterGroup;
	public string Reveal;
	public int Factor;
	public int Award;
	public int Grass;
	public int TreeResId;
	public int MonsterInternal;
	public int DecorationId;
	public int GroupInternal;
	public int LockFruit;
}
/// <summary>
/// GetTables&lt;GameLevelTable&gt; builds its list from this container's DataArray, so rows come
/// back in the order this array had in the JSON.
/// </summary>
public class GameLevelTables : BaseTable
{
	public GameLevelTable[] GameLevelArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < GameLevelArray.Length; i++)
			DataArray.Add(GameLevelArray[i]);
	}
}

/// <summary>
/// 草地资源表
/// </summary>
[Serializable]
public class GrassResTable : BaseTable
{
	public int Type;
	public string Path;
}
public class GrassResTables : BaseTable
{
	public GrassResTable[] GrassResArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < GrassResArray.Length; i++)
			DataArray.Add(GrassResArray[i]);
	}
}

/// <summary>
/// 野格子
/// </summary>
[Serializable]
public class GrassTable : BaseTable
{
	public int Type;
	public int Probability;
}
public class GrassTables : BaseTable
{
	public GrassTable[] GrassArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < GrassArray.Length; i++)
			DataArray.Add(GrassArray[i]);
	}
}

/// <summary>
/// 引导
/// </summary>
[Serializable]
public class GuidanceTable : BaseTable
{
	public int Type;
	public string Info;
	public string Path;
	public string AnimationName;
	public int UiorGame;
	public string MaskPath;
	public int WaitTime;
	public int InternalTime;
}
public class GuidanceTables : BaseTable
{
	public GuidanceTable[] GuidanceArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < GuidanceArray.Length; i++)
			DataArray.Add(GuidanceArray[i]);
	}
}

/// <summary>
/// 红包面值
/// </summary>
[Serializable]
public class HongBaoTable : BaseTable
{
	public int Type;
	public int Value;
}
public class HongBaoTables : BaseTable
{
	public HongBaoTable[] HongBaoArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < HongBaoArray.Length; i++)
			DataArray.Add(HongBaoArray[i]);
	}
}

/// <summary>
/// 怪物编队
/// </summary>
[Serializable]
public class MonsterGroupTable : BaseTable
{
	public int[] MonsterGroup;
}
public class MonsterGroupTables : BaseTable
{
	public MonsterGroupTable[] MonsterGroupArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < MonsterGroupArray.Length; i++)
			DataArray.Add(MonsterGroupArray[i]);
	}
}

[Serializable]
public class MonsterTable : BaseTable
{
	public int Type;
	public string Name;
	public int Hp;
	public int Speed;
	public int Damage;
	public string Path;
}
/// <summary>
/// GetTableById&lt;MonsterTable&gt; scans this container's DataArray in order until the Id matches.
/// </summary>
public class MonsterTables : BaseTable
{
	public MonsterTable[] MonsterArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < MonsterArray.Length; i++)
			DataArray.Add(MonsterArray[i]);
	}
}

[Serializable]
public class NumberTable : BaseTable
{
	public string Path;
}
public class NumberTables : BaseTable
{
	public NumberTable[] NumberArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < NumberArray.Length; i++)
			DataArray.Add(NumberArray[i]);
	}
}

/// <summary>
/// 在线红包
/// </summary>
[Serializable]
public class OnLineHBTable : BaseTable
{
	public int Type;
	public int Value;
	public int Time;
}
public class OnLineHBTables : BaseTable
{
	public OnLineHBTable[] OnLineHBArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < OnLineHBArray.Length; i++)
			DataArray.Add(OnLineHBArray[i]);
	}
}

/// <summary>
/// 在线奖励
/// </summary>
[Serializable]
public class OnLineTable : BaseTable
{
    /// <summary>
    /// OnlineDataMgr looks rows up with the player's scene level as Id, treating 0 as 1. The key
    /// OnLineGlod must match the JSON as spelled.
    /// </summary>
    public int OnLineGlod;
	public int OffLineGold;
	/// <summary>
	/// Id of a TimeTable row; OnlineDataMgr multiplies that row's Time by 0.01 and truncates, so
	/// 6000 gives an interval of 60.
	/// </summary>
	public int TimeId;
}
public class OnLineTables : BaseTable
{
	public OnLineTable[] OnLineArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < OnLineArray.Length; i++)
			DataArray.Add(OnLineArray[i]);
	}
}

[Serializable]
public class PlayerLevelTable : BaseTable
{
	public int Level;
	public int Exp;
}
public class PlayerLevelTables : BaseTable
{
	public PlayerLevelTable[] PlayerLevelArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < PlayerLevelArray.Length; i++)
			DataArray.Add(PlayerLevelArray[i]);
	}
}

/// <summary>
/// 角色属性表
/// </summary>
[Serializable]
public class PlayerTable : BaseTable
{
	public int Type;
	public int Value;
}
public class PlayerTables : BaseTable
{
	public PlayerTable[] PlayerArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < PlayerArray.Length; i++)
			DataArray.Add(PlayerArray[i]);
	}
}

/// <summary>
/// 冲印
/// </summary>
[Serializable]
public class RestrainTable : BaseTable
{
	public int Record;
	public int RMB;
	public int Ads;
	public int SingIn;
	public int Invite;
	public int Level;
}
public class RestrainTables : BaseTable
{
	public RestrainTable[] RestrainArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < RestrainArray.Length; i++)
			DataArray.Add(RestrainArray[i]);
	}
}

[Serializable]
public class ScenesDecorationTable : BaseTable
{
	/// <summary>
	/// ScenesDecorationTable has no Type field, so rows are told apart only by Id.
	/// </summary>
	public string Bg;
	public string Ground;
}
public class ScenesDecorationTables : BaseTable
{
	public ScenesDecorationTable[] ScenesDecorationArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < ScenesDecorationArray.Length; i++)
			DataArray.Add(ScenesDecorationArray[i]);
	}
}

/// <summary>
/// 领小米
/// </summary>
[Serializable]
public class SingInHBTable : BaseTable
{
	public int Type;
	public int Value;
}
public class SingInHBTables : BaseTable
{
	public SingInHBTable[] SingInHBArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < SingInHBArray.Length; i++)
			DataArray.Add(SingInHBArray[i]);
	}
}

/// <summary>
/// 签到
/// </summary>
[Serializable]
public class SingInTable : BaseTable
{
	public int Days;
	public int Award;
}
public class SingInTables : BaseTable
{
	public SingInTable[] SingInArray;
	public override void Init()
	{
		base.Init();

		for (int i = 0; i < SingInArray.Length; i++)
			DataArray.Add(SingInArray[i]);
	}
}

/// <summary>
/// Like every row type, SkillTable loads only through a container type named SkillTables that is
/// listed in TableConfig as SkillTable.
/// </summary>
[Serializable]
public class SkillTable : BaseTable
{
	public int Type;
	public int Duration;
	public int HurtType;
	public int SkillDamage;
	public string MonsterSpineActionName;
	public int Slow;
	public string SkillName;
	public int Interval;
}
