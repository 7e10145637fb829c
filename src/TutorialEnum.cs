/// <summary>
/// Tutorial steps carry explicit numbers zero to ten, so each number stays fixed even if members
/// are reordered.
/// </summary>
public enum TutorialEnum {
	// TUTORIAL ONLY
	TutorialReady = 0,
	PerfectHit1 = 1,
	PerfectHit2 = 2,
	PerfectHit3 = 3,
	WindHit1 = 4,
	WindHit2 = 5,
	WindHit3 = 6,
	MenuSystem1 = 7,
	CardSelect = 8,
	Waiting = 9,
	TutorialComplete = 10
}
