/*
 * Level-design enums for Saga: challenge and chapter modes, item roles, level types and player
 * limits.
 */
namespace Saga
{
    public enum ChallengeType
    {
        Simple = 0,
        Challenge1 = 1,
        Challenge2 = 2,
    }

    public enum ChapterMode
    {
        Simple = 0,
        NoGravity = 1,
        Straight = 2,
    }

    public enum ItemType
    {
        /// <summary>
        /// Environment is 0, so a default ItemType field reads as Environment.
        /// </summary>
        Environment = 0,
        JointParent = 1,
        Item = 2,
        Player = 3,
        Enemy = 4,
        Decorate = 5,
    }

    public enum LevelType
    {
        Collision = 0,
        Water = 1,
    }

    public enum PlayerLimit
    {
        LimitLine = 0,
        OnlyStraight = 1,
        SomeOhterLimitTODO = 2,
    }
}
