/// <summary>
/// UI enums for how a popup is shown relative to others, popup animation kinds, sprite component
/// kinds and view ids. All values are explicit and start at 0.
/// </summary>
public enum PopShow
{
    DONT_SHOW_IF_OTHERS_SHOWING = 0,
    REPLACE_CURRENT = 1,
    STACK = 2,
    SHOW_PREVIOUS = 3,
    OVER_CURRENT = 4,
}

public enum PopType
{
    ScaleFromCenter = 0,
    VerticalToCenter = 1,
    HorizontalToCenter = 2,
}

public enum SpriteType
{
    ImageType = 0,
    SpriteRendererType = 1,
}

public enum ViewType
{
    /// <summary>
    /// NullView is 0, so an unset ViewType field reads as NullView; the real views run from 1 to
    /// 18.
    /// </summary>
    NullView = 0,
    StartView = 1,
    MainPageView = 2,
    ChooseChapterView = 3,
    ChooseLevelView = 4,
    DrawingGame = 5,
    DrawingGameEditor = 6,
    LoadingView = 7,
    LuckyRollerView = 8,
    PauseView = 9,
    SettingView = 10,
    ShopView = 11,
    VictoryView = 12,
    SkinShopView = 13,
    DailyGiftView = 14,
    RewardPopupView = 15,
    FlyCoinView = 16,
    SuperPackPopUpView = 17,
    RateUsView = 18,
}
