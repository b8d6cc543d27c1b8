/// <summary>
/// The state of a game mode; a mode starts RUNNING and reports FINISHED when its battle is over.
/// </summary>
public enum GameModeState
{
	RUNNING = 0,
	FINISHED = 1
}
