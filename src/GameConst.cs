/// <summary>
/// Shared gameplay constants.
/// </summary>
public static class GameConst
{
    /// <summary>
    /// 多颜料的情况下，墨水墨迹之间的比例
    /// </summary>
    public static int inkScoreRatio = 10;

}
