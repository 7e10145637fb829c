/// <summary>
/// Lists game phases, numbered from zero: Menus first, End last.
/// </summary>
public enum GameState {
	Menus,
	Spawning,
	Idle,
	Aiming,
	Firing,
	Hit,
	End
}
