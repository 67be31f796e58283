/// <summary>
/// Declares six enums of named integer constants used around ads: event actions, named ad slots, ad
/// formats, outcomes and load states. Every value is written out, so the numbers stay fixed even if
/// members are reordered.
/// </summary>
public enum AdAction
{
    READY = 0,
    SHOWN = 1,
    OPENED = 2,
    CLOSED = 3,
    ERROR = 4,
    REWARDED = 5,
}

/// <summary>
/// UNKNOWN sits last at 7, after the seven named slots, so the default value 0 is Reward rather
/// than UNKNOWN.
/// </summary>
public enum AdName
{
    Reward = 0,
    Inter_win = 1,
    Inter_fail = 2,
    Inter_restart = 3,
    Native_pause = 4,
    Native_exit = 5,
    Banner = 6,
    UNKNOWN = 7,
}

public enum AdType
{
    BANNER = 0,
    INTERSTITIAL = 1,
    REWARDVIDEO = 2,
    NATIVE = 3,
    UNKNOWN = 4,
}

public enum AdsResult
{
    newRound = 0,
    Shown = 1,
    Rewarded = 2,
    Skip = 3,
    Error = 4,
}

public enum AdsState
{
    Loaded = 0,
    LoadFailed = 1,
    Opened = 2,
    Started = 3,
    Closed = 4,
}

/// <summary>
/// AdsType overlaps AdName but in a different order: casting AdsType.Banner (1) to AdName by number
/// yields Inter_win, not Banner (6).
/// </summary>
public enum AdsType
{
    Reward = 0,
    Banner = 1,
    Inter_Win = 2,
    Inter_fail = 3,
    Inter_restart = 4,
    Unknown = 5,
}
