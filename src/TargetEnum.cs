/// <summary>
/// Names four target kinds, Crossbar through Streaker, numbered zero to three.
/// </summary>
public enum TargetEnum {
	Crossbar,
	Chicken,
	Scoreboard,
	Streaker
};
