/*
 * Holds inspector-assigned references to the menu, shop, game, options and inventory components.
 */
using UnityEngine;

public class Common : MonoBehaviour
{
	public MainMenuManager _MAIN;

	public CardShopUI _SHOP;

	public GiftShopUI _GIFT;

	public GameManager _GAME;

	public OptionsScreen _OPTIONS;

	public InventoryManager _INVENTORY;

	public StarShopUI _STARSHOP;
}
