/// <summary>
/// 皮肤类型，两种：GunSkin 枪皮，scenceSkin 场景皮肤
/// </summary>
public enum SkinType
{
    /// <summary>
    /// Values are 0 and 1 by order; reordering changes them.
    /// </summary>
    GunSkin,
    scenceSkin
}
