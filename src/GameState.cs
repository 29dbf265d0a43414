/// <summary>
/// The game's two states: running, or paused.
/// </summary>
public enum GameState
{
    running,
    pause
}
