/// <summary>
/// Declares game-wide enums for editor status, the game state sequence, gold sources, prize kinds,
/// transfer colors and turn states. Each starts at 0, so a default value is its first member.
/// </summary>
public enum GameEditorStatus
{
    FirstRun = 0,
    AfterLoad = 1,
    NewEdit = 2,
    OldEdit = 3,
}

/// <summary>
/// States are numbered 0 to 17 without gaps; an unset GameState reads as BeforeGame.
/// </summary>
public enum GameState
{
    BeforeGame = 0,
    FastAnimIntro = 1,
    WaitToStart = 2,
    InLevel = 3,
    InLevelPause = 4,
    InLevelShop = 5,
    EnemyDead = 6,
    PreLoading = 7,
    Loading = 8,
    PostLoading = 9,
    EndLosePause = 10,
    EndLoseShow = 11,
    EndLose = 12,
    EndWinShow = 13,
    EndWin = 14,
    Restart = 15,
    Relive = 16,
    Tutorial = 17,
}

public enum GoldEarnType
{
    DailyVedioGold = 0,
    ShopGold = 1,
    VictoryGold = 2,
}

public enum PrizeType
{
    /// <summary>
    /// None is 0, so an unset PrizeType means no prize.
    /// </summary>
    None = 0,
    Weapon = 1,
    Shape = 2,
}

public enum TransferType
{
    Red = 0,
    Yellow = 1,
    Blue = 2,
}

public enum TurnState
{
    NotInTurn = 0,
    start = 1,
    idle = 2,
    die = 3,
    end = 4,
}
