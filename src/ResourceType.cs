/// <summary>
/// Names four resource kinds; Score is zero, CrossBarHits is three.
/// </summary>
public enum ResourceType {
	Score,
	Currency,
	Wind,
	CrossBarHits
}
