/// <summary>
/// These are plain static fields, not const, so any code can reassign them at runtime and every
/// later reader sees the new value.
/// </summary>
public static class Value
{
    /********************************************************
	// 공용 벨류
	********************************************************/
    public static string IRON_SOURCE_ANDROID_ID = "YOUR_IRONSOURCE_ANDROID_APP_KEY";
    public static string IRON_SOURCE_IOS_ID = "YOUR_IRONSOURCE_IOS_APP_KEY";

    public static string INAPP_ID = string.Empty;

    public static string LEADERBOARD_ID = "topScore";

    public static string MARKET_ANDROID_ID = "com.example.whitehole";
    public static string MARKET_IOS_ID = "YOUR_APP_STORE_ID";

    public static int CROSS_MARKETING_ID = 99241483; 

    /// <summary>
    /// 유닛 연사 속도
    /// </summary>
    public static float UNIT_SHOOT_TIME = 0.23f;

    /// <summary>
    /// 서브유닛 연사 속도
    /// </summary>
    public static float SUBUNIT_SHOOT_TIME = 0.5f;

    /// <summary>
    /// 적 생성속도
    /// </summary>
    public static float MAKE_ENEMY_TIME = 2.8f;

    /// <summary>
    /// 총알속도
    /// </summary>
    public static float BULLET_SPEED = 0.03f;
    /// <summary>
    /// 서브유닛 회전속도
    /// </summary>
    public static float UNIT_ROTATE_SPEED = 45f;

    /// <summary>
    /// 아이템 회전속도
    /// </summary>
    public static float ITEM_ROTATE_SPEED = 60f;

    /// <summary>
    /// 월드 크기
    /// </summary>
    public static float WORLD_SCALE = 1.2f;
}
