/// <summary>
/// The game's scenes; each name is the scene's name, as loaded through ToString().
/// </summary>
public enum SceneDefinitions
{
	Bootstrap,
	Empty,
	Meta,
	Battle,
	Shop,
	SoldeviaScene,
	NamidaScene
}
