/// <summary>
/// Names four spawn kinds, numbered from zero with Football first.
/// </summary>
public enum SpawnType {
	Football,
	Chicken,
	Streaker,
	Mouse
}
