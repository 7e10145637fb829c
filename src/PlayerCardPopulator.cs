/*
 * Fills in one player card in a store list: the name, one of three coloured name bars, the small
 * and large sprites, the cost, and the owned or not-owned container. The sprites are set one frame
 * later by a coroutine and resized to fit their previous bounds. Ownership changes only through
 * SetPlayerOwned, which BuyPlayer calls with true.
 */
using UnityEngine;
using System.Collections;

public class PlayerCardPopulator : MonoBehaviour {

	[SerializeField] private UILabel playerName;
	[SerializeField] private GameObject redNameBackground;
	[SerializeField] private GameObject greenNameBackground;
	[SerializeField] private GameObject blueNameBackground;
	[SerializeField] private UISprite playerSprite;
	[SerializeField] private UISprite largePlayerSprite;
	[SerializeField] private GameObject playerOwnedContainer;
	[SerializeField] private GameObject playerNotOwnedContainer;
	private float cost;
	private bool isThisPlayerOwned;

	public void SetupCard(string playerNameString, string whichColourBar, string playerSpriteName, float playerCost, bool isPlayerOwned) {
		playerName.text = playerNameString;
		cost = playerCost;
		// The sprite update is started before the colour bar and ownership are set, but it only
		// runs after the next frame.
		StartCoroutine(WaitFrameThenUpdateSprite(playerSpriteName));
		// A colour other than "red", "blue" or "green" hits the default case and leaves all three
		// backgrounds as they were.
		switch (whichColourBar) {
		case "red":
			redNameBackground.SetActive(true);
			greenNameBackground.SetActive(false);
			blueNameBackground.SetActive(false);
			break;
		case "blue":
			redNameBackground.SetActive(false);
			greenNameBackground.SetActive(false);
			blueNameBackground.SetActive(true);
			break;
		case "green":
			redNameBackground.SetActive(false);
			greenNameBackground.SetActive(true);
			blueNameBackground.SetActive(false);
			break;
		default:
			break;
		}
		SetPlayerOwned(isPlayerOwned);
	}

	private IEnumerator WaitFrameThenUpdateSprite(string playerSpriteName) {
		// Yielding 0 waits one frame, the same as yielding null.
		yield return 0;
		SetSprite(playerSprite, playerSpriteName);
		SetSprite(largePlayerSprite, playerSpriteName);
	}

	public void SetPlayerOwned(bool isOwned) {
		isThisPlayerOwned = isOwned;
		playerOwnedContainer.SetActive(isOwned);
		playerNotOwnedContainer.SetActive(!isOwned);
	}

	public bool IsPlayerOwned() {
		return isThisPlayerOwned;
	}

	public float GetPlayerCost() {
		return cost;
	}

	public void BuyPlayer() {
		SetPlayerOwned(true);
	}

	/// <summary>
	/// Returns the large sprite's name. That name is only updated after the delayed frame, so
	/// calling this in the same frame as SetupCard gives the previous name.
	/// </summary>
	public string GetPlayerSpritename() {
		return largePlayerSprite.spriteName;
	}

	// Private method to set the sprite and resize it to fit the previous bounds.
	private void SetSprite (UISprite sprite, string spriteName) {
		// For example, take an old size of 100x80 and a pixel-perfect size of 40x60. Height is
		// greater, so the sprite keeps its height of 80 and the aspect ratio brings the width to
		// about 53.
		int oldWidth = sprite.width;
		int oldHeight = sprite.height;
		sprite.spriteName = spriteName;
		sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		sprite.MakePixelPerfect();
		if (sprite.width >= sprite.height) {
			sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			sprite.width = oldWidth;
		} else {
			sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			sprite.height = oldHeight;
		}
	}
}
