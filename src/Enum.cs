/// <summary>
/// The game's enums. The scripts call System.Enum.Parse, because this class takes the name Enum.
/// </summary>
public class Enum
{
    public enum SCENE { LOADING, LOBBY, SELECT, GAME }

    /// <summary>
    /// C_Game sets only AVOID and SHOOTING. The avoid phase is read under four more names, so they
    /// are the same value as AVOID.
    /// </summary>
    public enum GAME { AVOID, SHOOTING, IN_GAME = AVOID, DODGE = AVOID, FEVER = AVOID, DEFENSE = AVOID }

    public enum PATTERN { NORMAL, ROTATE, CONGESTION, GUN, BIG, SELECT, DEFENSE }

    public enum UPGRADE { NORMAL, CHAIN, SPLASH, GUIDE, NOCKBACK }

    public enum BUTTON { Touch, NotTouch }

    public enum CONDITION { NORMAL, CHAIN, KNOCKBACK }

    public enum UNIT { NORMAL }
}
