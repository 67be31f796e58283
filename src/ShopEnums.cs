/// <summary>
/// Shop enums: how an item is paid for or unlocked, shop categories, a display status and VIP
/// periods. Each starts at 0.
/// </summary>
public enum PriceType
{
    price = 0,
    level = 1,
    vip = 2,
    package = 3,
    login = 4,
    dailyCheck = 5,
    free = 6,
}

public enum ShopType
{
    Ball = 0,
    BackGround = 1,
    Ink = 2,
    Pen = 3,
}

/// <summary>
/// Internal, so it can only be used within its own assembly.
/// </summary>
internal enum ShowStatus
{
    Free = 0,
    Video = 1,
    Gold = 2,
    VIP = 3,
}

public enum VIPType
{
    Week = 0,
    Month = 1,
    Year = 2,
}
