/// <summary>
/// Declares shared enums for callback results and cloud connection state, plus string constants
/// naming Play Games achievements and leaderboards.
/// </summary>
public enum CallBackStatus
{
    SUCCEED,
    FAILURE
}

/// <summary>
/// Separates missing internet and a missing game center from other errors, so each can be handled
/// on its own.
/// </summary>
public enum CloudState
{
    NoInternet,
    NoGameCenter,
    AllOk,
    Error
}

/// <summary>
/// Holds one ID string for each achievement or leaderboard, with score and top score kept as
/// separate leaderboards.
/// </summary>
public static class GPGSconstants
{
    public const string achievement_serve_starters = "YOUR_ACHIEVEMENT_ID_SERVE_STARTERS";

    public const string leaderboard_score = "YOUR_LEADERBOARD_ID_SCORE";

    public const string leaderboard_top_score = "YOUR_LEADERBOARD_ID_TOP_SCORE";

    public const string achievement_serve_smoothies = "YOUR_ACHIEVEMENT_ID_SERVE_SMOOTHIES";

    public const string achievement_serve_smoothies_with_topping = "YOUR_ACHIEVEMENT_ID_SERVE_SMOOTHIES_WITH_TOPPING";

    public const string achievement_serve_smoothies_with_syrup = "YOUR_ACHIEVEMENT_ID_SERVE_SMOOTHIES_WITH_SYRUP";

    public const string achievement_make_burgers = "YOUR_ACHIEVEMENT_ID_MAKE_BURGERS";

    public const string achievement_serve_clients = "YOUR_ACHIEVEMENT_ID_SERVE_CLIENTS";

    public const string achievement_get_coins = "YOUR_ACHIEVEMENT_ID_GET_COINS";

    public const string achievement_get_gems = "YOUR_ACHIEVEMENT_ID_GET_GEMS";

    public const string achievement_unlock_costume = "YOUR_ACHIEVEMENT_ID_UNLOCK_COSTUME";

    public const string achievement_unlock_all_ingredients_from_1_restaurant = "YOUR_ACHIEVEMENT_ID_UNLOCK_ALL_INGREDIENTS_FROM_1_RESTAURANT";
}
