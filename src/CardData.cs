/*
 * Declares CardType and CardClass; each enum numbers its members from zero in listed order.
 */
#region Enums

public enum CardType
{
	Character,
	Ball,
	Stage,
	Reward
}

public enum CardClass
{
	Starting,
	Common,
	Rare,
	Epic,
	Legendary
}

#endregion
