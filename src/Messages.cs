/// <summary>
/// Holds the text tokens of the UDP protocol as constants: session commands such as registration,
/// activation and connection close, two activation status values, the field separator, and
/// game-setting keys that all start with "#game:". A command and its arguments travel as one
/// datagram joined by Separator, so a command id with the value 5 becomes "&lt;id&gt;|5". Other
/// classes write some of these literals inline instead: UDPConnection sends "#closeconnection" and
/// TDSetup sends "#game:tdgametime". Changing a constant here does not change those inline copies.
/// </summary>
public class Messages
{
    public const string Registration = "#registration";
    public const string CloseConnection = "#closeconnection";
    public const string StartGame = "#startgame";
    public const string GetGames = "#getgames";
    public const string GetGamesResponce = "#games";
    public const string GetActivation = "#getactivation";
    public const string CancelRegistration = "#cancelreg";
    public const string ActivationStatus = "#activation";
    /// <summary>
    /// A value that itself contains "|" cannot be told apart from a field break in the joined text.
    /// </summary>
    public const string Separator = "|";

    public const string ActivationStatusOk = "ok";
    public const string ActivationStatusNeedActivation = "needactivation";

    //----------------генерируемые таргеты-------------------    

    public const string SetupWaterDepth = "#game:water";
    public const string SetupWaterIntencive = "#game:waterintencive";
    public const string TimeyearPause = "#game:timeyearspause";
    public const string TimeyearSpeed = "#game:timeyearsspeed";
    public const string TimeyearTime = "#game:timeyearstime";
    public const string NextShapes = "#game:nextshape";
    public const string GridSize = "#game:gridsz";
    public const string FrostSpeed = "#game:frostspeed";
    public const string TDStartGame = "#game:tdstart";
    public const string TDSetGameTime = "#game:tdgametime";
    public const string TDSetStartDamage = "#game:tdstartdamage";
    public const string TDSetDifficly = "#game:tddifficly";
    public const string CnDStartGame = "#game:cndstart";
    public const string CnDSetGameTime = "#game:cndgametime";
    public const string CnDSetGameTowerHealth = "#game:cndgamewinscore";
    public const string BallSetSpeed = "#game:ballspeed";
    public const string BallSetSize = "#game:ballsize";
    public const string BallSetBorderChangeColorTime = "#game:ballbordertime";
    public const string ButterflyHillMonsterSpeed = "#game:btfhllmonstspeed";
    public const string ButterflyHillMonsterCount = "#game:btfhllmonstcount";
    public const string ButterflyHillMonsterSpawnPoints = "#game:btfhllmonstspawnpts";
    public const string NightAndDay = "#game:setnd";
    public const string SetGameStart = "#game:gamestart";

}
