/// <summary>
/// 资源类型: Prefab loads a new instance, Atlas a sprite of "atlasPath/spriteName".
/// </summary>
public enum AssetType
{
    Prefab,
    AudioClip,
    TextAsset,
    Sprite,
    Atlas
}
