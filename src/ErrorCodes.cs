/// <summary>
/// Integer error codes for a timeout and for the opponent leaving a game.
/// </summary>
public class ErrorCodes
{
    public const int TIMEOUT = 5000;

    public const int OPPONET_LEAVE_GAME = 5005;
}
