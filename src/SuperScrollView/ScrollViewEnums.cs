/*
 * Enums for scroll list item corners, item arrangement direction and snap progress.
 */
namespace SuperScrollView
{
    public enum ItemCornerEnum
    {
        LeftBottom = 0,
        LeftTop = 1,
        RightTop = 2,
        RightBottom = 3,
    }

    public enum ListItemArrangeType
    {
        TopToBottom = 0,
        BottomToTop = 1,
        LeftToRight = 2,
        RightToLeft = 3,
    }

    /// <summary>
    /// The members go from no target, through a set target and snap movement, to finished; the
    /// default is NoTargetSet.
    /// </summary>
    public enum SnapStatus
    {
        NoTargetSet = 0,
        TargetHasSet = 1,
        SnapMoving = 2,
        SnapMoveFinish = 3,
    }
}
