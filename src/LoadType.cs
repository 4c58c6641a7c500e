/// <summary>
/// 加载方式
/// </summary>
public enum LoadType
{
    Resource,
    AssetBundle
}
