/// <summary>
/// 忍者教程提示
/// </summary>
public static class NinjaTips
{
    /// <summary>
    /// True until the tutorial round of level 0 is passed.
    /// </summary>
    public static bool TipsBool = true;
}
