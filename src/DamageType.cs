/// <summary>
/// 블록이 파괴된 원인
/// </summary>
public enum DamageType
{
    /// <summary>
    /// Passed to DestroyBlock to record why a block was destroyed.
    /// </summary>
    Normal,
    AreaOfEffect,
    Merge,
    Adjacent,
    Remove,
    ChangeAndDeleteColor,
    RemoveWithoutAnimation,
    Slingshot
}
