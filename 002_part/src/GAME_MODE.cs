/// <summary>
/// Play modes; LhGameManager.SetGameMode zeroes the star count for RANDOM.
/// </summary>
public enum GAME_MODE
{
    NORMAL,
    RANDOM
}
